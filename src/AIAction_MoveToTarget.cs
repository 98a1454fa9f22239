/*
 * Approach step whose target is the actor's current TargetActor, or null without an actor.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_MoveToTarget : AIAction_MoveToActor
{
    public AIAction_MoveToTarget()
        : base("AIAction_MoveToTarget")
    {
    }
    protected override Actor GetTargetValue()
    {
        return ActorObj == null ? null : ActorObj.TargetActor;
    }
}
