/*
 * Runs the main hero's automatic fighting and a few squad-positioning helpers. Openfire registers
 * FindWay on GameTimer's update callbacks, and Closedfire removes it. Each FindWay pass picks a
 * handler by dungeon type. Each handler gets a free hero from HeroFreeToAct, turns the hero's AI
 * on when enemies are close, and otherwise steers the hero with path-finding commands toward
 * enemies, a progress trigger, a barrack or the protected NPC. The handlers share the reused lists
 * actorListwithin and actorInfoList, and the flags IsMoveEnemy, IsMoveTrigger, IsInitAutoFire and
 * follow, which persist between passes. AutoGotoPostion and AllHeroOnPlace walk up to three heroes
 * into a formation, polling every frame until they arrive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public class AutoFightMgr : Singleton<AutoFightMgr>
{


    /// <summary>
    /// Backing field for IsAutoFire; read and written only through the property below.
    /// </summary>
    private bool isAutoFire;
    /// <summary>
    /// 半自动
    /// </summary>
    public bool IsMoveEnemy = false;
    /// <summary>
    /// Read by NormalAutofight when no enemies remain: while set, the hero is sent toward the next
    /// progress trigger, and it is cleared once that move is pushed.
    /// </summary>
    public bool IsMoveTrigger = false;
    /// <summary>
    /// Set by Openfire. NormalAutofight uses it to arm both move flags on its first full pass, then
    /// clears it at the end of that pass.
    /// </summary>
    public bool IsInitAutoFire = false;
    /// <summary>
    /// 玩家是因为guid触发的自动战斗的标志
    /// </summary>
    public bool IsolderAutoFire = false;
    public bool PVPLimitTime = false;

    public bool IsAutoFire
    {
        get { return isAutoFire; }
        set
        {
            // The value is stored first, so the getter is already current when BattleWinMgr's
            // IsAutoBattle subscribers react to the change below.
            isAutoFire = value;
            if (Singleton<BattleWinMgr>.Instance.IsAutoBattle != null)
            {
                Singleton<BattleWinMgr>.Instance.IsAutoBattle.Value = isAutoFire;
            }
        }
    }

    /// <summary>
    /// Subtracted from the hero's AlertRange before squaring in NormalAutofight.
    /// </summary>
    private const int UguiRange = 10;
    /// <summary>
    /// Written as squares: ProtectRange is the enemy search range passed in protect mode. KeepRange
    /// is compared with a squared distance, so the hero starts following the protected NPC once it
    /// is more than 8 units away.
    /// </summary>
    private float ProtectRange = 20 * 20;
    private float KeepRange = 8 * 8;

    public void InitOpenFire()
    {
        // Auto fight starts by itself only after the guide step ZiDong is finished; otherwise this
        // does nothing.
        if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.ZiDong))
        {
            CoDelegator.Coroutine(DelayOpen());
        }
    }

    private IEnumerator DelayOpen()
    {
        yield return new WaitForSeconds(2.5f);
        // Openfire runs before IsolderAutoFire is set. If there is no main hero by then, the flag
        // is still set even though auto fight stayed off.
        Openfire();
        IsolderAutoFire = true;
    }

    /// <summary>
    /// 打开自动战斗
    /// </summary>
    public void Openfire()
    {
        var actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        // Without a main hero, nothing changes and FindWay is not registered.
        if (actor != null)
        {
            IsAutoFire = true;
            actor.UsePathFinding = true;
            Singleton<AutoFightMgr>.Instance.IsInitAutoFire = true;
            // From here on, FindWay runs on each GameTimer update until Closedfire removes it.
            GameTimer.Instance.UpdateCallBack.Add(FindWay);
        }
    }

    /// <summary>
    /// 关闭自动战斗
    /// </summary>
    public void Closedfire()
    {
        var actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The flag is cleared and FindWay removed even when there is no hero. With a hero, its
        // queued commands are dropped, it stands, and its AI is switched off so it stops acting on
        // its own.
        IsAutoFire = false;

        GameTimer.Instance.UpdateCallBack.Del(FindWay);

        if (actor != null)
        {
            actor.ClearPresetActionCmdList();
            actor.PushAct(ActionCmd.Stand());
            actor.EnableAIControl(false);
        }
    }


    /// <summary>
    /// Time.time of the last FindWay pass that got past the throttle.
    /// </summary>
    private float _startime = 0;

    public void FindWay(float _deltaTimie)
    {
        // Limits decisions to one every 0.2 s. For example, updates at 1.00, 1.05 and 1.21 run at
        // 1.00 and 1.21 only.
        if (Time.time - _startime < 0.2f)
            return;
        _startime = Time.time;

        // Level challenge, tower and trial share one handler, and protect-mode completion switches
        // it to the escort handler. Online gameplay is checked only when the dungeon type matches
        // none of these.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge
             || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            if (Singleton<DungeonMgr>.Instance.CurrenCompleteType != CompleteType.ProtectMode)
            {
                NormalAutofight();
            }
            else
            {
                ProtectModeAutofight();
            }
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            UgcAutofight();
        }
        else if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            OnlineAutofight();
        }
    }

    /// <summary>
    /// The main hero when it is free to act (not attacking, in its normal state), else null;
    /// without a main hero the auto battle ends.
    /// </summary>
    private Actor HeroFreeToAct()
    {
        Actor actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (actor == null)
        {
            Closedfire();
            return null;
        }
        return actor.IsAttacking || !actor.IsNormal ? null : actor;
    }

    #region 联网战斗

    /// <summary>
    /// Online the hero has no AI: it walks to the first living enemy, its moves going to the fight
    /// server, and once that enemy is within its normal attack's reach it attacks, the fight
    /// server deciding the attack and taking its hits.
    /// </summary>
    private void OnlineAutofight()
    {
        Actor actor = HeroFreeToAct();
        if (actor == null)
        {
            return;
        }
        // Online the fight's heroes are kept by the fight manager, not in the stage's groups.
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // Fills the shared actorInfoList, replacing whatever an earlier pass left in it.
        stage.BattleMgr.GetAllActorList(actorInfoList);
        ActorInfo enemy = null;
        // The loop stops at the first living actor of another group in list order, which is not
        // necessarily the nearest one.
        for (int i = 0; i < actorInfoList.Count && enemy == null; i++)
        {
            if (actorInfoList[i].GroupID != actor.ActorData.GroupID && actorInfoList[i].Actor != null && !actorInfoList[i].IsDead())
            {
                enemy = actorInfoList[i];
            }
        }
        if (enemy == null)
        {
            return;
        }
        // A distance of 20000 reaches 2 units.
        float reach = RefSkill.GetRefData(actor.ActorData.Refdata.normalAttack[0]).Distance_f * 0.0001f;
        // Compares squared distances on the XZ plane, so height is ignored and no square root is
        // taken. For example, a reach of 2 accepts a squared distance up to 4.
        if (VectorUtil.GetSqrMagnitudeFromXZ(actor.Position, enemy.Position) <= reach * reach)
        {
            actor.DoCommonAttack();
        }
        else
        {
            actor.UsePathFinding = true;
            actor.PushAct(ActionCmd.TrackingTarget(enemy.Actor.transform, 0.5f));
        }
    }

    #endregion

    #region 守护模式

    /// <summary>
    /// Both lists are reused by every handler on each pass instead of being created anew.
    /// actorListwithin is filled by GetActorListByDistance, and actorInfoList by GetAllActorList.
    /// </summary>
    private List<ActorInfo> actorListwithin = new List<ActorInfo>();
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();

    private void ProtectModeAutofight()
    {
        Actor actor = HeroFreeToAct();
        if (actor == null)
        {
            return;
        }
         
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // During show time, every actor in the fight is told to stand, and the pass ends there.
        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
        {
            stage.BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                var info = actorInfoList[i];
                info.Actor.PushAct(ActionCmd.Stand());
            }
            return;
        }
        if (!actor.AI.IsNonecaptain)
        {
            actor.AI.IsNonecaptain = true;
        }


        List<ActorInfo> enemyList = stage.BattleMgr.GetOtherGroupActorList(actor.ActorData.GroupID);
        BaseBattleManager.GetActorListByDistance(enemyList, actor.Position, ref actorListwithin, ProtectRange, int.MaxValue);
        // With an enemy inside ProtectRange, the AI takes over. Stand is pushed first so that a
        // tracking command already under way is replaced.
        if (actorListwithin.Count > 0)
        {
            if (!actor.AI.enabled)
            {
                actor.PushAct(ActionCmd.Stand());
                actor.EnableAIControl(true);
            }
        }
        else
        {

            // With no enemy near, the AI is switched off and the hero escorts the protected NPC,
            // or stands if there is none.
            actor.EnableAIControl(false);
             
            if(stage.protect_npc!=null)
            {
                float dis = actor.ActorData.GetSqrDistance(stage.protect_npc.Position);
                // follow works as hysteresis. For example, at 6 units the hero stands; at 9 units
                // follow is set, and the hero keeps walking until it reaches the point behind the
                // NPC, even after coming back within 8 units.
                if(dis>KeepRange&&!follow)
                {
                    follow = true;
                }
                 
                    if(follow)
                    {
                        // A point 2 units behind the NPC in the NPC's own local space, so it turns
                        // with the NPC.
                        Vector3 pos = stage.protect_npc.Actor.transform.TransformPoint(0,0,-2.0f);
                        // Arrival allows the hero's radius plus 0.5. On arrival follow is cleared,
                        // so the hero waits again until the NPC gets more than 8 units away.
                        if (!actor.IsArrivePosition(pos, actor.GetRadius() + 0.5f))
                        {
                            actor.UsePathFinding = true;
                            actor.NormalizeSpeed = 1.0f;
                            actor.PushAct(ActionCmd.TrackingPosition(pos));
                        }
                        else
                        {
                            follow = false;
                            actor.PushAct(ActionCmd.Stand());
                        }
                        return;
                    }
                    else
                    {
                        actor.PushAct(ActionCmd.Stand());
                    }
                
            }
            else
            {
                actor.PushAct(ActionCmd.Stand());
            }
           
        }

       
    }

    #endregion

    #region 自定义地图

    private void UgcAutofight()
    {
        Actor actor = HeroFreeToAct();
        if (actor == null)
        {
            return;
        }
        // Search range for UGC maps, passed as is to GetActorListByDistance.
        float range = 100f;

        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> enemyList = stage.BattleMgr.GetOtherGroupActorList(actor.ActorData.GroupID);
        //排除陷阱
        for (int i = enemyList.Count - 1; i >= 0; i--)
        {
            if (enemyList[i].Actor is TrapActor)
                enemyList.Remove(enemyList[i]);
        }
        BaseBattleManager.GetActorListByDistance(enemyList, actor.Position, ref actorListwithin, range, int.MaxValue);
        // Nothing happens during show time. The IsAttacking check repeats the one already made in
        // HeroFreeToAct.
        if (!Singleton<StageMgr>.Instance.Stage.InShowTime.Value && !actor.IsAttacking)
        {
            if (!actor.AI.IsNonecaptain)
            {
                actor.AI.IsNonecaptain = true;
            }
            if (actorListwithin.Count > 0)
            {
                if (!actor.AI.enabled)
                {
                    actor.EnableAIControl(true);

                }
            }
            else
            {
                // Path-finding is switched on here only when the AI was running. Either way it is
                // set again below before tracking.
                if (actor.AI.enabled)
                {
                    actor.EnableAIControl(false);
                    actor.UsePathFinding = true;
                }

                // Target choice: the barrack at the head of the defending HQ's queue, then that
                // barrack's first turret if it has one. With no barracks left, the HQ's own actor
                // is the target.
                NewUGCBattleManager manager = stage.BattleMgr as NewUGCBattleManager;
                NewUGCBarrack mapNpc = null;
                if (manager.defendHq.Barracks.Count > 0)
                {
                    mapNpc = manager.defendHq.Barracks.Peek() as NewUGCBarrack;

                }
                else
                {
                    actor.TargetActor = manager.defendHq.GetActor();
                }
                //设置目标兵营
                if (mapNpc != null)
                {

                    if (mapNpc.Turrents.Count > 0)
                    {
                        actor.TargetActor = mapNpc.Turrents[0].GetActor();
                    }
                    else
                    {
                        actor.TargetActor = mapNpc.GetActor();
                    }

                }
                // TargetActor keeps its last value between passes, so when nothing new is chosen,
                // the hero tracks the previous target.
                if (actor.TargetActor != null)
                {
                    actor.NormalizeSpeed = 1.0f;
                    actor.UsePathFinding = true;
                    actor.PushAct(ActionCmd.TrackingTarget(actor.TargetActor.transform, 0.5f));
                }
            }
        }
    }

    #endregion



    #region  普通战斗

    private void NormalAutofight()
    {
        Actor actor = HeroFreeToAct();
        if (actor == null)
        {
            return;
        }

        // Squared alert range after removing UguiRange. For example, an AlertRange of 30 gives (30
        // - 10)² = 400.
        float alertRange = (actor.AlertRange - UguiRange) * (actor.AlertRange - UguiRange);
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // The second argument is true only in escape-mode completion.
        List<ActorInfo> enemyList = stage.BattleMgr.GetOtherGroupActorList(actor.ActorData.GroupID, Singleton<DungeonMgr>.Instance.CurrenCompleteType == CompleteType.EscapeMode);
        BaseBattleManager.GetActorListByDistance(enemyList, actor.Position, ref actorListwithin, alertRange, int.MaxValue);

        // Unlike protect mode, the pass does not return here; the later block is skipped by its
        // own show-time check.
        if (Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
        {
            stage.BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                var info = actorInfoList[i];
                info.Actor.PushAct(ActionCmd.Stand());
            }
        }
        else
        {
            //金手指
            IsMoveEnemy = true;
            IsMoveTrigger = true;
            Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
        }

        if (!Singleton<StageMgr>.Instance.Stage.InShowTime.Value && !actor.IsAttacking)
        {
            if (!actor.AI.IsNonecaptain)
            {
                actor.AI.IsNonecaptain = true;
            }
            // Enemies anywhere on the stage mean the hero fights. When there are none, it heads
            // for the next progress trigger.
            if (enemyList.Count > 0)
            {
                if (IsInitAutoFire)
                {
                    IsMoveEnemy = true;
                }

                // An enemy inside the alert range hands control to the AI. Stand is pushed first
                // to cancel the current tracking.
                if (actorListwithin.Count > 0)
                {
                    if (!actor.AI.enabled)
                    {
                        actor.PushAct(ActionCmd.Stand());
                        actor.EnableAIControl(true);
                    }
                }
                else
                {
                    if (actor.AI.enabled)
                    {
                        IsMoveEnemy = true;
                        actor.EnableAIControl(false);
                    }

                    // Otherwise the hero walks toward the nearest enemy, using the full list
                    // rather than only those in range.
                    ActorInfo readyEnemyActor = BaseBattleManager.GetActorByMinDistance(enemyList, actor.Position);
                    if (readyEnemyActor != null && IsMoveEnemy)
                    {

                        actor.UsePathFinding = true;
                        actor.NormalizeSpeed = 1.0f;
                        actor.PushAct(ActionCmd.TrackingTarget(readyEnemyActor.Actor.transform, 0.5f));
                        IsMoveEnemy = false;

                    }
                }
            }

            else
            {

                if (IsInitAutoFire)
                {
                    IsMoveTrigger = true;
                }
                if (actor.AI.enabled)
                {
                    actor.EnableAIControl(false);
                    IsMoveTrigger = true;
                    IsMoveEnemy = true;

                }

                if (IsMoveTrigger)
                {
                    actor.UsePathFinding = true;
                    actor.NormalizeSpeed = 1.0f;

                    // Fetches the first progress manager when none is current yet.
                    if (stage.CurProgressMgr == null)
                    {
                        stage.GetFirstProgressMgr();
                    }
                    // At the last progress the hero just stands. The return also skips clearing
                    // IsInitAutoFire.
                    if (stage.IsLastProgressMgr(stage.CurProgressMgr))
                    {

                        actor.PushAct(ActionCmd.Stand());
                        return;
                    }
                    if (stage.NextProgressMgr != null)
                    {
                        //护送
                        if (Singleton<DungeonMgr>.Instance.CurrenCompleteType == CompleteType.ProtectMode && actor.IsArrivePosition(stage.NextProgressMgr.triggerData.Position, actor.GetRadius() + 0.5f))
                        {
                            actor.PushAct(ActionCmd.Stand());
                        }
                        else
                        {
                            actor.PushAct(ActionCmd.TrackingPosition(stage.NextProgressMgr.triggerData.Position));
                            IsMoveTrigger = false;
                        }
                    }
                }

                // Reaching the current trigger re-arms both move flags for the following pass.
                if (stage.CurProgressMgr != null && actor.IsArrivePosition(stage.CurProgressMgr.triggerData.Position, actor.GetRadius() + 0.5f))
                {
                    IsMoveTrigger = true;
                    IsMoveEnemy = true;
                }
            }
            // Cleared after the first pass that reaches the decision block, so the forced start
            // happens once per Openfire.
            IsInitAutoFire = false;
        }
    }

    #endregion
    /// <summary>
    /// State shared by AutoGotoPostion and AllHeroOnPlace: the formation's anchor point and the
    /// heroes that were sent there.
    /// </summary>
    private Vector3 MainHeroPos;
    private Actor MainActor;
    public bool AllOnPlace = false;
    private Actor Actorsecond;
    private Actor Actorthird;

    public void AutoGotoPostion(Vector3 _pos)
    {
        // Each call restarts the formation walk and adds AllHeroOnPlace to the update callbacks
        // again.
        AllOnPlace = false;
        MainHeroPos = _pos;
        MainActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (MainActor != null)
        {
            MainActor.UsePathFinding = true;
            MainActor.PushAct(ActionCmd.TrackingPosition(_pos));
            IsMainHeroOn = false;
        }

        Actorsecond = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (Actorsecond != null)
        {
            Actorsecond.UsePathFinding = true;
            // The second hero stands at +2 on x and -1 on z from the anchor, and the third at -2
            // on x and -1 on z. These are world offsets, not relative to any hero's facing.
            Actorsecond.PushAct(ActionCmd.TrackingPosition(_pos + new Vector3(2, 0, -1)));
            IsSecHeroOn = false;
        }
        Actorthird = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (Actorthird != null)
        {
            Actorthird.UsePathFinding = true;
            Actorthird.PushAct(ActionCmd.TrackingPosition(_pos + new Vector3(-2, 0, -1)));
            IsTherOn = false;
        }

        GameTimer.Instance.UpdateCallBack.Add(AllHeroOnPlace);

    }
    /// <summary>
    /// A missing second or third hero counts as arrived, so the callback is removed once the heroes
    /// present are in place.
    /// </summary>
    private void AllHeroOnPlace(float _time)
    {
        IsMainHeroOn = IsGetOnPlace(MainActor, MainHeroPos);
        IsSecHeroOn = Actorsecond == null || IsGetOnPlace(Actorsecond, MainHeroPos + new Vector3(2, 0, -1));
        IsTherOn = Actorthird == null || IsGetOnPlace(Actorthird, MainHeroPos + new Vector3(-2, 0, -1));
        if (IsMainHeroOn && IsSecHeroOn && IsTherOn)
        {
            AllOnPlace = true;
            GameTimer.Instance.UpdateCallBack.Del(AllHeroOnPlace);
        }

    }

    /// <summary>
    /// Arrival tolerance is 0.25. Heroes already in place get Stand and FaceTo pushed again on
    /// every poll until the last one arrives.
    /// </summary>
    private bool IsGetOnPlace(Actor _actor, Vector3 _pos)
    {
        if (_actor != null && _actor.IsArrivePosition(_pos, 0.25f))
        {
            _actor.PushAct(ActionCmd.Stand());
            //设置战斗朝向
            _actor.PushAct(ActionCmd.FaceTo(Vector3.zero - CameraManager.MainCamera.transform.position, false));
            return true;
        }
        return false;
    }




    /// <summary>
    /// Default to true. AutoGotoPostion sets them to false only for the heroes it finds.
    /// </summary>
    private bool IsMainHeroOn = true;
    private bool IsSecHeroOn = true;
    private bool IsTherOn = true;

    /// <summary>
    /// Persists between protect-mode passes so that following continues until the hero reaches the
    /// NPC.
    /// </summary>
    private bool follow = false;


    /// <summary>
    /// Second and third heroes are added at most once each, because of the Contains checks. Entries
    /// are only ever added here.
    /// </summary>
    private List<Actor> teammatelist = new List<Actor>();
    public ReactiveProperty<bool> isteamateisfollow = new ReactiveProperty<bool>(false);
    public void Teammategather()
    {
        Actor actor2 = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (actor2 != null && !teammatelist.Contains(actor2))
        {
            teammatelist.Add(actor2);
        }
        Actor actor3 = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (actor3 != null && !teammatelist.Contains(actor3))
        {
            teammatelist.Add(actor3);

        }
        if (teammatelist.Count == 0)
        {
            // isteamateisfollow reports whether any teammate is in the list.
            isteamateisfollow.Value = false;
        }
        else
        {
            isteamateisfollow.Value = true;
        }


    }
    /// <summary>
    /// 队友集合坐标
    /// </summary>
    /// <param name="_actor"></param>
    /// <returns></returns>
    public Vector3 TeammategatherPos(Actor _actor)
    {
        Actor actor2 = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Actor actor3 = Singleton<PlayerMgr>.Instance.GetThirdHero();
        Actor actor1 = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The null checks keep a null _actor from matching a missing hero. The second hero's spot
        // is 1 unit left and 2 behind the main hero, and the third's is 1 right and 2 behind, both
        // in the main hero's local space.
        if (_actor == actor2 && actor2 != null && actor1 != null)
        {
            return actor1.transform.TransformPoint(-1.0f, 0, -2.0f);
        }
        if (_actor == actor3 && actor3 != null && actor1 != null)
        {
            return actor1.transform.TransformPoint(1.0f, 0, -2.0f);
        }
        // Any other actor, including the main hero, gets the main hero's position. Without a main
        // hero the result is Vector3.zero.
        if (actor1 != null)
        {
            return actor1.transform.position;
        }
        return Vector3.zero;
    }
}
