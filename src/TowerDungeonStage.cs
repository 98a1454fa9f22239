/*
 * Runs a tower dungeon fight. On init it reads the current tower id from the persistent tower
 * model and loads that tower's ref data. The load coroutine then loads the dungeon, spawns the
 * attacker team hidden, roams the camera and starts the battle. Actor deaths feed progress
 * managers, team energy and scene-buff drops, and decide completion in kill-boss, defence and
 * kill-specified-monster modes. Wins and losses go back to the tower model, and isSendTowerPass
 * keeps the win report to a single call whether it comes from the last-hit coroutine or from
 * OnDungeonPass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TowerDungeonStage : DungeonStage
{
    /// <summary>
    /// Set in OnInit and used for both the win and loss reports, so OnInit must run before any
    /// result is reported.
    /// </summary>
    ITowerModel towerModel;
    RefTower refTower;
    /// <summary>
    /// Whichever of ChangeCompletedToTrueAndDoTimeSlow and OnDungeonPass runs first sets this, and
    /// the other then skips TowerFightWin.
    /// </summary>
    bool isSendTowerPass = false;
    /// <summary>
    /// Buffer reused by OnDungeonFail and filled there by BattleMgr.GetAllActorList.
    /// </summary>
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();
    protected override void OnInit()
    {
        base.OnInit();
        towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
        // refTower can come back null; InitAllStarRatingController checks for that and then skips
        // all star setup.
        refTower = RefTower.GetRefdata(towerModel.GetCurrentFightTowerId());
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears player manager state when the stage goes away, so heroes registered in
        // DoLoadPlayer do not carry into the next stage.
        Singleton<PlayerMgr>.Instance.Clear();
    }
    /// <summary>
    /// The order matters: dungeon and base loading come first, then heroes are spawned hidden, then
    /// the camera roam runs. BattleBegin comes last because it reads the main hero and shows the
    /// spawned heroes.
    /// </summary>
    protected override IEnumerator DoLogicLoad(Stage.OnProgress onProgress)
    {
        yield return StartCoroutine(DoDungeonLoad(onProgress));

        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        DoLoadPlayer();

        onProgress(88);
        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);
		
		//初始化开火AutoFight
		Singleton<AutoFightMgr>.Instance.InitOpenFire();
		
        BattleBegin();
    }
    /// <summary>
    /// Unit ids searched by GetAttackPosition. Entry i pairs with _temp_ref_data_pos[i], so both
    /// arrays must keep the same length and order.
    /// </summary>
    private readonly int[] _temp_ref_data_idx = new int[]
    {
        67340038,
        67350009,
        67350010,
        67350011,
        67350039,
        67350041,
        67350044,
        67400006,
        67400039,
        67400007,
        67400011,
        67400009,
        67400013,
        67400010,
        67400044,
        67400040,
        67400041,
        67400042,
        67400043
    }; 
    /// <summary>
    /// Positions parallel to _temp_ref_data_idx; several neighbouring ids share the same point.
    /// </summary>
    private readonly Vector3[] _temp_ref_data_pos = new Vector3[]
    {
        new Vector3(8.31f, 1.44f, 0.00f), 
        new Vector3(8.31f, 1.44f, 0.00f), 
        new Vector3(4.71f, 1.44f, -6.40f), 
        new Vector3(4.31f, 1.44f, 6.00f), 
        new Vector3(-2.60f, 1.44f, 7.40f), 
        new Vector3(-7.50f, 1.44f, 0.30f), 
        new Vector3(-1.90f, 1.44f, -7.50f), 
        new Vector3(0.0f, 1.44f, 17.4f), 
        new Vector3(0.0f, 1.44f, 17.4f), 
        new Vector3(16.1f, 1.40f, 7.7f), 
        new Vector3(16.1f, 1.40f, 7.7f), 
        new Vector3(15.3f, 1.40f, -8.4f), 
        new Vector3(15.3f, 1.40f, -8.4f), 
        new Vector3(0.0f, 1.44f, -17f), 
        new Vector3(0.0f, 1.44f, -17f), 
        new Vector3(-15.8f, 1.44f, 9.2f), 
        new Vector3(-15.8f, 1.44f, 9.2f), 
        new Vector3(-15.8f, 1.44f, -9.0f), 
        new Vector3(-15.8f, 1.44f, -9.0f), 
    };

    /// <summary>
    /// Linear search where the first matching id wins. For example, 67350010 sits at index 2 and
    /// yields (4.71, 1.44, -6.40). An id not in the table returns false with Vector3.zero.
    /// </summary>
    public bool GetAttackPosition(int _unitId, out Vector3 _pos)
    {
        int nIndex = -1;
        for (int i = 0; i < _temp_ref_data_idx.Length; ++i)
        {
            if (_temp_ref_data_idx[i] == _unitId)
            {
                nIndex = i;
                break;
            }
        }
        if (nIndex == -1)
        {
            _pos = Vector3.zero;
            return false;
        }
        _pos = _temp_ref_data_pos[nIndex];
        return true;
    }

    void BattleBegin()
    {
        Actor mainActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        
        InputCtr.MainPlayer = mainActor;

        // DoLoadPlayer spawned every hero inactive; outside UGC mode each team hero that has a
        // battle actor is made visible here.
        if (DungeonStage.stageData.dungeonType != EDungeonType.UGCMode)
        {
            foreach(var hero in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
            {
                var actorinfo = BattleMgr.GetActor(hero.InstID);
                if (actorinfo != null)
                    actorinfo.Actor.gameObject.SetActive(true);
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (MechLightManager.IsValid())
        {
            MechLightManager.Instance.centerPoint = mainActor.transform;
        }

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);

        // The hero-on-stage message goes out before the star and mode controllers are set up and
        // before EnterStage is sent.
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, mainActor.ActorData);
        InitAllStarRatingController();
        InitModeController();
        MsgSender.SendMsg(SendType.EnterStage);
        JoyStick.Enable();
        levelAdditiveProcessor.StartLoad(3f);
    }

    public void DoLoadPlayer()
    {
        // Spawn point and rotation come from stage data. The first hero in the tower attacker team
        // becomes the leader and the rest become AI teammates.
        Vector3 dstPos = DungeonStage.stageData.playerPosition;

        PlayerInfo info = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (info == null)
        {
            return;
        }
        int nBattleTeamId = DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker);
        List<int> unitList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(nBattleTeamId).HeroList;
        // With an empty team or an unknown first hero, the method returns before creating any
        // actor or any mode target.
        if (0 == unitList.Count)
        {
            return;
        }
        int creatTableId = unitList[0];
        RefActor refActor = RefActor.GetRefData(creatTableId);
        if (refActor == null)
        {
            return;
        }
        // The leader is created with the last CreateActor flag true, and teammates with it false.
        int instId = GenerateActorInstId();
        ActorInfo actorInfo = ActorInfo.CreateActor(instId, creatTableId, false, true);

        PreLoadActorAllSkillEffect(actorInfo.Refdata.ModelId);
        if (actorInfo == null)
        {
            return;
        }
        BattleMgr.AddActor(actorInfo, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(actorInfo.InstId, actorInfo.Refdata.Id);
        actorInfo.InitBattleProperties(-1,-1,-1,-1,false);
        actorInfo.Actor.Position = new Vector3(dstPos.x, dstPos.y, dstPos.z);
        actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

        // These points are taken in the leader's local space after its rotation is applied:
        // (2,0,-2) lies behind and to the right, (-2,0,-2) behind and to the left. They are used
        // for the second and third heroes.
        Vector3 mPosition2 = actorInfo.Actor.transform.TransformPoint(2f, 0f, -2f);
        Vector3 mPosition3 = actorInfo.Actor.transform.TransformPoint(-2f, 0f, -2f);

        //出生点，隐藏处理
        actorInfo.Actor.gameObject.SetActive(false);

        // The leader's own AI is switched off, while teammates have it switched on; both get a
        // ControledActorAI initialised.
        actorInfo.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(actorInfo.Actor).InitAICtrl();
        info.AddTeamHero(new TeamMateInfo(actorInfo));
        info.SetLeaderHero(instId);

		// The leader's sound bus fader is set to 1.3 and each teammate's to 1.
		FMOD.Studio.Bus heroBus = FMODUnity.RuntimeManager.GetBus("bus:/sfx/actor_hero/" + actorInfo.Refdata.Id);
		if(heroBus != null)
		{
			heroBus.setFaderLevel(1.3f);
		}

        // Heroes past the third are added to the team but keep the position CreateActor gave them.
        // Only indices 1 and 2 are moved and recorded as SecondHero and ThirdHero.
        for (int i = 1; i < unitList.Count; i++)
        {
            actorInfo = ActorInfo.CreateActor(GenerateActorInstId(), unitList[i], false, false);
            PreLoadActorAllSkillEffect(actorInfo.Refdata.ModelId);

			BattleMgr.AddActor(actorInfo, 1, EFighterType.Attacker);
			BattleMgr.CreatPlayerBattleData(actorInfo.InstId, actorInfo.Refdata.Id);
			actorInfo.InitBattleProperties(-1, -1, -1, -1, false);
			actorInfo.Actor.Direction = new Vector3(0, 0, 0);
            actorInfo.Actor.gameObject.SetActive(false);
            actorInfo.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

            //出生点，隐藏处理
			
			actorInfo.Actor.EnableAIControl(true);
			UGUITool.AddMissingComponent<ControledActorAI>(actorInfo.Actor).InitAICtrl();
            info.AddTeamHero(new TeamMateInfo(actorInfo));

			if (i == 1)
            {
                info.SecondHero = new TeamMateInfo(actorInfo);
                actorInfo.Actor.transform.position = mPosition2;
            }
            if (i == 2)
            {
                info.ThirdHero = new TeamMateInfo(actorInfo);
                actorInfo.Actor.transform.position = mPosition3;
            }

			heroBus = FMODUnity.RuntimeManager.GetBus("bus:/sfx/actor_hero/" + actorInfo.Refdata.Id);
			if(heroBus != null)
			{
				heroBus.setFaderLevel(1f);
			}
		}

        // Mode targets are spawned as defencers, and only when the stage data gives a nonzero
        // target id.
        if (DungeonStage.stageData.completeType == CompleteType.ProtectMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            //处理保护NPC类关卡的初始化：
            protect_npc = RefreshMonster(DungeonStage.stageData.ProtectTargetUnitID, EFighterType.Defencer, true, true);
        }

        if (DungeonStage.stageData.completeType == CompleteType.InterceptMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            Intercept_target = RefreshMonster(DungeonStage.stageData.ProtectTargetUnitID, EFighterType.Defencer, true);
        }

        if(DungeonStage.stageData.completeType == CompleteType.DefenceMode && DungeonStage.stageData.TargetIDs.Count > 0)
        {
            for(int i =0;i<DungeonStage.stageData.TargetIDs.Count;++i)
            {
                // Each target id is spawned in list order and appended to DefendMode_targetList.
                DefendMode_targetList.Add(RefreshMonster(DungeonStage.stageData.TargetIDs[i], EFighterType.Defencer, true));
            }
           
        }
	}

	/// <summary>
	/// Star slots are numbered 1 to 3, each taking its type and condition from the tower ref data.
	/// </summary>
	void InitAllStarRatingController()
	{
        if (refTower == null)
            return;

        InitStarRatingController(refTower.Star_1_Type, refTower.Star_1_Condition, 1);
        InitStarRatingController(refTower.Star_2_Type, refTower.Star_2_Condition, 2);
        InitStarRatingController(refTower.Star_3_Type, refTower.Star_3_Condition, 3);
	}

	/// <summary>
	/// The cast expects every actor's UserData to be a UnitData.
	/// </summary>
	protected override bool OnActorDead(ActorInfo _info)
    {
        //_info.UserData is UnitData
        UnitData unitData = (UnitData)_info.UserData;

        // Routes the death to the progress manager of the map trigger that spawned the unit, if
        // one is registered.
        if (ProgressMgrDic.ContainsKey(unitData.MapTriggerId))
        {
            ProgressMgrDic[unitData.MapTriggerId].OnActorDead(_info);
        }
        // Team energy gain is the upper limit times comboKoN divided by the stage's unit count,
        // truncated to int; for example, a quotient of 0.1 with a limit of 100 adds 10. The count
        // check keeps the divisor nonzero.
        if (unitData.FighterType == EFighterType.Defencer && Singleton<DungeonMgr>.Instance.TeamSkillAllowable
            && Singleton<PlayerMgr>.Instance.GetSecondHero() != null && DungeonStage.stageData.unitDataIds.Count != 0)
            NewTeamSkillMgr.Instance.TeamEnergy += (int)(NewTeamSkillMgr.Instance.TeamEnergyUpperLimit * (NewTeamSkillMgr.comboKoN / DungeonStage.stageData.unitDataIds.Count));

        if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite)
        {
            MsgSender.SendMsg(SendType.MobDeath, _info.Refdata.Id);
   
            //掉落场景BUFF逻辑(目前是加能量降低CD)
            if (unitData.DropIDs.Count > 0)
            {
                // The integer Random.Range excludes its upper bound, so idx always falls in [0,
                // DropIDs.Count).
                int idx = UnityEngine.Random.Range(0, unitData.DropIDs.Count);
                RefSceneBuff.CreateSceneBuff(unitData.DropIDs[idx], _info.Position);
            }
        }
        // Other completion types do not complete the stage from a death here.
        switch (DungeonStage.stageData.completeType)
        {
            case CompleteType.KillBoss:
            case CompleteType.DefenceMode://防守模式直接杀掉所有怪物
                if (IsAllDungeonProgressPass())
                {
                    IsCompleted.Value = true;
                    // Completion is flagged before the last-hit coroutine starts, and the
                    // remaining monsters are killed after it starts.
                    StartCoroutine (ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;

            case CompleteType.KillSpecifiedMonster:
                if (killsm_ctrl.DealWithMobDeath(_info.Refdata.Id))
                {
                    IsCompleted.Value = true;
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Waits for any team skill cast to finish, then disables input and the battle UI and frames
    /// the killed actor with slow motion, radial blur and a zoom. Afterwards it restores the
    /// camera, reports the win once and sends Victory.
    /// </summary>
    protected override IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
    {
        while (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            yield return null;
        }

		if (isUsingTpsCamera)
		{
			UseTpsCamera(false);
		}
        CameraManager.ShutUICamera();
		JoyStick.Disable();

        //强制角色站立
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);

        Transform lastTransform = null;
        // The previous trace target is saved so that it can be restored after the slow-motion
        // sequence.
        if (_actorInfo.Actor.gameObject.transform != null)
        {
            lastTransform = OrbitFollowCameraCtrl.Instance.traceTarget;
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
        }
        PostEffect.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount", 0));
        PostEffect.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0), RefGeneral.GetFloatValue("LastHitCamEffectAmount",0));

        isLastHitEnd = true;//LastHit描述文本加入帧同步，这是对应的标志位置true
        float time = 0f;
        float dis = OrbitFollowCameraCtrl.Instance.destDistance;
        // Zoom target is the current distance minus LastHitBossZoom, clamped to
        // [LastHitBossZoomLimit, dis]. For example, with dis 10 and limit 5, a zoom of 3 gives 7,
        // while a zoom of 8 clamps to 5.
        float limitDis = Mathf.Clamp(dis - RefGeneral.GetFloatValue("LastHitBossZoom", 0),
            RefGeneral.GetFloatValue("LastHitBossZoomLimit", 0), dis);
		FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit",false,-1);
        // Advances by Time.deltaTime once per frame. If the actor starts falling free, the camera
        // stops tracing it.
        while (time <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration", 0))
        {
            time += Time.deltaTime;
            if(_actorInfo.Actor.IsFreeFallFromGround)
            {
                OrbitFollowCameraCtrl.Instance.traceTarget = null;
            }
            if(time <= RefGeneral.GetFloatValue("LastHitBossZoomTime",0))
            {
                // The lerp factor rises from 0 to 1 over LastHitBossZoomTime and then holds the
                // zoomed distance.
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(dis, limitDis,
                    time/RefGeneral.GetFloatValue("LastHitBossZoomTime", 0));
            }
            yield return null;
        }
        // The old target is restored only when one was saved.
        if (lastTransform != null)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = lastTransform;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("LastHitToActorTime",0));
        }

        CameraManager.OpenUICamera();

		LifeBarMgr.ToggleDisplay(false);

        //Dispatch Message
        int starLevel = 0;
        // The star level is how many of the three star flags are set (0 to 3), then sent as a
        // byte.
        if (starRatingIsFinish1)
            starLevel++;
        if (starRatingIsFinish2)
            starLevel++;
        if (starRatingIsFinish3)
            starLevel++;
        if (!isSendTowerPass)
        {
            isSendTowerPass = true;
            towerModel.TowerFightWin((byte)starLevel, null, BattleMgr.GetAllPlayerBattleData());
        }
        MsgSender.SendMsg(SendType.Victory);
    }

    /// <summary>
    /// Uses the same star count and once-only report as the last-hit path, but with no camera
    /// sequence and no Victory message.
    /// </summary>
    protected override void OnDungeonPass(params object[] _objs)
    {
        IsCompleted.Value = true;
        int starLevel = 0;
        if (starRatingIsFinish1)
            starLevel++;
        if (starRatingIsFinish2)
            starLevel++;
        if (starRatingIsFinish3)
            starLevel++;
        if(!isSendTowerPass)
        {
            isSendTowerPass = true;
            towerModel.TowerFightWin((byte)starLevel, null, BattleMgr.GetAllPlayerBattleData());
        }
    }

    /// <summary>
    /// Marks the stage failed and halts every actor by stopping active pathfinding and making it
    /// stand. It then reports the loss, with TowerFightLoseCallBack handling the reply.
    /// </summary>
    protected override void OnDungeonFail(params object[] _objs)
    {
        IsFailure.Value = true;
        InShowTime.Value = true;

        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; ++i)
        {
            ActorInfo actorInfo = actorInfoList[i];
            if (actorInfo.Actor.PathFindingAI != null && actorInfo.Actor.UsePathFinding)
            {
                actorInfo.Actor.PathFindingAI.Stop();
            }
            actorInfo.Actor.Stand();
        }
        towerModel.TowerFightLose(TowerFightLoseCallBack, BattleMgr.GetAllPlayerBattleData());
    }

	void TowerFightLoseCallBack(bool _isOk)
	{
        // The failure window opens only when the loss report succeeds; on false nothing is shown.
        if(_isOk)
        {
            //closw all open window
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null, null);
        }
	}
}
