/*
 * An AI action node that picks a target for a mob in a UGC battle and reports whether the actor
 * ends up with any target. In range mode it scans opposing actors within Act_AlertRange. Otherwise
 * it follows the battle manager's headquarters structure according to the actor's fighter side.
 * When no candidate is found, the existing TargetActor is left untouched.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIAction_UGCMobSearchBuilding : AIActionNode
{
    [SerializeField]
    DungeonStage stage;
    public bool IsRange;
    private float sqrAlertRange;
    public float Act_AlertRange = 10;
    List<ActorInfo> actorListwithin = new List<ActorInfo>();

    public AIAction_UGCMobSearchBuilding(string _name, bool _IsRange, float _Act_AlertRange) : base(_name)
    {
        IsRange = _IsRange;
        this.Act_AlertRange = _Act_AlertRange;
    }

    public AIAction_UGCMobSearchBuilding(bool IsRange, float Act_AlertRange) : this("AIAction_UGCMobSearchBuilding", IsRange, Act_AlertRange)
    {
    }

    public AIAction_UGCMobSearchBuilding() : this(false, 10)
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

    /// <summary>
    /// True for a non-null actor that is alive, not invincible, and has a pathfinding component.
    /// </summary>
    bool isCanattack(Actor _actor)
    {
        return _actor != null && !_actor.ActorData.IsDead() && !_actor.IsInvincible() && _actor.PathFindingAI != null;
    }

    protected override bool DoExecuteAction()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (IsRange)
        {
            sqrAlertRange = Act_AlertRange * Act_AlertRange;


            // actorListwithin is overwritten by ref on each call with the opposing actors inside
            // the alert range.
            List<ActorInfo> otherList = stage.BattleMgr.GetOtherGroupActorList(this.ActorData.GroupID, true);
            BaseBattleManager.GetActorListByDistance(otherList, this.ActorData.Position, ref actorListwithin, sqrAlertRange);

            // Buildings win: the first UGCBuild in list order is chosen ahead of every other actor
            // in range.
            for (int i = 0; i < actorListwithin.Count; i++)
            {
                if (actorListwithin[i].Actor != null && actorListwithin[i].ActorType == EActorType.UGCBuild)
                {
                    ActorObj.TargetActor = actorListwithin[i].Actor;
                    return true;
                }
            }
            // Without a building, it falls back to the first listed actor. With nobody in range,
            // TargetActor keeps its old value, so the result can still be true.
            if (actorListwithin.Count != 0 && actorListwithin[0].Actor != null)
            {
                ActorObj.TargetActor = actorListwithin[0].Actor;
            }
            return ActorObj.TargetActor != null;
        }
        else
        {
            NewUGCBattleManager battlemgr = stage.BattleMgr as NewUGCBattleManager;
            // Attackers work down the defending HQ in a fixed order. First comes its top flag.
            // Next is the top barrack's first turret, or the barrack itself. Last is the HQ's
            // first turret, or the HQ.
            if (this.ActorData.FighterType == EFighterType.Attacker)
            {
                if (battlemgr.defendHq == null)
                {
                    return false;
                }
                if (battlemgr.defendHq.FlagStack.Count > 0)
                {
                    this.ActorObj.TargetActor = battlemgr.defendHq.FlagStack.Peek().GetActor();
                }
                else
                {
                    NewUGCBarrack barrack = null;
                    if (battlemgr.defendHq.Barracks.Count > 0)
                    {
                        barrack = battlemgr.defendHq.Barracks.Peek() as NewUGCBarrack;
                        // A barracks entry that is not a NewUGCBarrack leaves the target
                        // unchanged.
                        if (barrack != null)
                            this.ActorObj.TargetActor = (barrack.Turrents.Count <= 0) ?
                                barrack.GetActor() : barrack.Turrents[0].GetActor();
                    }
                    else
                    {
                        if (battlemgr.defendHq != null)
                        {
                            this.ActorObj.TargetActor = battlemgr.defendHq.Turrents.Count <= 0 ? battlemgr.defendHq.GetActor() :
                         battlemgr.defendHq.Turrents[0].GetActor();
                        }
                    }
                }
            }
            else
            {
                // Defenders only aim at the attacking HQ's top flag, or at the HQ itself when its
                // flag stack is empty.
                if (battlemgr.attackHq != null)
                {
                    this.ActorObj.TargetActor = battlemgr.attackHq.FlagStack.Count <= 0 ? battlemgr.attackHq.GetActor() :
                   battlemgr.attackHq.FlagStack.Peek().GetActor();
                }
            }
            return this.ActorObj.TargetActor != null;
        }

    }
}
