/*
 * Runs an asynchronous PvP stage. DoLogicLoad loads stage data, the camera, knockback curves and
 * navigation data, then DoLoadPlayer spawns the attacker team from the player's battle team and
 * the defender team from the challenger info. BattleStart then rolls the camera and enables AI on
 * every actor. Each side keeps a live count that OnActorDead lowers; when a count reaches zero the
 * fight is frozen and SettleAccounts later sets CompleteType. CompleteType is read by a
 * subscription made only in DoLoadPlayer, which reports the result through AttackerComple, so
 * Dispose must come after the value is set. While CompleteType is None, CameraUpdateCallBack holds
 * the camera over the living actors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;
/// <summary>
/// Pvp战斗地图
/// </summary>
public class AsyncBattleDungeonStage : DungeonStage
{
    /// <summary>
    /// Defender team data from IAsyncBattleHeroData, read in DoLoadPlayer; its HeroList order gives
    /// each defender's slot index.
    /// </summary>
    private PvpFightInfo challengerTeaminfo;
    /// <summary>
    /// Reused buffer that BattleMgr.GetAllActorList fills; several methods share it, so it holds
    /// whatever the most recent call wrote.
    /// </summary>
    private List<ActorInfo> allactor=new List<ActorInfo>();
    public List<AsyPlayInfo> AttackerTeam = new List<AsyPlayInfo>();   //存放攻击方的英雄
    public List<AsyPlayInfo> DefencerTeam = new List<AsyPlayInfo>();   //存放防守方的英雄
    /// <summary>
    /// Starts as None; any other value stops the camera follow and, through the subscription, sends
    /// the battle result.
    /// </summary>
    public ReactiveProperty<PVPCompleteType> CompleteType = new ReactiveProperty<PVPCompleteType>(PVPCompleteType.None);
    /// <summary>
    /// Set to the team size in DoLoadPlayer and lowered by one for each Player death on that side
    /// in OnActorDead.
    /// </summary>
    private int AttackerTeamNum = 0; //攻击状态小队 的人数
    private int DefencerTeamNum = 0;//防守状态小队的人数
    /// <summary>
    /// Position of the defender leader; the attacker leader uses stageData.playerPosition instead.
    /// </summary>
    private Vector3 enemypos = new Vector3(0, 0, 11);//英雄出生点
    protected override void OnInit()
    {
        base.OnInit();
        // Paired with the unregister in OnDestroy, so a skip message only reaches a live stage.
        MsgSender.RegisterMsg(SendType.SKITPVPStage, JumpOver);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgSender.UnregisterMsg(SendType.SKITPVPStage, JumpOver);
        
        // Matches the PlayerMgr Init call in DoLogicLoad.
        Singleton<PlayerMgr>.Instance.Clear();
    }
    public void LoadStage()
    {
        StartCoroutine(DoLogicLoad(null));
    }
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        DungeonStage.stageData = StageData.GetRefData(22);
        
        Singleton<PlayerMgr>.Instance.Init();

        // The controller is created first if it is missing, because the lines below write to
        // OrbitFollowCameraCtrl.Instance.
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
        }

        RefSceneCamera sceneCamera = RefSceneCamera.GetRefData(999);
        if (sceneCamera != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = sceneCamera.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = sceneCamera.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = sceneCamera.RotSide;
        }

        Singleton<BulletObjectManager>.Instance.Initialize();

        // BattleMgr must be found here, before DoLoadPlayer and BattleStart call AddActor,
        // GetActor and GetAllActorList on it.
        BattleMgr = GetComponentInParent<BaseBattleManager>();

        yield return null;

        this.gameObject.AddComponent<DungeonDefine>();
        yield return null;

        AdjustCameraDest();

        InitCameraSpeed();

        ////击退曲线
        KnockBackSpeedCurve = Resources.Load("Curves/KnockBackSpeedCurve_1", typeof( exTimebasedCurveInfo )) as exTimebasedCurveInfo;;
        //击飞曲线
        KnockFlySpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof( exTimebasedCurveInfo )) as exTimebasedCurveInfo;;
        //倒地曲线
        KnockDownSpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof( exTimebasedCurveInfo )) as exTimebasedCurveInfo;;
        //受击曲线
        HitEffectCurve = Resources.Load("Curves/HitEffectCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;


        //加载寻路数据
        PathFinderData navData = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(DungeonStage.stageData.sceneName);
        // If navigation data is missing, a warning is logged and loading goes on without path
        // data.
        if (navData != null)
        {
            Singleton<PF.PathFinder>.Instance.Load_ScriptableObject(navData);
            navData = null;
        }
        else
        {
            CatDebugger.LogWarning("寻路数据不存在！");
        }

        PreLoadEffect();

        //加载player
        yield return CoDelegator.Coroutine(DoLoadPlayer());
        MsgSender.SendMsg(SendType.DungeonLoadFinished);        
        yield return StartCoroutine(BattleStart());
    }

    //场景物件挂 OnActorHurtEvent 时用到的回调
    public override void OnActorHurt(ActorInfo _info, int _damage)
    {
    }

    //战斗开始，
    public IEnumerator BattleStart()
    {
        if (isUsingTpsCamera == true)
        {
            UseTpsCamera(false, 0, 0, 0, 0, 20, 0.3f, 0.4f);
        }

        // Delay before the heroes are shown; it defaults to 0.5 seconds and is skipped when the
        // value is not above zero.
        float showHeroWaitForSecond = RefGeneral.GetFloatValue("ShowHeroWaitForSecond", 0.5f);

        if (showHeroWaitForSecond > 0)
        {
            yield return new WaitForSeconds(showHeroWaitForSecond);
        }


        //显示主控英雄
        Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero();

        // Every actor was spawned with AI disabled; this makes each actor found for an AllHeroList
        // entry visible.
        foreach (var info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            var actorInfo = BattleMgr.GetActor(info.InstID);
            if (actorInfo != null)
            {
                actorInfo.Actor.gameObject.SetActive(true);
            }
        }

        //显示玩家技能
        Singleton<MobaSkillManager>.Instance.Init();

        Singleton<BattleWinMgr>.Instance.Init();

        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = hero.transform;
        }


        IAsyncBattleHeroData asyncbattleinterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        asyncbattleinterface.OpenAsyncBattleWin();

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, hero.ActorData);

        MsgSender.SendMsg(SendType.EnterStage);

        yield return new WaitForSeconds(0.5f);
        
        // Order matters: the camera roams for 3 seconds, then StartSkill starts. PVPLimitTime is
        // set to true in this same frame. StartSkill's first step is a WaitForSeconds, so it only
        // clears the flag after the configured delay.
        DoDungeonCameraRoam();
        yield return new WaitForSeconds(3);  //等待摄像机旋转3秒
        StartCoroutine ("StartSkill");
        Singleton<AutoFightMgr>.Instance.PVPLimitTime = true;
        //将视角转向攻击方
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
        OrbitFollowCameraCtrl.Instance.start = false;
        // Camera follow is removed again in OnActorDead when a side is wiped, and in JumpOver and
        // Timeout.
        GameTimer.Instance.UpdateCallBack.Add(CameraUpdateCallBack);
        BattleMgr.GetAllActorList(allactor);
        // AddActorToStage left every actor's AI disabled; fighting begins only here.
        for (int i = 0;i < allactor.Count;i ++)
        {
            allactor[i].Actor.EnableAIControl(true);
        }
        
    }
    //开始释放技能 限制时间后解锁技能使用
    private IEnumerator StartSkill()
    {
        // PVPLimitTime defaults to 0, which still holds skills locked until the wait ends.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("PVPLimitTime",0));
        Singleton<AutoFightMgr>.Instance.PVPLimitTime = false;
    }
    

    //加载playe
    public IEnumerator DoLoadPlayer()
    {
        //清空敌方队伍
        Singleton<PlayerMgr>.Instance.AsyncEnemyTeam.Clear();

        // The attacker roster comes from the AsyncBattle attacker team; each list index becomes
        // the duty slot that positions the hero.
        BattleTeamBiz heroTeamBiz=Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker));
        for(int i=0;i<heroTeamBiz.HeroList.Count;i++)
        {
            AddActorToStage(heroTeamBiz.HeroList[i],EFighterType.Attacker,i,DungeonStage.stageData.playerPosition);
        }
        AttackerTeamNum = heroTeamBiz.HeroList.Count;
        IAsyncBattleHeroData asyncbattleinterface = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        challengerTeaminfo = asyncbattleinterface.GetChallengerTeaminfo();
        for (int i=0;i<challengerTeaminfo.HeroList.Count;i++)
        {
            AddActorToStage(challengerTeaminfo.HeroList[i], EFighterType.Defencer, i, enemypos);
        }
        DefencerTeamNum = challengerTeaminfo.HeroList.Count;
        
        // A UniRx ReactiveProperty sends its current value, None, as soon as it is subscribed to,
        // and AttackerComple ignores None. The subscription is stored in the inherited subscribe
        // list so Dispose can end it.
        subscribe.Add(CompleteType.Subscribe(x =>
            {
                AttackerComple(x);
            }));
        yield return null;
    }

    /// <summary>
    /// 添加Actor到场景
    /// </summary>
    public void AddActorToStage(int _actorId, EFighterType _fightType, int _duty, Vector3 _pos)
    {
        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        int instId = GenerateActorInstId();
        ActorInfo actor = ActorInfo.CreateActor(instId, _actorId, true, true, 1.0f, ActorMatType.InGame);
        BattleMgr.AddActor(actor, (int)_fightType, _fightType);
        actor.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);

        // The AI component is added and initialised, but stays disabled until BattleStart turns it
        // on for all actors.
        UGUITool.AddMissingComponent<ControledActorAI>(actor.Actor).InitAICtrl();
        actor.Actor.EnableAIControl(false);
        actor.Actor.transform.position = Vector3.zero; //防止初始化actor序列化模式球体发光的问题
        // Attackers are added to PlayerInfo and AttackerTeam with zero rotation. Defenders go into
        // AsyncEnemyTeam, which assumes a Player actor, and are turned -180 degrees around Y so
        // they face the attackers.
        if (_fightType == EFighterType.Attacker)
        {
            playerInfo.AddTeamHero(new TeamMateInfo(actor));
            actor.Actor.transform.localEulerAngles =Vector3.zero;
            AsyPlayInfo asyinfo = new AsyPlayInfo();
            asyinfo.actorinfo = actor;
            asyinfo.InstId = actor.Actor.InstId;
            AttackerTeam.Add(asyinfo);
        }
        else
        {
            Singleton<PlayerMgr>.Instance.AsyncEnemyTeam.Add((Player)actor.Actor);
            actor.Actor.transform.localEulerAngles = new Vector3(0, -180, 0);
            AsyPlayInfo asyinfo = new AsyPlayInfo();
            asyinfo.actorinfo = actor;
            asyinfo.InstId = actor.Actor.InstId;
            DefencerTeam.Add(asyinfo);
        }
        //检查是首领，附属1，附属2
        if (_duty == 0)
        {
            if (_fightType == EFighterType.Attacker)
            {
                playerInfo.SetLeaderHero(instId);
            }
            // Slot 0 stands exactly at _pos, and for attackers it is set as the leader.
            actor.Actor.Position = _pos;
        }
        else if (_duty == 1)
        {
            if (_fightType == EFighterType.Attacker)
            {
                playerInfo.SecondHero = new TeamMateInfo(actor);
            }
            // The transform is still at the origin here, so TransformPoint applies only rotation
            // and scale. With unit scale, an attacker in slot 1 lands at _pos + (2,0,-2), while a
            // turned defender lands at _pos + (-2,0,2). Slot 2 mirrors this on x, and any higher
            // index is left at the origin.
            actor.Actor.Position = _pos + actor.Actor.transform.TransformPoint(2, 0, -2);
        }
        else if (_duty == 2)
        {
            if (_fightType == EFighterType.Attacker)
            {
                playerInfo.ThirdHero = new TeamMateInfo(actor);
            }
            actor.Actor.Position = _pos + actor.Actor.transform.TransformPoint(-2, 0, -2);
        }
        actor.Actor.gameObject.SetActive(true);
        actor.Actor.AI.IsNonecaptain = true;
        actor.Actor.AddPresetActionCmd(ActionCmd.Show());
        // Each spawned actor reports its death to OnActorDead, which drives the end of the battle.
        actor.ActionCallBack_OnDead.Add(() => { OnActorDead(actor); });
    }
    /// <summary>
    /// 扣除角色
    /// </summary>
    protected override bool OnActorDead(ActorInfo _info)
    {
        // Only Player-type actors change the team counts, so other actor types never end the
        // fight.
        if (_info.ActorType==EActorType.Player)
        {
            int teamNumLeft;
            if (_info.FighterType==EFighterType.Attacker)
            {
                // Decrements the field and keeps the new value, so with 3 attackers the third
                // death gives teamNumLeft 0.
                teamNumLeft = AttackerTeamNum -= 1;
            }
            else
            {
                teamNumLeft = DefencerTeamNum-=1;
            }
            // When the last member of a side dies, every actor is frozen and settlement begins.
            // Only a defender wipe adds the slow-motion kill camera. The method returns false in
            // every case.
            if (teamNumLeft==0)
            {
                NormalFinish();
                StartCoroutine(SettleAccounts(_info));
                //结束游戏战斗
                if (_info.FighterType == EFighterType.Defencer)
                {
                    OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                }
                GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);
            }
        }

        return false;
    }
  
    /// <summary>
    /// 战斗完成进行结算
    /// </summary>
    /// <param name="_info"></param>
    private IEnumerator SettleAccounts(ActorInfo _info)
    {
        // After 2 seconds, an attacker wipe sets DefencerWin at once. A defender wipe first waits
        // the configured delays around the Victory message, then sets AttackerWin. Setting the
        // value makes the subscription report the result, and Dispose runs only after that.
        yield return new WaitForSeconds(2);
        if (_info.FighterType == EFighterType.Attacker)
        {
            CompleteType.Value =PVPCompleteType.DefencerWin;
        }
        else
        {
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory",0));
            MsgSender.SendMsg(SendType.Victory);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI",0));
            CompleteType.Value =PVPCompleteType.AttackerWin;
        }
        Dispose();
    }
    protected override void UnInitBattleSetting()
    {
        base.UnInitBattleSetting();
    }
    //ESC跳过战斗,弹出战斗结束界面
    void JumpOver(params object[] _objs)
    {
        // Order matters: camera follow stops, actors are hidden, AttackerWin is set and reported
        // through the subscription, and only then are subscriptions disposed.
        GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);
        SkillShow();
        WinOrFailure();
        Dispose();
    }
    //战斗超时
    public void Timeout()
    {
        // No CompleteType is set here, so the subscription sends no result before Dispose removes
        // it.
        SkillShow();
        Dispose();
        GameTimer.Instance.UpdateCallBack.Del(CameraUpdateCallBack);
    }
    //技能相关全部停止，隐藏双方物体
    void SkillShow()
    {
        // Unlike NormalFinish, this also deactivates every actor's GameObject and stops its
        // coroutines, so both teams disappear.
        BattleMgr.GetAllActorList(allactor);
        for(int i=0;i<allactor.Count;i++)
        {
            allactor[i].DotMgr.Clear();
            allactor[i].Actor.EnableAIControl(false);
            allactor[i].Actor.HideLifeBar();
            allactor[i].Actor.StopAllCo();
            allactor[i].Actor.PVPDispose();
            allactor[i].Actor.gameObject.SetActive(false);
        }
    }
    //战斗正常结束
    void NormalFinish()
    {
        BattleMgr.GetAllActorList(allactor);
        for (int i = 0; i < allactor.Count; i++)
        {
            allactor[i].DotMgr.Clear();
            allactor[i].Actor.EnableAIControl(false);
            allactor[i].Actor.ClearPresetActionCmdList();
            allactor[i].Actor.Stand();            
            allactor[i].Actor.HideLifeBar();
            // Actors stay visible and standing; summoned actors skip PVPDispose.
            if (!allactor[i].Actor.IsSummonActor)
            {
                allactor[i].Actor.PVPDispose();
            }
        }
    }
    //跳过战斗，退出pvp页面
    public void WinOrFailure()
    {
        // Any skip counts as an attacker win.
        CompleteType.Value = PVPCompleteType.AttackerWin;
    }
   //攻方
    void AttackerComple(PVPCompleteType _pvptype)
    {
        // None is the initial value sent on subscribe, so it is ignored.
        if (_pvptype == PVPCompleteType.None)
        {
            return;
        }
        IAsyncBattleResultData asyncend = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
        // The export list is built from the IAyncArenaTeam attacker list, with one
        // PlayerBattleData per entry in the same order, not from the AttackerTeam field.
        List<AsyPlayInfo> actorinfo = Singleton<PersistentMgr>.Instance.GetInterface<IAyncArenaTeam>().GetPvpActorInfo(EFighterType.Attacker);
        List < PlayerBattleData >  PlayerDatas=new List<PlayerBattleData>();
        for (int i=0;i<actorinfo.Count;i++)
        {
            PlayerBattleData player = asyncend.GetExport(actorinfo[i].InstId);
            PlayerDatas.Add(player);
        }
        asyncend.Send_GetResult(_pvptype, PlayerDatas);
        //返回Pvp主界面
        MsgSender.SendMsg(SendType.PVPOVER);
    }
    /// <summary> 
    /// 释放内存
    /// </summary>
    private void Dispose()
    {
        // All subscriptions are disposed in reverse order and then cleared; after this, changes to
        // CompleteType no longer reach AttackerComple.
        for (var i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    //当防守方死亡，切换相机
    protected override IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
    {
        // The battle window closes, and the camera locks on the defender who died last while slow
        // motion and radial blur play.
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncBattleWin",true);
        if (_actorInfo.Actor.gameObject.transform != null)                                                //摄像机焦点
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;        
            OrbitFollowCameraCtrl.Instance.start = true;
        }
        //慢动作
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount", 0));
        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0), RefGeneral.GetFloatValue("LastHitCamEffectAmount", 0));

        //镜头推进
        float time = 0;
        float dis = OrbitFollowCameraCtrl.Instance.destDistance;
        // The zoomed distance is pulled in by LastHitBossZoom but clamped between
        // LastHitBossZoomLimit and the current distance. For example, with dis 10, zoom 3 and
        // limit 5 the result is 7; with zoom 8 it is clamped to 5.
        float limitDis = Mathf.Clamp(dis - RefGeneral.GetFloatValue("LastHitBossZoom", 0), RefGeneral.GetFloatValue("LastHitBossZoomLimit", 0), dis);
        while (time <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0))
        {
            time += Time.deltaTime;

            // Within LastHitBossZoomTime the distance is lerped toward limitDis; with a zoom time
            // of 0.5, at time 0.25 it sits halfway between dis and limitDis.
            if (time <= RefGeneral.GetFloatValue("LastHitBossZoomTime", 0))
            {
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(dis, limitDis, time / RefGeneral.GetFloatValue("LastHitBossZoomTime", 0));
            }

            yield return null;
        }
        // allactor still holds the list that NormalFinish filled, and the camera moves to the
        // first attacker in it that is still alive.
        for(int i=0;i<allactor.Count;i++)
        {
            if(allactor[i].FighterType==EFighterType.Attacker)
            {
                if(!allactor[i].IsDead())
                {
                    OrbitFollowCameraCtrl.Instance.traceTarget = allactor[i].Actor.gameObject.transform;
                    break;
                }
            }
        }


    }
    /// <summary>
    /// 战斗相机跟随方法回调/
    /// </summary>
    /// <param name="_deltaTimie"></param>
    private void CameraUpdateCallBack(float _deltaTimie)
    {
        // Once a result is set, the camera is left to the end-of-battle sequence.
        if (CompleteType.Value!=PVPCompleteType.None)
        {
            return;
        }
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            // The camera and the sound listener move to the mean ground position of the living
            // actors, keeping the camera's height. For example, actors at (0,0,0) and (4,0,2) give
            // (2, camera y, 1).
            Vector3 centerPos = Vector3.zero;
            int count = 0;
            BattleMgr.GetAllActorList(allactor);
            for(int i=0;i<allactor.Count;i++)
            {
                if (!allactor[i].IsDead())
                {
                    centerPos += allactor[i].Actor.gameObject.transform.position;
                    count++;
                }
            }
            centerPos /= count;

            Vector3 tempPos = new Vector3(centerPos.x, OrbitFollowCameraCtrl.Instance.gameObject.transform.position.y, centerPos.z);
            OrbitFollowCameraCtrl.Instance.gameObject.transform.position = tempPos;
            //音效定位
            SingletonMonoBehaviour<SoundManager>.Instance.gameObject.transform.position = tempPos;
        }
    }

}
