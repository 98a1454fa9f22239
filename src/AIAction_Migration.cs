/*
 * Walks the actor to its AI patrol point. A zero patrol vector fails, as does an actor that is
 * attacking or about to attack. Arriving within 0.25 units stands the actor and succeeds;
 * otherwise a tracking move is pushed.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_Migration : AIActionNode
{
    public AIAction_Migration(int _radius)
        : base("AIAction_Migration")
    {
    }
    public AIAction_Migration()
        : this(0)
    {
    }

    protected override bool DoExecuteEnter()
    {
        return true;
    }
    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }
    protected override bool DoExecuteAction()
    {

        if (ActorObj.AI.Patrol == Vector3.zero)
        {
            return false;
        }

        if (ActorObj.IsNextToAttack || ActorObj.IsAttacking)
        {
            return false;
        }
        if (ActorObj.IsArrivePosition(ActorObj.AI.Patrol, 0.25f))
        {
            ActorObj.PushAct(ActionCmd.Stand());
            return true;
        }

        return ActorObj.PushAct(ActionCmd.TrackingPosition(ActorObj.AI.Patrol));
    }
}
