/*
 * Tracks a star-rating goal of killing the boss with a specific hero and skill. Init builds the
 * text from the hero and skill names, publishes the unmet state and subscribes to
 * BossDeathByActorOrSkill. A message whose first two arguments match the stored actor and skill
 * ids marks the goal met. It then resends through SendMsgToBattleWin, which also stores the flag
 * in the current stage.
 */
using UnityEngine;

public class StarRatingController_UseSkillKillBoss : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int actorId;
    private int skillId;

    public void Init(DungeonStage _stage, int _index, int _actorId, int _skillId)
    {
        index = _index;
        actorId = _actorId;
        skillId = _skillId;

        content = GameMessage.GetLang("StageStarRatingTypeUseSkillKillBoss", GameMessage.GetLang(RefActor.GetRefData(actorId).Name), GameMessage.GetLang(RefSkill.GetRefData(_skillId).SkillNameKey));
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    private void OnBossDeathByActorOrSkill(params object[] _objs)
    {
        // Both ids must match, so the right hero finishing the boss with another skill does not
        // count. Once set, the flag is not reset.
        if (_objs != null && _objs.Length >= 2 && (int)_objs[0] == actorId && (int)_objs[1] == skillId)
        {
            isFinish = true;
            SendMsgToBattleWin();
        }
    }
    private void SendMsgToBattleWin()
    {
        if (index == 1)
        {
            MsgSender.SendMsg(SendType.StarRating1, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1 = isFinish;
        }
        else if (index == 2)
        {
            MsgSender.SendMsg(SendType.StarRating2, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2 = isFinish;
        }
        else if (index == 3)
        {
            MsgSender.SendMsg(SendType.StarRating3, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3 = isFinish;
        }
    }
}
