/*
 * Runs a trial dungeon. After the dungeon and base logic load, it spawns the player's trial team
 * and sets up the camera, battle UI, star ratings, an optional countdown and the target hint, then
 * tracks kills until the stage ends. The trial type read from RefTrial in OnInit drives the hints,
 * whether kills drop gold, and how the stage ends. Kill-count trials (physOnly, magicOnly) win
 * when the countdown expires. The other four types win through the LastHit sequence once all
 * dungeon progress passes, and lose on timeout. DungeonStageWin freezes input and actors, counts
 * finished stars and reports the result through ITrialModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Transform = UnityEngine.Transform;
using Mathf = UnityEngine.Mathf;

public class TrialDungeonStage : DungeonStage
{
    ITrialModel trialModel = null;
    /// <summary>
    /// Resolved once in OnInit from the current trial id; its type field selects every per-type
    /// branch below, so OnInit must run before loading and battle code.
    /// </summary>
    RefTrial refTrial = null;

    /// <summary>
    /// Per-type kill counters that start at zero for each stage instance. Kill-count trials show
    /// their sum as the target hint and send them in the win report.
    /// </summary>
    int killNum_mob;
    int killNum_elite;
    int killNum_boss;

    /// <summary>
    /// Number of the three star ratings that are finished. It is recomputed in DungeonStageWin and
    /// sent as the first win value for the non-kill trial types.
    /// </summary>
    int starNum;

    public TrialDungeonStage()
        : base()
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
        // The trial model must already hold the current trial id, since refTrial is looked up from
        // it here.
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        refTrial = RefTrial.GetRefdata(trialModel.GetCurTrialId());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears PlayerMgr after the base teardown; DoLoadPlayer filled its PlayerInfo with this
        // stage's heroes.
        Singleton<PlayerMgr>.Instance.Clear();
    }

    /// <summary>
    /// The order matters: dungeon assets load first, then base logic, then heroes. This way the
    /// heroes exist before the camera roam, the load-finished message and BattleBegin look them up.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        yield return StartCoroutine(DoDungeonLoad(onProgress));

        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        // 加载主角
        DoLoadPlayer();
        // Reports 88 percent progress once the heroes are created.
        onProgress(88);

        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        Singleton<AutoFightMgr>.Instance.InitOpenFire();

        BattleBegin();
    }

    /// <summary>
    /// 战斗开始
    /// </summary>
    void BattleBegin()
    {
        // 启用战斗摄像机
        if (isUsingTpsCamera)
        {
            // Switches to the third-person camera only when the stage is set to use it.
            UseTpsCamera(false, 0, 0, 0, 0, 20, 0.3f, 0.4f);
        }

        // 进入战斗
        Actor playerActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        // Input is routed to the leader that DoLoadPlayer set for the team.
        InputCtr.MainPlayer = playerActor;

        // 副本中禁用防御者
        if (DungeonStage.stageData.dungeonType != EDungeonType.UGCMode)
        {
            // 激活其他队员
            foreach (TeamMateInfo teamInfo in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
            {
                // DoLoadPlayer spawns team heroes inactive; here they are activated, except in UGC
                // mode, where they stay hidden.
                ActorInfo actorInfo = BattleMgr.GetActor(teamInfo.InstID);
                if (actorInfo != null)
                {
                    actorInfo.Actor.gameObject.SetActive(true);
                }
            }
        }

        // 开启大招
        Singleton<MobaSkillManager>.Instance.Init();

        // 战斗胜利管理器
        Singleton<BattleWinMgr>.Instance.Init();

        // Boss出场提示
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        //机械关卡特效
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            // Centres the mech light effect on the main hero only when that manager exists in the
            // scene.
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = playerActor.transform;
        }

        // 打开战斗UI
        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");

        // 主角上场
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, playerActor.ActorData);

        //初始化星级评价
        InitAllStarRatingController();

        //打开挑战时间
        if (stageData.OverTime > 0)
        {
            // With OverTime 0 or less no countdown starts, so Co_Countdown's timeout win or loss
            // never fires.
            StartCountdown();
        }

        MsgSender.SendMsg(SendType.EnterStage);

        // Sends the opening target hint for the trial type. Kill-count types start the count at 0
        // and play an effect at the first point of the last monster navigation path, logging an
        // error when there are no paths.
        switch ((ETrialType)refTrial.type)
        {
            case ETrialType.physOnly://全物理试炼
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_AoeKills"), 0));
                if (MonsterNavigationPath.Count > 0)
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(MonsterNavigationPath[MonsterNavigationPath.Count - 1][0], "E_Getway_1", 1.5f);
                }
                else
                {
                    CatDebugger.LogError("MonsterNavigationPath 为 null");
                }
                break;
            case ETrialType.magicOnly:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_DpsKills"), 0));
                if (MonsterNavigationPath.Count > 0)
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(MonsterNavigationPath[MonsterNavigationPath.Count - 1][0], "E_Getway_1", 1.5f);
                }
                else
                {
                    CatDebugger.LogError("MonsterNavigationPath 为 null");
                }
                break;
            case ETrialType.bleeding:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_Steel"));
                break;
            case ETrialType.burning:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_physOnly"));
                break;
            case ETrialType.plague:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_Dot"));
                break;
            case ETrialType.poison:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, GameMessage.GetLang("TrialTips_magicOnly"));
                break;

            default:
                break;
        }

        JoyStick.Enable();



        #region 关卡附加功能加载
        // Extra level features start last, once the battle is fully set up.
        levelAdditiveProcessor.StartLoad(3);
        #endregion
    }

    /// <summary>
    /// Builds the trial attacker team from BattleTeamMgr. The first hero is the leader, and the
    /// next two stand behind it to the right and left. It stops quietly if there is no PlayerInfo,
    /// the team list is empty, or the leader's config row is missing.
    /// </summary>
    public void DoLoadPlayer()
    {
        Vector3 playerPosition = stageData.playerPosition;

        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (playerInfo == null)
        {
            return;
        }

        // The trial attacker team is chosen by dungeon type and side, so the hero order in that
        // team decides who leads.
        int teamId = DungeonTeamIds.Get(EDungeonType.Trial, EDungeonTeamType.Attacker);
        List<int> _heroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;

        // 没有配置英雄
        if (_heroList.Count == 0)
        { 
            return;
        }

		// 主玩家英雄
		int refactor_id = _heroList[0];
		RefActor refActor = RefActor.GetRefData(refactor_id);
		if (refActor == null)
		{
			return;
		}

		// 设置模型缓存
		int actorInstId = GenerateActorInstId();
		ActorInfo refactorInfo = ActorInfo.CreateActor(actorInstId, refactor_id, false, true);
        PreLoadActorAllSkillEffect(refactorInfo.Refdata.ModelId);
        if (refactorInfo == null)
        {
			return;
		}

		// 加入战场
		BattleMgr.AddActor(refactorInfo, 1, EFighterType.Attacker);

        // 创建玩家的战斗信息
        BattleMgr.CreatPlayerBattleData(refactorInfo.InstId, refactorInfo.Refdata.Id);

		refactorInfo.InitBattleProperties();

		refactorInfo.Actor.Position = new Vector3(playerPosition.x, playerPosition.y, playerPosition.z);
		refactorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

		// Follower spots are taken from the leader's transform after it is positioned and rotated:
		// 2 units behind and 2 units to the right or left in the leader's local space.
		Vector3 behindPos2 = refactorInfo.Actor.transform.TransformPoint(2, 0, -2);
		Vector3 behindPos3 = refactorInfo.Actor.transform.TransformPoint(-2, 0, -2);
		// The leader starts hidden with AI control off, while each follower gets AI control on.
		refactorInfo.Actor.gameObject.SetActive(false);
		refactorInfo.Actor.EnableAIControl(false);

		UGUITool.AddMissingComponent<ControledActorAI>(refactorInfo.Actor).InitAICtrl();
        playerInfo.AddTeamHero(new TeamMateInfo(refactorInfo));
		playerInfo.SetLeaderHero(actorInstId);
		// The leader's voice bus is set to 1.3, while each follower's bus is set to 1.
		var hero1Bus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", refactorInfo.Refdata.Id));
		if (hero1Bus != null)
		{
			hero1Bus.setFaderLevel(1.30f);      // 角色语音比其他服的大，拍游戏的数值
		}

		// 配置队友
		for (int i = 1; i < _heroList.Count; ++i)
		{
			refactorInfo = ActorInfo.CreateActor(GenerateActorInstId(), _heroList[i]);
			PreLoadActorAllSkillEffect(refactorInfo.Refdata.ModelId);
			BattleMgr.AddActor(refactorInfo, 1, EFighterType.Attacker);

            // 创建玩家的战斗信息
            BattleMgr.CreatPlayerBattleData(refactorInfo.InstId, refactorInfo.Refdata.Id);
			refactorInfo.InitBattleProperties();
			refactorInfo.Actor.Direction = new Vector3(0, 0, 0);
			refactorInfo.Actor.gameObject.SetActive(false);
			refactorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

			refactorInfo.Actor.EnableAIControl(true);
			UGUITool.AddMissingComponent<ControledActorAI>(refactorInfo.Actor).InitAICtrl();
			playerInfo.AddTeamHero(new TeamMateInfo(refactorInfo));

			if (i == 1)
			{
				// SecondHero and ThirdHero get their own TeamMateInfo wrappers, in addition to the
				// ones added to the team list.
				playerInfo.SecondHero = new TeamMateInfo(refactorInfo);
				refactorInfo.Actor.transform.position = behindPos2;
			}

			if (i == 2)
			{
				playerInfo.ThirdHero = new TeamMateInfo(refactorInfo);
				refactorInfo.Actor.transform.position = behindPos3;
			}

			var heroBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", refactorInfo.Refdata.Id));
			if (heroBus != null)
			{
				heroBus.setFaderLevel(1f);     // 除主角(此值为1.3)，角色语音比其他服的大，拍游戏的数值
			}
		}
    }

    /// <summary>
    /// Sets up the three star conditions from refTrial with indexes 1 to 3; DungeonStageWin reads
    /// their finished flags back.
    /// </summary>
    void InitAllStarRatingController()
    {
        if (refTrial == null)
        {
            return;
        }
        InitStarRatingController(refTrial.Star_1_Type, refTrial.Star_1_Condition, 1);
        InitStarRatingController(refTrial.Star_2_Type, refTrial.Star_2_Condition, 2);
        InitStarRatingController(refTrial.Star_3_Type, refTrial.Star_3_Condition, 3);
    }

    /// <summary>
    /// Handles each actor death and returns true on every path. Once the stage is completed, deaths
    /// are ignored. Otherwise it forwards the death to the owning trigger's progress manager. For
    /// mobs and elites it sends MobDeath and may spawn a scene buff. It then adds team energy,
    /// counts the kill and runs the per-type follow-up.
    /// </summary>
    protected override bool OnActorDead(ActorInfo _info)
    {
        if (IsCompleted.Value)
        {
            return true;
        }
        // UserData is cast to the unit's UnitData; its MapTriggerId selects the progress manager.
        UnitData _data = (UnitData)_info.UserData;

        if (ProgressMgrDic.ContainsKey(_data.MapTriggerId))
        {
            ProgressMgrDic[_data.MapTriggerId].OnActorDead(_info);
        }

        // Deaths within 10 units of (10000, 0, 10000) stop after progress is updated, so they skip
        // drops, energy and kill counting.
        if (Vector3.Distance(new Vector3(10000, 0, 10000), _info.Position) < 10f)
        {
            return true;
        }

        if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite)
        {
            MsgSender.SendMsg(SendType.MobDeath, _info.Refdata.Id);
            if (_data.DropIDs.Count > 0)
            {
                // Random.Range with ints excludes the maximum, so every DropIDs index is equally
                // likely; for 3 drops it gives 0, 1 or 2.
                int dropIndex = UnityEngine.Random.Range(0, _data.DropIDs.Count);
                RefSceneBuff.CreateSceneBuff(_data.DropIDs[dropIndex], _info.Position);
            }
        }

        // 增加星星进度
        // = 最大进度 * (击杀数 / 总击杀数)
        if (_data.FighterType == EFighterType.Defencer &&
            Singleton<DungeonMgr>.Instance.TeamSkillAllowable &&
            Singleton<PlayerMgr>.Instance.GetSecondHero() != null &&
            DungeonStage.stageData.unitDataIds.Count != 0)
        {
            // Team energy is added only for defender deaths, when team skills are allowed, a
            // second hero exists and the stage lists units. The last check keeps the divisor
            // non-zero.
            NewTeamSkillMgr.Instance.TeamEnergy += (int)(NewTeamSkillMgr.Instance.TeamEnergyUpperLimit * (NewTeamSkillMgr.comboKoN / DungeonStage.stageData.unitDataIds.Count));
        }

        //如果是怪物死亡
        if (_info.ActorType == EActorType.Mob)
        {
            killNum_mob++;
        }
        else if (_info.ActorType == EActorType.Elite)
        {
            killNum_elite++;
        }
        else if (_info.ActorType == EActorType.Boss)
        {
            killNum_boss++;
        }


        // physOnly deaths also drop gold, and both kill-count types refresh the hint with the
        // total kills. The other four types start LastHit once every dungeon progress has passed.
        switch ((ETrialType)refTrial.type)
        {
            case ETrialType.physOnly:
                DoMonsterDrop(_info);
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_AoeKills"), (killNum_mob + killNum_elite + killNum_boss)));
                break;
            case ETrialType.magicOnly:
                MsgSender.SendMsg(SendType.TrailsTargetInfo, string.Format(GameMessage.GetLang("TrialTips_DpsKills"), (killNum_mob + killNum_elite + killNum_boss)));
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(LastHit(_info));
                }
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// 最后一击
    /// </summary>
    /// <param name="_actorInfo"></param>
    /// <returns></returns>
    IEnumerator LastHit(ActorInfo _actorInfo)
    {
        if (IsCompleted.Value)//防止放大绝的时候，大招如果在boss死亡的时候播放将导致游戏进入结算画面，大招回调也会导致问题。
        {
            yield break;
        }
        while (NewTeamSkillMgr.Instance.TeamSkillCasting) yield return null;
        // Runs only after any team skill cast has finished. It then hides the UI camera, stops
        // input, makes the main hero stand and closes the battle window.
        CameraManager.ShutUICamera();
        JoyStick.Disable();
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);

        //开启最后一击

        //修改摄像机target                      
        Transform lastTransform = null;
        // The camera's current target is saved so it can be restored after the slow motion, and
        // the camera then follows the dying actor.
        if (_actorInfo.Actor.gameObject.transform != null)
        {
            lastTransform = OrbitFollowCameraCtrl.Instance.traceTarget;
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
        }

        // Time slow and radial blur share one configured duration, which also bounds the loop
        // below.
        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount"));

        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("LastHitCamEffectAmount"));

        isLastHitEnd = true;
        float time = 0;
        float dis = OrbitFollowCameraCtrl.Instance.destDistance;
        // The zoom pulls the camera in by LastHitBossZoom, but not closer than
        // LastHitBossZoomLimit or farther than now. For example, distance 10, zoom 4 and limit 7
        // give 7.
        float limitDis = Mathf.Clamp(dis - RefGeneral.GetFloatValue("LastHitBossZoom"), RefGeneral.GetFloatValue("LastHitBossZoomLimit"), dis);

        FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit");
        // Each frame adds deltaTime until the slow duration passes. During the first
        // LastHitBossZoomTime seconds, the distance lerps from the start value toward limitDis and
        // then stays where it reached.
        while (time <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"))
        {
            time += UnityEngine.Time.deltaTime;
            // Once the actor is in free fall, the camera target is cleared, so the camera stops
            // following it.
            if (_actorInfo.Actor.IsFreeFallFromGround)
            {                   //如果是boss死亡一直站着，则不会改变摄像机的lookat
                OrbitFollowCameraCtrl.Instance.traceTarget = null;
            }

            if (time <= RefGeneral.GetFloatValue("LastHitBossZoomTime"))
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(dis, limitDis, time / RefGeneral.GetFloatValue("LastHitBossZoomTime"));

            yield return null;
        }

        //时间到了恢复摄像机target
        if (lastTransform != null)
        {
            // Restores the saved target with a configured move time; after that, the UI camera
            // returns and the stage is won.
            OrbitFollowCameraCtrl.Instance.traceTarget = lastTransform;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("LastHitToActorTime"));
        }
        CameraManager.OpenUICamera();
        DungeonStageWin();
    }

    /// <summary>
    /// 开始计时
    /// </summary>
    public void StartCountdown()
    {
        // Started by name so that StopCountdown can stop it by the same name.
        StartCoroutine("Co_Countdown");
    }
    /// <summary>
    /// 停止计时
    /// </summary>
    public void StopCountdown()
    {
        StopCoroutine("Co_Countdown");
    }

    /// <summary>
    /// 剩余时间
    /// </summary>
    /// <returns></returns>
    IEnumerator Co_Countdown()
    {
        // Waits OverTime seconds of scaled game time, then waits for any team skill cast to end.
        yield return new UnityEngine.WaitForSeconds(stageData.OverTime);
        while (NewTeamSkillMgr.Instance.TeamSkillCasting) yield return null;

        // A timeout wins kill-count trials and reports a loss for the other four types.
        switch ((ETrialType)refTrial.type)
        {
            case ETrialType.physOnly://全物理试炼
            case ETrialType.magicOnly:
                DungeonStageWin();
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                trialModel.SendTrialFightLoseInfo(SendTrialFightLoseInfoCallBack, BattleMgr.GetAllPlayerBattleData());
                break;
            default:
                break;
        }
    }

    private void SendTrialFightLoseInfoCallBack(bool _isOk)
    {
        // The failure window replaces the battle window only when the loss report succeeds;
        // otherwise nothing changes.
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
            Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
        }
    }

    private void DungeonStageWin()
    {
        // The stage is marked completed first, so later deaths and LastHit return early. Stars are
        // then counted; for example, stars 1 and 3 finished give starNum 2.
        IsCompleted.Value = true;

        starNum = 0;

        if (starRatingIsFinish1)
            starNum++;
        if (starRatingIsFinish2)
            starNum++;
        if (starRatingIsFinish3)
            starNum++;

        JoyStick.Disable();
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
        LifeBarMgr.ToggleDisplay(false);

        // Kill-count trials report the three kill counters. The other types report starNum in the
        // first slot, with zeros and a true flag.
        switch ((ETrialType)refTrial.type)
        {
            case ETrialType.physOnly://全物理试炼
            case ETrialType.magicOnly:
                trialModel.SendTrialFightWinInfo(killNum_mob, killNum_elite, killNum_boss, null, false, BattleMgr.GetAllPlayerBattleData());
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                trialModel.SendTrialFightWinInfo(starNum, 0, 0, null, true, BattleMgr.GetAllPlayerBattleData());
                break;
            default:
                break;
        }

        // Every actor, enemies included, has AI control turned off and is made to stand.
        if (null != BattleMgr)
        {
            List<ActorInfo> eAllActorList = new List<ActorInfo>();
            BattleMgr.GetAllActorList(eAllActorList);

            //锁定所有角色（敌人和自己）
            for (int nActorIndex = eAllActorList.Count - 1; nActorIndex >= 0; nActorIndex--)
            {
                ActorInfo actorInfo = eAllActorList[nActorIndex];
                actorInfo.Actor.EnableAIControl(false);
                actorInfo.Actor.PushAct(ActionCmd.Stand());
            }
        }


        // Auto fire is closed and Victory is broadcast after the result has been sent.
        Singleton<AutoFightMgr>.Instance.Closedfire();
        MsgSender.SendMsg(SendType.Victory);
    }

    /// <summary>
    /// 怪物掉落
    /// </summary>
    /// <param name="_actorInfo"></param>
    private void DoMonsterDrop(ActorInfo _actorInfo)
    {
        // Splits the trial's kill reward for the dead actor's type into a random number of gold
        // pickups. killRewardList index 0 is for mobs, 1 for elites and 2 for bosses, and the
        // pickup count range comes from RefGeneral.
        int dropItemNum = 0;
        int dropNum = 0;
        switch (_actorInfo.ActorType)
        {
            case EActorType.Mob:
                dropItemNum = UnityEngine.Random.Range(RefGeneral.GetIntValue("MobDropGoldMin"), RefGeneral.GetIntValue("MobDropGoldMax"));
                dropNum = refTrial.killRewardList[0];
                break;
            case EActorType.Elite:
                dropItemNum = UnityEngine.Random.Range(RefGeneral.GetIntValue("EliteDropGoldMin"), RefGeneral.GetIntValue("EliteDropGoldMax"));
                dropNum = refTrial.killRewardList[1];
                break;
            case EActorType.Boss:
                dropItemNum = UnityEngine.Random.Range(RefGeneral.GetIntValue("BossDropGoldMin"), RefGeneral.GetIntValue("BossDropGoldMax"));
                dropNum = refTrial.killRewardList[2];
                break;
        }

        // Each pickup rolls near the average share, within plus or minus 10 percent. For example,
        // a reward of 100 over 4 pickups gives an average of 25 and pickups of 22 to 27 after
        // truncation.
        int avepickupNum = (int)(dropNum / (float)dropItemNum);
        int pickupNum = 0;
        for (int i = 0; i < dropItemNum; i++)
        {
            //掉一个
            pickupNum = (int)UnityEngine.Random.Range(avepickupNum * 0.9f, avepickupNum * 1.1f);
            // When the remaining reward is smaller than the rolled amount, all of it drops as one
            // pickup and the loop stops at zero.
            if (dropNum >= pickupNum)
            {
                ItemDropManager.DropItem(new Vector3(_actorInfo.Position.x, _actorInfo.Position.y + _actorInfo.Actor.GetHeight() / 2f, _actorInfo.Position.z), (int)EDropItemType.BigGold, pickupNum);
                dropNum -= pickupNum;
            }
            else
            {
                ItemDropManager.DropItem(new Vector3(_actorInfo.Position.x, _actorInfo.Position.y + _actorInfo.Actor.GetHeight() / 2f, _actorInfo.Position.z), (int)EDropItemType.BigGold, dropNum);
                dropNum = 0;
            }

            if (dropNum == 0)
            {
                break;
            }
        }
    }
}
