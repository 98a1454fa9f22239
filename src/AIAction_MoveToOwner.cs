/*
 * Approaches the actor's parent using the shared approach logic. It does not move and fails when
 * there is no parent, or when the parent is casting a team skill.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_MoveToOwner : AIAction_MoveToActor
{
    public AIAction_MoveToOwner()
        : base("AIAction_MoveToOwner")
    {
    }

    protected override Actor GetTargetValue()
    {
        return ActorData == null || ActorData.Parent == null ? null : ActorData.Parent.Actor;
    }

    protected override bool DoExecuteAction()
    {
        Actor tactor = GetTargetValue();
        if (tactor == null ||
            tactor.IsCastTeamSkill)
        {
            return false;//不移动
        }
        return base.DoExecuteAction();
    }

}
