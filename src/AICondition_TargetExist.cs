/*
 * Condition that passes when the actor exists and currently has any target.
 */
using System;
[System.Serializable]
public class AICondition_TargetExist : AIConditionNode
{
    public AICondition_TargetExist() : base("AICondition_TargetExist")
    {
    }

    protected override bool DoCheckCondition()
    {
        return ActorObj != null && ActorObj.TargetActor != null;
    }
}
