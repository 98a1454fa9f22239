using UnityEngine;

/// <summary>
/// A trigger volume of a dungeon. When the team leader enters it, and every progress before it
/// has passed, it opens its dungeon progress, which spawns the trigger's monsters and runs its
/// enter events; then it switches itself off.
/// </summary>
public class MapTrigger : MonoBehaviour
{
    public MapTriggerType triggerType;
    public Vector3 targetPosition;
    public int dungeonProgressId;
    public TriggerData triggerData;
    public DungeonStage currentStage;

    void OnTriggerEnter(Collider _other)
    {
        Player leader = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (leader != null && _other.gameObject == leader.gameObject)
        {
            DoTriggerEnter();
        }
    }

    public void DoTriggerEnter()
    {
        if (currentStage == null || !currentStage.ProgressMgrDic.ContainsKey(dungeonProgressId))
        {
            return;
        }
        DungeonProgress progress = currentStage.ProgressMgrDic[dungeonProgressId];
        for (int i = 0; i < progress.PrevDungeonProgressIds.Length; i++)
        {
            DungeonProgress prev;
            if (currentStage.ProgressMgrDic.TryGetValue(progress.PrevDungeonProgressIds[i], out prev) && !prev.Passed)
            {
                return;
            }
        }
        if (collider != null)
        {
            collider.enabled = false;
        }
        currentStage.OpenDungeonProgress(dungeonProgressId);
        currentStage.StartCoroutine(progress.SetEnable());
    }
}
