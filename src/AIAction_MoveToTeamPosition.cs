/*
 * Keeps a team member in formation behind its parent actor. The first two entries of the player's
 * teammate list get slots 3 units behind the parent, 1 unit to the left or right, in the parent's
 * local space. If that slot lies off the navigation polygons, the actor follows the main hero
 * instead. Arriving stands the actor and succeeds; otherwise it tracks the slot or, with
 * Act_Immediately, teleports behind the parent.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_MoveToTeamPosition : AIActionNode
{
    [SerializeField]
    public bool Act_Immediately;
    [SerializeField]
    Vector3 targetpos = new Vector3(0, 0, 0);
    public AIAction_MoveToTeamPosition(string _name)
        : base(_name)
    {
    }
    public AIAction_MoveToTeamPosition()
        : this("AIAction_MoveToTeamPosition")
    {
    }
    protected Actor GetTargetValue()
    {
        return ActorData == null || ActorData.Parent == null ? null : ActorData.Parent.Actor;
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
        Actor targetActor = GetTargetValue();
        // Speed is reset to normal on every tick, including ticks that then fail.
        ActorObj.NormalizeSpeed = 1f;
        if (targetActor == null ||
            targetActor.IsCastTeamSkill||
            Singleton<PlayerMgr>.Instance.IsChangeLeader)
        {
            return false;//不移动
        }
        if (Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList.Count>0)
        {
            Player MemberActor;
            MemberActor = Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[0].ActorObj as Player;
            if (MemberActor == ActorObj)
            {
                targetpos = ActorData.Parent.Actor.transform.TransformPoint(-1f, 0f, -3f);
            }
        }
        if (Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList.Count > 1)
        {
            Player MemberActor;
            MemberActor = Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[1].ActorObj as Player;
            if (MemberActor == ActorObj)
            {
                targetpos = ActorData.Parent.Actor.transform.TransformPoint(1f, 0f, -3f);
            }
        }


        if (ActorObj.IsNextToAttack || ActorObj.IsAttacking)
        {
            return false;
        }
        // A polygon index of -1 is treated as the slot lying outside the walkable area.
        if (PF.MovingObject.GetPointInPolygonIndex(targetpos) == -1)
        {
            Actor MemberActor;
            MemberActor = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (MemberActor != null)
            {
                // Stopping distance is 0.2 units beyond the radius term between the two actors.
                float keepDist = 0.2f + BaseGameObject.GetRadiusBetweenTowObj(ActorObj, MemberActor);
                
                if (ActorObj.IsArrivePosition(MemberActor.Position, keepDist))
                {
                    ActorObj.PushAct(ActionCmd.Stand());
                    return true;
                }

                return ActorObj.PushAct(ActionCmd.TrackingTarget(MemberActor.transform, keepDist));
            }
            return false;
        }
        else
        {
            if (ActorObj.IsArrivePosition(targetpos, 0.5f))
            {
                ActorObj.PushAct(ActionCmd.Stand());
                return true;
            }
           
            // UGC mode clears the teleport flag on this node for all later ticks.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                Act_Immediately = false;
            }
            ICatAITracking tracking = ActorObj.GetTrackingHandler();
            // Teleport needs a tracking handler. It places the actor 1.5 units behind the parent,
            // shows it, clears its target and returns false in both branches.
            if (Act_Immediately && tracking!=null)
            {
                Vector3 trackPos = targetActor.transform.TransformPoint(0f, 0f, -1.5f);
                ActorObj.transform.LookAt(targetActor.transform);
                if (trackPos != Vector3.zero)
                {
                    ActorObj.Position = trackPos;
                    ActorObj.PushAct(ActionCmd.Show());
                    ActorObj.TargetActor = null;
                    return false;
                }
                return false;
            }
            else
            {
                return ActorObj.PushAct(ActionCmd.TrackingPosition(targetpos));
            }
        }

        


    }
}
