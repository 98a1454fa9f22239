/*
 * Passes when the nearest living teammate in this actor's group lies strictly inside
 * Act_AlertRange on the XZ plane. That teammate is also recorded as the AI's NearestMate.
 */
using System.Collections.Generic;

[System.Serializable]
public class AICondition_CheckTeammateDistance : AIConditionNode
{
    private DungeonStage stage;
    private float sqrAlertRange;

    [UnityEngine.SerializeField]
    public float Act_AlertRange = 10f;

	public AICondition_CheckTeammateDistance(float _alertRange)
		:base("AICondition_CheckTeammateDistance", false)
	{
        Act_AlertRange = _alertRange;
	}

    public AICondition_CheckTeammateDistance()
        : this(10f)
    { }

    protected override bool DoCheckCondition()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        sqrAlertRange = this.Act_AlertRange * this.Act_AlertRange;

        List<ActorInfo> teammateList = stage.BattleMgr.GetGroupActorList(ActorData.GroupID);
        ActorInfo closeTarget = BaseBattleManager.GetActorByMinDistance(teammateList, ActorData.Position, sqrAlertRange);
        if (closeTarget != null && !closeTarget.IsDead())
        {
            ActorObj.AI.NearestMate = closeTarget;

            // For example, a range of 10 gives 100. A teammate offset (6, 8) on XZ has a squared
            // distance of 100, which is not below 100, so the check fails but NearestMate stays
            // set.
            float distance = VectorUtil.GetSqrMagnitudeFromXZ(closeTarget.Position, ActorData.Position);
            return (distance < sqrAlertRange);
        }

        // Cleared when no teammate is found or the nearest one is dead.
        ActorObj.AI.NearestMate = null;
        return false;
    }
}
