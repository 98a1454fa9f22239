/*
 * Chooses a target for the actor from enemies inside an alert range. Each tick it sets the range
 * from the dungeon type and the actor's role, filters enemies of other groups to that range,
 * prunes the enmity table to in-range units, and adds new attackable ones with a distance-based
 * enmity. If the current target is gone, dead or invincible, a new one is picked by dungeon-type
 * rules; otherwise the enmity table may switch it. A defender that finds a target marks itself and
 * its group as in the fight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AIAction_SearchOneEnemyByDistance : AIActionNode
{
    private const int UGCAIRange = 15;
    private const int UGCHeroRange = 100;
    DungeonStage stage;
    /// <summary>
    /// Reused buffers: Keylist snapshots the enmity keys, and actorListwithin receives the enemies
    /// inside the alert range.
    /// </summary>
    List<ActorInfo> Keylist = new List<ActorInfo>();
    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    /// <summary>
    /// Configured alert radius. DoExecuteAction overwrites it for several dungeon types, and the
    /// new value stays on the node for later ticks.
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 3f;
    public AIAction_SearchOneEnemyByDistance(string _name, float _alertRange)
        : base(_name)
    {
        Act_AlertRange = _alertRange;
    }
    public AIAction_SearchOneEnemyByDistance(float _alertRange)
        : this("AIAction_SearchOneEnemyByDistance", _alertRange)
    { }
    public AIAction_SearchOneEnemyByDistance()
        : this(10)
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
    /// A target is attackable when it exists, has live data, is not invincible and has a
    /// path-finding component. Melee actors (FlyMeele or LandMeele) also need a path to it, and a
    /// failed path returns false.
    /// </summary>
    bool isCanattack(Actor _actor)
    {
        if (_actor == null)
        {
            return false;
        }
        bool isValidTarget = _actor != null && _actor.ActorData != null && !_actor.ActorData.IsDead() && !_actor.IsInvincible() && _actor.PathFindingAI != null;


        if (ActorObj.ActorData.Refdata.armsType == ArmsType.FlyMeele ||
            ActorObj.ActorData.Refdata.armsType == ArmsType.LandMeele)//近战攻击的话，要实现检测寻路
        {
            if (!ActorObj.PathFindingAI.FindPath(_actor.Position))
            {
                return false;
            }
        }

        return isValidTarget;
    }
    /// <summary>
    /// UGC target choice: only an attackable nearest enemy is taken. If the defending headquarters
    /// has barracks, hitting the barrack returned by Peek redirects to that barrack's first turret.
    /// With no barracks, hitting the headquarters itself redirects to its first turret.
    /// </summary>
    void UgcSearchOneEnemy(ActorInfo targetother, List<ActorInfo> actorListwithin, List<ActorInfo> actorList)
    {
        if (targetother != null)
        {
            if (isCanattack(targetother.Actor)) //检测寻路          
            {
                NewUGCBattleManager gcbattleManager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as NewUGCBattleManager;
                if (gcbattleManager.defendHq.Barracks.Count > 0)
                {
                    NewUGCBarrack Encmpbarracks = gcbattleManager.defendHq.Barracks.Peek() as NewUGCBarrack;  //取出策划规定 主城的守卫兵营 
                    if (targetother.Actor == Encmpbarracks.GetActor() && Encmpbarracks.Turrents.Count > 0)
                    {
                        targetother = Encmpbarracks.Turrents[0].GetActor().ActorData;
                    }
                }
                else if (gcbattleManager.defendHq != null)
                {
                    if (targetother.Actor == gcbattleManager.defendHq.GetActor() && gcbattleManager.defendHq.Turrents.Count > 0)
                    {
                        targetother = gcbattleManager.defendHq.Turrents[0].GetActor().ActorData;

                    }

                }
                ActorObj.TargetActor = targetother.Actor;
            }
        }
    }
    protected override bool DoExecuteAction()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // UGC mode fixes the range at 15; other types keep the current value unless a rule below
        // replaces it.
        Act_AlertRange = (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode) ? UGCAIRange : Act_AlertRange;
        var hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // In a level challenge's defence mode, Mob and Elite actors see 200 and all others 25.
        // Otherwise, non-teammates see 12 while the main hero has a target and 20 without one.
        // Teammates see 20, or 200 once monsters are active, and the protected NPC sees 25.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            if (Singleton<DungeonMgr>.Instance.CurrenCompleteType == CompleteType.DefenceMode)
            {
                if (ActorObj.ActorType == EActorType.Mob || ActorObj.ActorType == EActorType.Elite)
                {
                    Act_AlertRange = 200f;
                }
                else
                {
                    Act_AlertRange = 25f;
                }
            }
            else
            {
                if (!BaseBattleManager.IsTeammate(ActorData))
                {
                    Act_AlertRange = (hero.TargetActor != null) ? 12 : 20;
                }
                else
                {
                    Act_AlertRange = 20f;
                    if (ActorObj.AI.IsmonsterActive == true)
                    {
                        Act_AlertRange = 200f;
                    }
                }
                if (stage.protect_npc != null && stage.protect_npc == ActorData)
                {
                    Act_AlertRange = 25f;
                }
            }


        }
        // Async battles and the escape-mode boss override every earlier choice with 200.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            Act_AlertRange = 200f;
        }
        if (stage.EscapeMode_Boss != null && stage.EscapeMode_Boss == ActorData)
        {
            Act_AlertRange = 200f;
        }
        // Distances are compared squared; for example, a range of 20 becomes 400.
        float sqrAlertRange = Act_AlertRange * Act_AlertRange;

        List<ActorInfo> actorList = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID);
        BaseBattleManager.GetActorListByDistance(actorList, ActorData.Position, ref actorListwithin, sqrAlertRange);
        Keylist.Clear();
        Keylist.AddRange(ActorData.EnmityList.Keys);
        // Drops enmity entries for units no longer in range. Keylist is a snapshot so entries can
        // be removed while iterating.
        for (int j = 0; j < Keylist.Count; j++)
        {
            if (!actorListwithin.Contains(Keylist[j]))
            {
                ActorData.EnmityList.Remove(Keylist[j]);
            }
        }


        // Only attackable enemies not already in the table get an entry, and existing enmity
        // values are kept.
        if (actorListwithin.Count > 0)
        {
            for (int index = 0; index < actorListwithin.Count; index++)
            {
                if (!ActorData.EnmityList.ContainsKey(actorListwithin[index]))
                {

                    if (isCanattack(actorListwithin[index].Actor))
                    {
                        ActorInfo.RelativelyEnmity Enmity;
                        Enmity.Enmity = ActorObj.ActorData.CheckDistanceEnmity(actorListwithin[index]);
                        ActorData.EnmityList.Add(actorListwithin[index], Enmity);
                    }

                }
            }
        }

        // The current target is cleared first, so if no rule below picks a new one, the step ends
        // without a target and fails.
        if (ActorObj.TargetActor == null || ActorObj.TargetActor.ActorData == null
            || ActorObj.TargetActor.ActorData.IsDead() || ActorObj.TargetActor.IsInvincible())
        {
            ActorObj.TargetActor = null;
            // The nearest in-range enemy serves as the candidate for several rules below.
            ActorInfo targetother = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, ActorData.Position, sqrAlertRange);

            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge ||
                Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower ||
                Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial ||
                Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice ||
                Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.NewHero)
            {
                // Defenders prefer the main hero when it is attackable and inside the alert range,
                // and fall back to the nearest enemy otherwise.
                if (ActorObj.ActorData.FighterType == EFighterType.Defencer)
                {
                    if (isCanattack(hero))
                    {
                        float dist = VectorUtil.GetSqrMagnitudeFromXZ(ActorObj.Position, hero.Position);
                        if (dist < sqrAlertRange)
                        {
                            ActorObj.TargetActor = hero;
                        }
                        else if (targetother != null && isCanattack(targetother.Actor))
                        {
                            ActorObj.TargetActor = targetother.Actor;
                        }
                    }
                    else if (targetother != null && isCanattack(targetother.Actor))
                    {
                        ActorObj.TargetActor = targetother.Actor;
                    }
                }
                else
                {
                    // Any actor other than the main hero takes the first attackable in-range enemy
                    // that is not the hero's own target, and joins the hero's target only if none
                    // is found. The main hero takes the nearest enemy.
                    if (ActorObj != hero && hero != null)
                    {
                        for (int i = 0; i < actorListwithin.Count; i++)
                        {
                            if (actorListwithin[i].Actor == hero.TargetActor)
                                continue;

                            if (isCanattack(actorListwithin[i].Actor))
                            {
                                ActorObj.TargetActor = actorListwithin[i].Actor;
                                break;
                            }
                        }
                        if (ActorObj.TargetActor == null && hero != null && isCanattack(hero.TargetActor))
                        {
                            ActorObj.TargetActor = hero.TargetActor;
                        }
                    }
                    else if (targetother != null && isCanattack(targetother.Actor))
                    {
                        ActorObj.TargetActor = targetother.Actor;
                    }
                }

            }
            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
            {
                if (targetother != null && isCanattack(targetother.Actor))
                {
                    ActorObj.TargetActor = targetother.Actor;
                }
            }
            else
            {
                // Every other dungeon type uses the UGC selection.
                UgcSearchOneEnemy(targetother, actorListwithin, actorList);
            }
        }
        else
        {
            // With a valid current target, the nearest attackable enemy is passed to
            // CheckEnmityList. Its result replaces the target if that result is also attackable.
            ActorInfo forceOne = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, ActorData.Position, sqrAlertRange);
            if (forceOne != null && isCanattack(forceOne.Actor))//检测寻路
            {
                ActorInfo BestTarget = ActorData.CheckEnmityList(forceOne);
                if (BestTarget != null && isCanattack(BestTarget.Actor))//检测寻路
                {
                    ActorObj.TargetActor = BestTarget.Actor;
                }
            }
        }
        //如果发现敌人后，激活暂停机制
        if (ActorObj.TargetActor != null && ActorData.FighterType == EFighterType.Defencer
                                          && !ActorData.IsInFight)
        {
            // IsInFight makes this run once per defender, so the stage fight counter rises by one
            // for each engaged defender. The first activation also flags every actor in the same
            // unit group as active.
            ActorData.IsInFight = true;
            stage.FightNum.Value = stage.FightNum.Value + 1;
            if (!ActorObj.AI.IsmonsterActive)
            {
                ActorObj.AI.IsmonsterActive = true;
                List<ActorInfo> teammatelist = stage.BattleMgr.GetUnitGroupActorList(ActorData);
                for (int i = 0; i < teammatelist.Count; i++)
                {
                    teammatelist[i].Actor.AI.IsmonsterActive = true;
                }
            }
        }
        // Success means some target is set, whether newly chosen or kept.
        return ActorObj.TargetActor != null;
    }
}
