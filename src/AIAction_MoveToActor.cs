/*
 * Abstract base for AI steps that approach an actor supplied by the subclass through
 * GetTargetValue. It fails while the actor is attacking. With no live target, an actor flagged
 * IsNonecaptain takes the nearest enemy of another group as its TargetActor, but the tick still
 * fails. In Tower dungeons it first walks to a stage-given attack position. It then succeeds
 * within the keep distance, teleports behind the target when Act_Immediately is set, or else
 * tracks the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class AIAction_MoveToActor : AIActionNode
{
    [SerializeField]
    public float Act_KeepDist = 1.5f;
    [SerializeField]
    public bool Act_Immediately;
    DungeonStage stage;
    public AIAction_MoveToActor(string _name, float _keepDist = 0f)
        : base(_name)
    {
        Act_KeepDist = _keepDist;
    }
    public AIAction_MoveToActor(float _keepDist)
        : this("AIAction_MoveToActor", _keepDist)
    { }
    public AIAction_MoveToActor()
        : this(0f)
    {
    }

    protected abstract Actor GetTargetValue();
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
        Actor targetActor = GetTargetValue();
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (targetActor == null || targetActor.ActorData == null || targetActor.ActorData.IsDead())
        {
            if (ActorObj.AI.IsNonecaptain)
            {
                List<ActorInfo> TargetList = stage.BattleMgr.GetOtherGroupActorList(ActorObj.ActorData.GroupID);
                ActorInfo info = BaseBattleManager.GetActorByMinDistanceHit(TargetList, ActorObj.Position, 1000000);
                if (info != null)
                {
                    targetActor = info.Actor;
                    if (targetActor != null)
                    {
                        ActorObj.TargetActor = targetActor;
                    }
                }
            }
            return false;
        }

        Vector3 targetPoint = targetActor.Position;
        bool bAttackPos = false;
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {

            TowerDungeonStage TowerStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as TowerDungeonStage;
            if (TowerStage != null)
            {
                Vector3 pos;
                if (TowerStage.GetAttackPosition(targetActor.ActorData.UnitID, out pos))
                {
                    targetPoint = pos;
                    bAttackPos = true;
                }
            }
        }

        if (bAttackPos)
        {
            // With a tower attack position, the actor must reach it within 0.25 units before the
            // keep-distance check runs; until then the step fails.
            if (!(ActorObj.IsArrivePosition(targetPoint, 0.25f)))
            {
                ActorObj.PushAct(ActionCmd.TrackingPosition(targetPoint));
                return false;
            }

        }
        // Example: Act_KeepDist 1.5 and a radius term of 1.0 give 1.5 + 1.0 - 0.5 = 2.0. A
        // negative result is clamped to 0.
        float keepDist = Act_KeepDist + BaseGameObject.GetRadiusBetweenTowObj(ActorObj, targetActor) - 0.5f;
        keepDist = (keepDist < 0f) ? 0f : keepDist;
        if (ActorObj.IsArrivePosition(targetPoint, keepDist))
        {
            return true;
        }
        // UGC mode clears the field on this node itself, so later ticks also take the tracking
        // path.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            Act_Immediately = false;
        }
        if (Act_Immediately)
        {


            // Teleport path: the actor is placed 1.5 units behind the target in the target's local
            // space, turned to face it, shown, and its target is cleared before it stands.
            Vector3 trackPos = targetActor.transform.TransformPoint(0f, 0f, -1.5f);
            ActorObj.transform.LookAt(targetActor.transform);
            ActorObj.PushAct(ActionCmd.Show());
            if (trackPos != Vector3.zero)
            {
                ActorObj.Position = trackPos;
                ActorObj.TargetActor = null;
                return ActorObj.PushAct(ActionCmd.Stand());
            }

            return false;
        }

        return ActorObj.PushAct(ActionCmd.TrackingTarget(targetActor.transform, keepDist));
    }
}
