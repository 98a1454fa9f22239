/*
 * An AI action node that moves the actor toward its nearest teammate. It succeeds once the actor
 * is close enough, returns whether the tracking command was accepted while the actor is still
 * moving, and fails when there is no teammate.
 */
using UnityEngine;

[System.Serializable]
public class AIAction_MovetoTeammate : AIActionNode
{
    public AIAction_MovetoTeammate() : base("AIAction_MovetoTeammate")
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
        if (ActorObj.AI.NearestMate != null)
        {
            // Arrival distance is 0.5 plus the pair's GetRadiusBetweenTowObj and both skin widths:
            // 1.0 with skins of 0.1 each gives 1.7.
            float offset = 0.5f + BaseGameObject.GetRadiusBetweenTowObj(ActorObj, ActorObj.AI.NearestMate.Actor);
            offset += ActorObj.SkinWidth + ActorObj.AI.NearestMate.Actor.SkinWidth;
            if (ActorObj.IsArrivePosition(ActorObj.AI.NearestMate.Actor.Position, offset))
            {
                return true;
            }
            else
            {
                return ActorObj.PushAct(ActionCmd.TrackingTarget(ActorObj.AI.NearestMate.Actor.transform, 0.5f));
                
            }
        }
        return false;
    }
}
