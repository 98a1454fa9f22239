/*
 * Condition that passes only when the actor has data and a Parent, and that Parent is not dead.
 */
using System;
[System.Serializable]
public class AICondition_OwnerAlive : AIConditionNode
{
    public AICondition_OwnerAlive() : base("AICondition_OwnerAlive")
    {
    }

    protected override bool DoCheckCondition()
    {
        return ActorData != null && ActorData.Parent != null && ActorData.Parent.IsDead() == false;
    }
}
