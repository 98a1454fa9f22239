/*
 * Moves the actor to the fixed Act_Position, which defaults to the world origin. It fails while
 * the actor is attacking or about to, succeeds once within 0.25 units, and otherwise returns the
 * result of pushing a tracking move.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_MoveToPosition : AIActionNode
{
    [SerializeField]
    public Vector3 Act_Position;

    public AIAction_MoveToPosition(string _name, Vector3 _position)
        : base(_name)
    {
        Act_Position = _position;
    }
    public AIAction_MoveToPosition(Vector3 _position)
        : this("AIAction_MoveToPosition", _position)
    { }
    public AIAction_MoveToPosition()
        : this(Vector3.zero)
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
        if (ActorObj.IsNextToAttack || ActorObj.IsAttacking)
        {
            return false;
        }
        if (ActorObj.IsArrivePosition(Act_Position, 0.25f))
        {
            return true;
        }
        return ActorObj.PushAct(ActionCmd.TrackingPosition(Act_Position));
    }
}
