/*
 * Condition that passes only when the actor has a target and that target's data is not dead.
 */
using System;
[System.Serializable]
public class AICondition_TargetAlive : AIConditionNode
{
    public AICondition_TargetAlive() : base("AICondition_TargetAlive")
    {
    }

    protected override bool DoCheckCondition()
    {
        return ActorObj != null && ActorObj.TargetActor != null && ActorObj.TargetActor.ActorData.IsDead() == false;
    }
}
