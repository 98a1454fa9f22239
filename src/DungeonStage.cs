/*
 * Runs one dungeon stage from scene load to result. The static LoadDungeon picks the stage row and
 * asks StageMgr to load its scene, and the overridden load hooks then set up the camera, joystick,
 * navigation, ground material and free-fall data, traps, map triggers, doors and preloaded assets.
 * During play, one DungeonProgress per map trigger tracks area clearing. Monsters enter through
 * RefreshMonster, and each death feeds drops, team energy and the complete-type check that leads
 * to IsCompleted. Trigger and unit HP events start boss shows, movie mode and camera moves through
 * coroutines and GameTimer callbacks. SendDungeonEnd reports the result to the server once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
/// <summary>
/// Overrides the Stage load hooks (OnInit, DoLogicLoad, DoPreLoad, DoOnSceneLoadEnd). Its static
/// stageData and challenge are shared by every instance and read throughout.
/// </summary>
public class DungeonStage : Stage
{
    /// <summary> 地下城 StageData </summary>
    public static StageData stageData;

    /// <summary> 地下城 挑战模式 data </summary>
    public static RefChallenge challenge;
	#region auto fire
    /// <summary>
    /// Found or created under the UI camera in LoadJoyStick and left disabled there. BattleBegin
    /// enables it, and the last-hit sequence and UnInitBattleSetting disable it again.
    /// </summary>
    protected CNJoystick JoyStick;
    /// <summary>
    /// Holds the row most recently looked up by ExecuteTriggerEvent. Each call overwrites it, while
    /// the coroutine it starts keeps its own reference.
    /// </summary>
    private TriggerEventData EventData;
    /// <summary>
    /// Set when a PlayAnimation trigger event starts. AfterPlayAnimation counts countTime down only
    /// while this is true and clears it when movie mode ends.
    /// </summary>
    private Boolean IsPlayAnimation; //播放动画中
    /// <summary>
    /// Shared by AfterMoveCameraCallBack and AfterBossShowCallBack. Each counts its timer down only
    /// while this is true and clears it when its timer runs out.
    /// </summary>
    private bool IsMoveCamera;

    /// <summary>
    /// Countdown in seconds, set by MoveCamera and by the PlayAnimation trigger event, and
    /// decremented by AfterMoveCameraCallBack or AfterPlayAnimation.
    /// </summary>
    private float countTime;
    /// <summary>
    /// Sum of the three MoveCamera timings. MoveCameraEnd waits this value plus one second before
    /// leaving movie mode.
    /// </summary>
    private float MoveCameraCountTime;
    /// <summary>
    /// Added to this object and filled in DoDungeonLoad. PreLoadEffect checks it for null before
    /// asking which ground materials exist.
    /// </summary>
    protected PF.MaterialGraph _material_graph;                                    // 关卡地面材质数据
    protected FreeFallInfo __free_fall_info;                                        // 自由落体判定
    /// <summary>
    /// Seconds added up in Update while the stage is neither completed nor failed.
    /// </summary>
    private float stageTime;
    /// <summary>
    /// Time shown to the player. With an OverTime limit it is the remaining time, floored at 0;
    /// without one it equals stageTime.
    /// </summary>
    private float stageShowTime;
    /// <summary>
    /// Taken from the scene object named PlayAmb_actor in DoOnSceneLoadEnd. It stays null when that
    /// object or its component is missing.
    /// </summary>
    public PlayAmbient playAmbient;
    public DungeonStage()
        : base()
    {
    }
	#endregion

    /// <summary>
    /// Instance view of the static stageData, so all instances return the same row.
    /// </summary>
    public StageData StageData
    {
        get { return stageData; }
    }

    public RefChallenge Challenge
    {
        get { return challenge; }
    }
    
    /// <summary>
    /// 加载地下城
    /// </summary>
    /// <param name="_dungeonStageId">stagecfg表id</param>
    public static void LoadDungeon(int _dungeonStageId, Action<byte> _synLoadingProgress = null, Action<Action> _onLoadingWinPreClose = null)
    {
        // In the white-box debug scene, stage 103 first tries the id * 10 + 1 variant (103 becomes
        // 1031). It falls back to 103 itself when that row does not exist.
        if (DebugScene.WhiteBoxScene && _dungeonStageId == 103)
        {
            int newID = _dungeonStageId * 10 + 1;
            DebugScene.LevelId = newID.ToString();
            stageData = StageData.GetRefData(newID);
            if (stageData == null)
            {
                // LevelId is written again so it names the row that is actually used.
                DebugScene.LevelId = _dungeonStageId.ToString();
                stageData = StageData.GetRefData(_dungeonStageId);
            }
        }
        else
        {
            // Normal path: LevelId and stageData come straight from the given id.
            DebugScene.LevelId = _dungeonStageId.ToString();
            stageData = StageData.GetRefData(_dungeonStageId);
        }

        // An unknown id leaves stageData null and returns without loading a scene. challenge then
        // keeps whatever it held before.
        if (stageData == null)
        {
            return;
        }
        // An Id_Server of 0 skips the challenge lookup.
        if (stageData.Id_Server != 0)
        {
            challenge = RefChallenge.GetRefdata(stageData.Id_Server);
        }
          
        // The scene load starts last, after stageData and challenge are set, because DoLogicLoad
        // and the other hooks of the new stage read these statics.
        Singleton<StageMgr>.Instance.LoadStage(GameStage.Dungeon, stageData.sceneName, _synLoadingProgress, false, _onLoadingWinPreClose);
    }

    /// <summary> 战场管理器 </summary>
    public BaseBattleManager BattleMgr { get; set; }
    protected OrbitFollowCameraCtrl FollowCameraCtrl { get; set; }
    /// <summary> 玩家输入管理 </summary>
    public PlayerInputListener InputCtr { get; set; }

    public CNJoystick _JoyStick { get { return JoyStick; } }


    public PF.MaterialGraph MaterialGraph { get { return _material_graph; } }

    public FreeFallInfo FreeFallInfo { get { return __free_fall_info; } }
	
    #region monobehaviour method
    /// <summary>
    /// Registers this stage's message handlers after the base init. Each RegisterMsg here has a
    /// matching UnregisterMsg in OnDestroy, so a new handler needs both lines.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        // The actor factory is initialised here and destroyed in OnDestroy, so it lives exactly as
        // long as the stage.
        Singleton<ActorGoFactory>.Instance.Initialize();

        MsgSender.RegisterMsg(SendType.DungeonPass, OnDungeonPass);
        MsgSender.RegisterMsg(SendType.BattleEnd, OnBattleEnd);
        MsgSender.RegisterMsg(SendType.ReStartBattle, OnReStartBattle);
        MsgSender.RegisterMsg(SendType.Victory, OnVictory);
        MsgSender.RegisterMsg(SendType.QuitStage, OnQuitStage);
        MsgSender.RegisterMsg(SendType.DungeonFail, OnDungeonFail);
        MsgSender.RegisterMsg(SendType.EnterNextStage, OnEnterNextStage);
        MsgSender.RegisterMsg(SendType.DungeonCameraRoamEnd, OnDungeonCameraRoamEnd);

        // Looks up the scene's TimeShiftManager once. DoDungeonLoad and the ChangeTime trigger
        // event test it before use, since the scene may have none.
        m_TimeShiftManager = FindObjectOfType(typeof(TimeShiftManager)) as TimeShiftManager;
    }
    /// <summary>
    /// Tears down what OnInit and loading set up. Handlers are unregistered, stage subscriptions
    /// disposed, banks unloaded, and the shared factories and caches cleared so the next stage
    /// starts from empty caches.
    /// </summary>
    protected override void OnDestroy()
    {

        base.OnDestroy();

        MsgSender.UnregisterMsg(SendType.DungeonPass, OnDungeonPass);
        MsgSender.UnregisterMsg(SendType.BattleEnd, OnBattleEnd);
        MsgSender.UnregisterMsg(SendType.ReStartBattle, OnReStartBattle);
        MsgSender.UnregisterMsg(SendType.Victory, OnVictory);
        MsgSender.UnregisterMsg(SendType.QuitStage, OnQuitStage);
        MsgSender.UnregisterMsg(SendType.DungeonFail, OnDungeonFail);
        MsgSender.UnregisterMsg(SendType.EnterNextStage, OnEnterNextStage);
        MsgSender.UnregisterMsg(SendType.DungeonCameraRoamEnd, OnDungeonCameraRoamEnd);
         
        DisposeSubscribe();
		FMODBankManager.GetInstances().UnLoadBank(String.Empty,true,true);
		
        Singleton<ActorGoFactory>.Instance.Destroy();
        Singleton<MaterialFactory>.Instance.Clear();
        Singleton<SFXMotionFrameMgr>.Instance.Clear();
        Singleton<LocalAssetMgr>.Instance.ClearCacheDic();

        // The boss-show and skill-guide per-frame callbacks are removed only while the GameBase
        // singleton is still valid, because GameTimer.Instance is only touched inside this check.
        if (SingletonMonoBehaviour<GameBase>.IsValid())
        {
            GameTimer.Instance.UpdateCallBack.Del(AfterBossShowCallBack);
            GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
        }
    }
    /// <summary>
    /// Runs the stage clock every frame until IsCompleted or IsFailure turns true. After that both
    /// stageTime and stageShowTime stay at their last values.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!IsCompleted.Value && !IsFailure.Value)
        {
            stageTime += Time.deltaTime;
            // OverTime above 0 means a time limit. For example, OverTime 60 and stageTime 49.5
            // give stageShowTime 10.5, which is below 11 and starts the countdown message.
            if (stageData.OverTime > 0)
            {
                stageShowTime = stageData.OverTime - stageTime;

                #region 距离挑战时间到达最后10秒的钟声
                // isStartCountDown makes the countdown message fire only once per stage instance,
                // on the first frame the remaining time drops below 11 seconds.
                if (!isStartCountDown && stageShowTime < 11)
                {
                    isStartCountDown = true;
                    MsgSender.SendMsg(SendType.StartPveBattleWinCountDown);
                }
                #endregion

                // When time runs out the shown value is clamped to 0. Only LevelChallenge and
                // Tower dungeons fail on timeout; other types keep running with 0 shown.
                if (stageShowTime < 0)
                {
                    stageShowTime = 0;
                    if (stageData.dungeonType == EDungeonType.LevelChallenge || stageData.dungeonType == EDungeonType.Tower)
                    {
                        // The base OnDungeonFail sets IsFailure, so on the next frame the whole
                        // timer block is skipped and this branch does not run again.
                        OnDungeonFail();
                    }
                }
            }
            else
            {
                // Without a limit the shown time simply counts up with stageTime.
                stageShowTime = stageTime;
            }
        }
    }
    /// <summary>
    /// Disposes every subscription in subscribe, from the last to the first, then empties the list,
    /// so a second call does nothing.
    /// </summary>
    protected void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }


    /// <summary>
    /// Runs once the scene has loaded. It switches actors to the battle environment, wires
    /// challenge music, starts ambient sound and releases asset bundles.
    /// </summary>
    protected override void DoOnSceneLoadEnd()
    {
        GeneralDefine.actorEnvironment = ActorEnvironment.BATTLE;

        // Only LevelChallenge stages that have a challenge row get fight music. A ReactiveProperty
        // delivers its current value at subscribe time, so ChangeFightMusic runs at once with the
        // current FightNum and again on every change.
        if ((challenge != null) && (stageData.dungeonType == EDungeonType.LevelChallenge))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.ChallePath = challenge.Fightmusicevent;
            Singleton<GeneralDefine>.Instance.IsFirstFight = false;
            subscribe.Add(FightNum.Subscribe((int x) => { SingletonMonoBehaviour<SoundManager>.Instance.ChangeFightMusic(x); }));
        }
        // Ambient sound is optional: a missing PlayAmb_actor object or PlayAmbient component is
        // skipped.
        GameObject go = GameObject.Find("PlayAmb_actor");
        if (go != null)
        {
            playAmbient = go.GetComponent<PlayAmbient>();
            if (playAmbient != null)
            {
                playAmbient.StartAmbient();
            }
        }      
        // Asset bundles are released only after the scene setup above is done.
        Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false);
    }

    /// <summary>
    /// Builds the stage's runtime pieces in a fixed order: player manager, base load, camera,
    /// battle manager, bullets, traps, joystick, DungeonDefine, effects, auto fire reset, camera
    /// hooks, hit curves, unit groups and patrol paths. The yield return null steps spread this
    /// work over several frames.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // PlayerMgr is initialised before the base load, and the base load coroutine is awaited in
        // full before any camera work.
        Singleton<PlayerMgr>.Instance.Init();

        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        // The orbit camera is created from Resources only when none exists yet. The next lines
        // read OrbitFollowCameraCtrl.Instance right after Instantiate, so the prefab's component
        // must set that instance when it is created.
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
            // The camera and its backup target both start at the stage's player spawn position.
            OrbitFollowCameraCtrl.Instance.transform.position = stageData.playerPosition;

            OrbitFollowCameraCtrl.Instance.backupTargetPos = stageData.playerPosition;
        }

        // A RefSceneCamera row keyed by stage id sets the camera's target distance and angles.
        // Without a row the camera keeps its prefab values.
        RefSceneCamera sceneCamera = RefSceneCamera.GetRefData(stageData.Id);
        if (sceneCamera != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = sceneCamera.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = sceneCamera.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = sceneCamera.RotSide;

            // Removes the "(Clone)" suffix Unity adds to instantiated objects. This only happens
            // when a scene camera row exists.
            OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)", string.Empty);
        }
        
        // BattleMgr comes from a parent of this object. KillAllMonster, RefreshMonster,
        // SendDungeonEnd and the show modes all go through it.
        BattleMgr = GetComponentInParent<BaseBattleManager>();

        Singleton<BulletObjectManager>.Instance.Initialize();
        // Traps are created during the logic load, one per id in the stage's trap list.
        PreLoadDungeonTrap();

        //create joystick
        LoadJoyStick();
        yield return null;

        gameObject.AddComponent<DungeonDefine>();

        #region preload asset
        PreLoadEffect();

        #endregion
       
        // Auto fire is switched off at the start of every dungeon load.
        Singleton<AutoFightMgr>.Instance.Closedfire();
        Singleton<AutoFightMgr>.Instance.IsolderAutoFire = false;

        yield return null;

        // AdjustCameraDest is a virtual hook and InitCameraSpeed is empty here, so the camera is
        // only changed by subclasses.
        AdjustCameraDest();

        InitCameraSpeed();

        // HP event lists from an earlier run are dropped. RefreshMonster refills them per unit id
        // as mobs spawn.
        UnitHPEventDic.Clear();

        yield return null;
		
        // The hit reaction curves are loaded from Resources. KnockDownSpeedCurve uses the same
        // asset path as KnockFlySpeedCurve.
        KnockBackSpeedCurve = Resources.Load("Curves/KnockBackSpeedCurve_1", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockDownSpeedCurve = Resources.Load("Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        HitEffectCurve = Resources.Load("Curves/HitEffectCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;

        // Groups every stage unit id by its UnitData.GroupId and skips ids without a row. For
        // example, units 11, 12 and 20 in groups 1, 1 and 2 give {1: [11, 12], 2: [20]}.
        // SummonMonster HP events spawn a whole group from this map.
        unitIdGroupDic.Clear();
        for (int i = 0; i < stageData.unitDataIds.Count; i++)
        {
            UnitData unitData = UnitData.GetRefData(stageData.unitDataIds[i]);
            if (unitData == null)
            {
                continue;
            }
            if (!unitIdGroupDic.ContainsKey(unitData.GroupId))
            {
                unitIdGroupDic.Add(unitData.GroupId, new List<int>());
            }
            unitIdGroupDic[unitData.GroupId].Add(stageData.unitDataIds[i]);
        }

        // Patrol paths are rebuilt only when the stage lists navigation path ids. Otherwise
        // MonsterNavigationPath is left as it is.
        if(stageData.navigationPathIdList.Count >0)
        {
            ParseNavigationPath(stageData.navigationPathIdList);
        }
    }

    /// <summary>
    /// Queues the dungeon window set for preloading through levelAdditiveProcessor.
    /// </summary>
    protected override void DoPreLoad(OnProgress onProgress)
    {
        Singleton<PreLoadMgr>.Instance.PreLoadWindows(WindowEnvironment.Dungeon, levelAdditiveProcessor);
    }
    #endregion
    #region AutoFire
    /// <summary>
    /// Reuses a CatJoyStick already under the UI camera, or instantiates the prefab there. It then
    /// points the joystick's PlayerInputListener at the orbit camera and the joystick, and leaves
    /// the joystick disabled until BattleBegin.
    /// </summary>
    protected void LoadJoyStick()
    {
        Transform t_go_joystick = CameraManager.UGUICamera.transform.Find("CatJoyStick");
        if (t_go_joystick == null)
        {
            // Placed at the UI camera's position, renamed so later Find("CatJoyStick") calls in
            // this class find it, then parented to the camera with scale reset to 1.
            GameObject joystick = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("CatJoyStick", false, true),
                CameraManager.UGUICamera.transform.position, Quaternion.identity) as GameObject;
            joystick.name = "CatJoyStick";
            joystick.transform.SetParent(CameraManager.UGUICamera.transform);
            joystick.transform.localScale = Vector3.one;
            t_go_joystick = joystick.transform;
        }

        JoyStick = t_go_joystick.GetComponent<CNJoystick>();

        // InputCtr is taken from the joystick object and bound to the current orbit camera and the
        // joystick.
        InputCtr = UGUITool.AddMissingComponent<PlayerInputListener>(JoyStick);
        InputCtr.cameraCtrl = OrbitFollowCameraCtrl.Instance;
        InputCtr.joystick = JoyStick;
         JoyStick.Disable();
    }
    
    /// <summary>
    /// Hook for subclasses to change the camera target during DoLogicLoad. The base version does
    /// nothing.
    /// </summary>
    protected virtual void AdjustCameraDest() { }
    protected void InitCameraSpeed()
    {
    }

    /// <summary>
    /// Preloads effects the stage will need: footstep effects for the ground materials in this
    /// scene, table-driven dungeon effects by load type, and a fixed list of rage and team skill UI
    /// effects.
    /// </summary>
    protected virtual void PreLoadEffect()
    {
        #region Increased processing for preload footeffect
        //预加载行走特效  用的是PathFinding的脚本数据
        RefFootEffect[] GroudMaterialEffect = RefFootEffect.GetAllFootEffect();
        string t_effectName;
        for (int i = 0; i < GroudMaterialEffect.Length; i++)
        {
            // Footstep run and walk effects load only for materials the scene's MaterialGraph
            // contains. With no graph, none are loaded.
            if (MaterialGraph != null && MaterialGraph.HasMaterial((GroundMaterial)GroudMaterialEffect[i].GroundMaterial))
            {
                #region increased processing for materialgraph
                t_effectName = GroudMaterialEffect[i].RunEffect;
                if (!string.IsNullOrEmpty(t_effectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_effectName);
                }

                t_effectName = GroudMaterialEffect[i].WalkEffect;
                if (!string.IsNullOrEmpty(t_effectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_effectName);
                }
                #endregion
            }
        }
        #endregion
       
        #region increase pre load?
        // Each RefDungeonPreLoadEffect row chooses its path. ForceSync loads now. LowendSync
        // defers on devices that IsAdvancedDevice reports as advanced and loads now on the rest.
        // Async always defers to levelAdditiveProcessor, which BattleBegin starts. Rows of any
        // other type are skipped.
        var t_refDungeonPreLoad = RefDungeonPreLoadEffect.GetRefDataList();
        for (int i = 0; i < t_refDungeonPreLoad.Count; i++)
        {
            switch (t_refDungeonPreLoad[i].LoadType)
            {
                case StageAdditiveAssetLoadType.ForceSync:
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refDungeonPreLoad[i].Name);
                    break;
                case StageAdditiveAssetLoadType.LowendSync:
                    if (CatMathUtil.IsAdvancedDevice())
                    {
                        levelAdditiveProcessor.PushLevelAdditive(new LevelAdditiveData(LevelAdditiveType.Effect, t_refDungeonPreLoad[i].Name));
                    }
                    else
                    {
                        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refDungeonPreLoad[i].Name);
                    }
                    break;
                case StageAdditiveAssetLoadType.Async:
                    levelAdditiveProcessor.PushLevelAdditive(new LevelAdditiveData(LevelAdditiveType.Effect, t_refDungeonPreLoad[i].Name));
                    break;
            }
        }
        #endregion

        // These UI effect names are preloaded in every dungeon, whatever the table data says.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_duration_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_duration_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_3");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_RageSkill_Step_duration_3");

        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_TeamSkill_Activate_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_TeamSkill_Activate_2");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_TeamSkill_Blast");
    }
    #endregion
    #region Dungeon private methods

    /// <summary>
    /// 获取地下城Id stagecfg表id
    /// </summary>
    public int DungeonId { get; protected set; }

    /// <summary>
    /// Set by OpenDungeonProgress, or by GetFirstProgressMgr when still null.
    /// </summary>
    public DungeonProgress CurProgressMgr { get; protected set; }

    /// <summary>
    /// Progress of the next trigger in stageData.triggerIds order, advanced through curnum in
    /// OpenDungeonProgress.
    /// </summary>
    public DungeonProgress NextProgressMgr { get; protected set; }
    public Dictionary<int, DungeonProgress> ProgressMgrDic
    {
        get { return progressMgrDic; }
    }
    public GameObject Arrow
    {
        get { return _arrow; }
    }
    public float StageTime
    {
        get { return stageTime; }
    }
    public float StageShowTime
    {
        get { return stageShowTime; }
    }

    /// <summary>
    /// Resets per-load state and loads data keyed by the stage: default time shift, navigation,
    /// ground material, free-fall polygons, environment box, map triggers, breakable and enemy
    /// assets, and doors. It contains no yield before its end, so it runs to completion in the
    /// frame it starts. Nothing happens when stageData is null.
    /// </summary>
    protected IEnumerator DoDungeonLoad(OnProgress onProgress)
    {
        if (stageData != null)
        {
            #region 设置时空   
            if (m_TimeShiftManager)
            {
                m_TimeShiftManager.TimeShift_Playing(stageData.DefaultSpaceTimeType);
            }
            #endregion

            #region 清空地图槽，清空地图物件卡牌生成器等

            // Existing progress objects are cleared before the dictionary itself.
            // PreLoadMapTrigger then refills the dictionary below.
            foreach (DungeonProgress dungeonProgress in progressMgrDic.Values)
            {
                dungeonProgress.Clear();
            } 
            #endregion

            #region 清空地图物件加载相关变量
            progressMgrDic.Clear();
            deadBornMonster.Clear();
            subscribe.Clear();
            #endregion

            #region 加载寻路数据处理
            // Data file names come from sceneName unless guideDataName is set. For example, name
            // "A" loads navigation "A", material "A_material" and free-fall "A_freefall".
            string t_pathDataName = stageData.sceneName;

            if (!string.IsNullOrEmpty(stageData.guideDataName))
            {
                t_pathDataName = stageData.guideDataName;
            }
            string t_path = "DataForLua/NavigationData/" + t_pathDataName + ".bytes";
            // On a Windows player the path gets backslashes. It is only passed as the second
            // argument to Load_ScriptableObject; the data itself comes from LocalAssetMgr.
            if (Application.platform == RuntimePlatform.WindowsPlayer) 
            {
                t_path = t_path.Replace("/","\\");
            }
            PathFinderData t_navData = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(t_pathDataName);
            if (t_navData != null)
            {
                PF.PathFinder.Instance.Load_ScriptableObject(t_navData, t_path);
            } 
            #endregion

            #region 游戏材质数据处理

            // The MaterialGraph component is attached whether or not the material data exists. It
            // is filled only when the data loads.
            _material_graph = UGUITool.AddMissingComponent<PF.MaterialGraph>(transform);
            MaterialData t_materialData = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(t_pathDataName + "_material");
            if (t_materialData != null)
            {
                _material_graph.LoadSTO(t_materialData);
            } 
            #endregion

            #region 加载自由落体判定多边形(悬崖）处理

            // Same pattern for cliff polygons: the component is attached, and data is loaded into
            // it only if found.
            __free_fall_info = UGUITool.AddMissingComponent<FreeFallInfo>(transform);
            FreeFallData t_freeFallData = Singleton<LocalAssetMgr>.Instance.Load_DungeonFreeFallData(t_pathDataName + "_freefall");
            if (t_freeFallData != null)
            {
                __free_fall_info.LoadSTOForGame(t_freeFallData);
            } 
            #endregion

            #region 环境盒子

            // The environment box is optional. When one is named but its prefab is missing, only a
            // warning is logged; otherwise it sits at the origin with unit scale and no rotation.
            // EnvironmentMgr is initialised in every case.
            if (!string.IsNullOrEmpty(stageData.EnvironmentAreaName))
            {
                GameObject environmentPrefab = Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(stageData.EnvironmentAreaName);
                GameObject environmentGO = environmentPrefab != null ? (GameObject)Instantiate(environmentPrefab) : null;
                if (environmentGO == null)
                {
                    CatDebugger.LogWarning("环境盒子预制体不存在！");
                }
                else
                {
                    environmentGO.name = stageData.EnvironmentAreaName;
                    environmentGO.transform.localPosition = Vector3.zero;
                    environmentGO.transform.localScale = Vector3.one;
                    environmentGO.transform.localEulerAngles = Vector3.zero;
                }
            }
            
            Singleton<EnvironmentMgr>.Instance.Init();

            #endregion
            
            #region preload stage assets

            // Must run after progressMgrDic is cleared above, because it adds one entry per
            // trigger id and Dictionary.Add throws on a key that already exists.
            PreLoadMapTrigger();

            PreLoadBreakableEnemyNpc();

            // Door负责加载doormodel
            PreLoadSceneDoor();

            #endregion

            // Reports progress 72 to the loader before finishing.
            onProgress(72);
        }
        yield break;
    }
    #endregion

    #region preload
    /// <summary>
    /// Creates one trap per id in stageData.trapIdList from its StageTrapData row: trap id,
    /// position, direction, fighter type and scale.
    /// </summary>
    void PreLoadDungeonTrap()
    {
        for (int i = 0; i < stageData.trapIdList.Count; i++)
        {
            StageTrapData t_data = StageTrapData.GetRefData(stageData.trapIdList[i]);
            Singleton<TrapFactory>.Instance.CreateDungeonTrap(t_data.trapId, t_data.Position, t_data.Direction,
                         t_data.FighterType, t_data.scale);
        }
    }


    /// <summary>
    /// Builds one DungeonProgress per trigger, in table order. Each progress receives the ids of
    /// all triggers before it, so trigger ids 5, 7, 9 get [], [5] and [5, 7]. When a trigger prefab
    /// is missing, DoLoadMapTrigger returns null and that null is passed into the progress.
    /// </summary>
    void PreLoadMapTrigger()
    {
        List<int> triggerIds= new List<int>();
        for (int i = 0; i < stageData.triggerIds.Count; i++)
        {
            int triggerid = stageData.triggerIds[i];
            TriggerData refdata = DoLoadMapTrigger(stageData, i);
            DungeonProgress mgr = new DungeonProgress(triggerid, this, refdata, triggerIds.ToArray());
            progressMgrDic.Add(triggerid, mgr);
            triggerIds.Add(triggerid);
        }
    }
    void PreLoadBreakableEnemyNpc()
    {
        /**
         * 因为新手引导是另外拼的关卡  根据策划说应该从新手引导里面拿预加载数据 
        */
        if (this is NoviceStage || this is NewUGCDungeonStage||this is AsyncBattleDungeonStage||this is NewHeroDungeonStage)
            return;
        // Reached only by stage types other than the four returned above; those also skip the
        // breakable preload further down. t_isCreateMaterial remembers model ids whose Ice
        // material is already cached.
        List<int> t_isCreateMaterial = new List<int>();
        UnitData t_UnitRefGenerate;
        RefActor t_UnitActorRef; //主体角色
        RefActor t_UnitCombineRef;
        // Preload row keyed by stage id. Without a row the actor part is skipped silently; a row
        // with no actor ids logs a warning.
        RefPreloadActorData t_RefSceneActor = RefPreloadActorData.GetRefData(stageData.Id);

        string t_path;
        if (t_RefSceneActor !=null)
        {
            if(t_RefSceneActor.actorIds ==null || t_RefSceneActor.actorIds.Count==0)
            {
                CatDebugger.LogWarning(string.Format("关卡{0}找不到角色的预加载信息数据",stageData.Id));
            }
            else
            {
                for (int i = 0; i < t_RefSceneActor.actorIds.Count; i++)
                {
                    t_UnitActorRef = RefActor.GetRefData(t_RefSceneActor.actorIds[i]);
                    // Bank and controller names come from the model id. Model 512, for example,
                    // loads "512.bank" and "Actor_512_Animator_Controller".
                    FMODBankManager.GetInstances().LoadBank(t_UnitActorRef.ModelId + ".bank");
                    t_path = "Actor_" + t_UnitActorRef.ModelId + "_Animator_Controller";

                    #region 预加载动画控制器
                    // UGC builds and models 860 to 865 use the UGC animator loader; everything
                    // else uses the battle loader.
                    if (t_UnitActorRef.ActorType == EActorType.UGCBuild||(t_UnitActorRef.ModelId>=860 && t_UnitActorRef.ModelId<=865))
                    {
                        Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(t_path);
                    }
                    else
                    {
                        Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(t_path);
                    }
                    #endregion
                    #region 预加载人物组合控制器
                    t_UnitCombineRef = null;
                    // An actor with CombinedPartId above 0 also preloads the combined part's
                    // animator controller, always through the battle loader.
                    if (t_UnitActorRef.CombinedPartId > 0)
                    {
                        t_UnitCombineRef = RefActor.GetRefData(t_UnitActorRef.CombinedPartId);
                        t_path = "Actor_" + t_UnitCombineRef.ModelId + "_Animator_Controller";
                        Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(t_path);
                    }
                    #endregion
                    #region 地下城技能预加载
                   
                    // needCounts[i] pairs with actorIds[i]. Each repetition caches one more actor
                    // instance, and one for the combined part if there is one, while effect and
                    // hit event preloads are requested again each time.
                    for (int j = 0; j < t_RefSceneActor.needCounts[i]; j++)
                    {
                        PreLoadActorAllSkillEffect(t_UnitActorRef.Id);
                        PreLoadAllSkillHitEvent(t_UnitActorRef);
                        Singleton<ActorGoFactory>.Instance.DirectCreateCache(t_UnitActorRef.Id);
                        if (t_UnitCombineRef != null)
                        {
                            PreLoadActorAllSkillEffect(t_UnitCombineRef.Id);
                            PreLoadAllSkillHitEvent(t_UnitCombineRef);
                            Singleton<ActorGoFactory>.Instance.DirectCreateCache(t_UnitCombineRef.Id);
                        }

                        // Race materials are cached only for models below 860 or above 899. With
                        // needCount 3, Game and Dead are requested three times and Ice once,
                        // because of t_isCreateMaterial.
                        if (t_UnitActorRef.ModelId <860 || t_UnitActorRef.ModelId >899)
                        {
                            Singleton<MaterialFactory>.Instance.DirectCreateCache("Race_" + t_UnitActorRef.ModelId.ToString() + "_Game");
                            Singleton<MaterialFactory>.Instance.DirectCreateCache("Race_" + t_UnitActorRef.ModelId.ToString() + "_Dead");
                            if (!t_isCreateMaterial.Contains(t_UnitActorRef.ModelId))
                            {
                                Singleton<MaterialFactory>.Instance.DirectCreateCache("Race_" + t_UnitActorRef.ModelId.ToString() + "_Ice");
                                t_isCreateMaterial.Add(t_UnitActorRef.ModelId);
                            }
                        }
                    }
                    #endregion

                }
            }
            
        }
        #region 预加载可破坏物件
        // Every stage unit whose actor type is Breakable has its prefab preloaded by model id.
        // Units whose actor row is missing are skipped.
        for (int i = 0; i < stageData.unitDataIds.Count; i++)
        {
            t_UnitRefGenerate = UnitData.GetRefData(stageData.unitDataIds[i]);

            t_UnitActorRef = RefActor.GetRefData(t_UnitRefGenerate.ActorId);
            if (t_UnitActorRef == null)
            {
                continue;
            }
            if (t_UnitActorRef.ActorType == EActorType.Breakable)
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadBreakable("Breakable_" + t_UnitActorRef.ModelId.ToString());
            }
        } 
        #endregion
        t_isCreateMaterial.Clear();
        t_isCreateMaterial = null;
    }
    #region 整合预加载
    /// <summary>
    /// Preloading is handed to RefActorEffects by actor id.
    /// </summary>
    protected void PreLoadActorAllSkillEffect(int _actorId)
    {
        RefActorEffects.PreLoadActorEffect(_actorId);
    }
    #endregion
    #region Old:非常老的版本。旧的预加载Actor 所需effect资源，用RefActor表的所有技能id关联SkillEffect表的资源
    /// <summary>
    /// Reads the RefHeroAllEffect row for a model. Skill effect names are queued on
    /// levelAdditiveProcessor for deferred loading. Buff and state effects (start, loop, end and
    /// head) are preloaded at once. Zero ids, missing rows and empty names are skipped.
    /// </summary>
    protected void AsyncPreLoadActorEffect(int _modelId)
    {
        RefHeroAllEffect _data = RefHeroAllEffect.GetRefData(_modelId);
        for (int i=0;i<_data.skillallid.Count;i++)
           {
               int EffectID = _data.skillallid[i];
               if (EffectID == 0)
               {
                   continue;
               }
               //取技能特效组表
               RefSkillEffect t_refSkillEffect = RefSkillEffect.GetRefData(EffectID);

               if (t_refSkillEffect != null && !string.IsNullOrEmpty(t_refSkillEffect.EffectName))
               {
                   levelAdditiveProcessor.PushLevelAdditive(new LevelAdditiveData(LevelAdditiveType.Effect, t_refSkillEffect.EffectName));
               }
           }

        //预加载角色加载Buff和State的特效
        for (int i = 0; i < _data.buffid.Count; i++)
        {
            int _buffId = _data.buffid[i];
            if (_buffId == 0)
            {
                continue;
            }
            RefBuffEffect t_refBuffEffect = RefBuffEffect.GetRefData(_buffId);
            if (t_refBuffEffect == null)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(t_refBuffEffect.StartEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refBuffEffect.StartEffect);
            }
            if (!string.IsNullOrEmpty(t_refBuffEffect.EffectName))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refBuffEffect.EffectName);
            }
            if (!string.IsNullOrEmpty(t_refBuffEffect.EndEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refBuffEffect.EndEffect);
            }
            if (!string.IsNullOrEmpty(t_refBuffEffect.HeadEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refBuffEffect.HeadEffect);
            }
        }
        for (int i = 0; i < _data.stateid.Count; i++)
        {
            int _stateId = _data.stateid[i];
            if (_stateId == 0)
            {
                continue;
            }
            RefBuffEffect t_refStateEffect = RefBuffEffect.GetRefData(_stateId);
            if (t_refStateEffect == null)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(t_refStateEffect.StartEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refStateEffect.StartEffect);
            }
            if (!string.IsNullOrEmpty(t_refStateEffect.EffectName))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refStateEffect.EffectName);
            }
            if (!string.IsNullOrEmpty(t_refStateEffect.EndEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refStateEffect.EndEffect);
            }
            if (!string.IsNullOrEmpty(t_refStateEffect.HeadEffect))
            {
                Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_refStateEffect.HeadEffect);
            }
        }
    }
    #endregion
    /// <summary>
    /// Instantiates every door in stageData.doorIds at its table transform. Each door's Door script
    /// is registered in DoorDic by door id, given its collider, scale and air-door settings, set to
    /// the configured state through OpenDoorComplete or CloseDoorComplete, and has its open and
    /// close effects preloaded.
    /// </summary>
    protected void PreLoadSceneDoor()
    {
        for (int i = 0; i < stageData.doorIds.Count; i++)
        {
            int id = stageData.doorIds[i];
            DoorData doorrefdata = DoorData.GetRefData(id);
            GameObject doorGO = (GameObject)Instantiate(Singleton<LocalAssetMgr>.Instance.Load_SceneDoor(doorrefdata.Prefab));
            if (doorGO == null)
            {
                CatDebugger.LogError("no this air wall prefab is -> " + doorrefdata.Prefab);
                continue;
            }

            doorGO.transform.localPosition = doorrefdata.Position;
            doorGO.transform.localScale = doorrefdata.Scale;
            doorGO.transform.localEulerAngles = doorrefdata.EulerAngles;

            Door t_script = doorGO.transform.GetComponent<Door>();

            // A door whose id is already in DoorDic is still instantiated, but it is not
            // registered or configured.
            if (t_script != null && !DoorDic.ContainsKey(id))
            {
                DoorDic.Add(id, t_script);

                t_script.SetIsDeleteCollider(doorrefdata.DeleteColliderAfterOpen);
                t_script.SatScale(doorGO.transform.localScale);
                t_script.SetIsAirDoor(doorrefdata.IsAirDoor);
                if (doorrefdata.State == DoorState.Opened)
                {
                    t_script.OpenDoorComplete();
                }
                else
                {
                    t_script.CloseDoorComplete();
                }
                //加入开关门特效名称预加载
                if (!string.IsNullOrEmpty(t_script.OpenDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_script.OpenDoorEffectName);
                }
                if (!string.IsNullOrEmpty(t_script.CloseDoorEffectName))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(t_script.CloseDoorEffectName);
                }
            }
        }
    }


    /// <summary>
    /// Caches the Ironcage prefab for rescue mode. RefreshMonster loads it on demand when this has
    /// not run.
    /// </summary>
    void PreLoadCage()
    {
        prefab_cage = Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage");
    }

    /// <summary>
    /// OpenDoor and CloseDoor ignore ids that are not in DoorDic.
    /// </summary>
    void OpenDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].OpenDoor();
        }
    }

    void CloseDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].CloseDoor();
        }
    }


    /// <summary>
    /// Places one breakable prop for a unit id, using the prefab Load_Breakable returns for its
    /// model. It takes the unit's position, rotation and a uniform scale multiplier, so
    /// ScaleMultiple 1.5 on scale (2, 2, 2) gives (3, 3, 3). A BreakableAttackedDeal component,
    /// when present, receives the drop and refresh settings and joins breakableList, which Bonfire
    /// searches.
    /// </summary>
    public void LoadBreakable(int _generateId)
    {
        UnitData data = UnitData.GetRefData(_generateId);

        RefActor t_refActor = RefActor.GetRefData(data.ActorId);
        if (t_refActor == null)
        {
            return;
        }
        if (t_refActor.ActorType == EActorType.Breakable)
        {
            GameObject breakableGO = Singleton<LocalAssetMgr>.Instance.Load_Breakable("Breakable_" + t_refActor.ModelId.ToString());

            if (breakableGO != null)
            {
                breakableGO.transform.position = data.Position;
                breakableGO.transform.rotation = Quaternion.Euler(data.EulerAngles);

                breakableGO.transform.localScale = new Vector3(breakableGO.transform.localScale.x * data.ScaleMultiple, breakableGO.transform.localScale.y * data.ScaleMultiple, breakableGO.transform.localScale.z * data.ScaleMultiple);
                var breakableAttackedDeal = breakableGO.GetComponent<BreakableAttackedDeal>();
                if (breakableAttackedDeal != null)
                {
                    breakableAttackedDeal.DropId = data.DropIDs.ToArray();
                    breakableAttackedDeal.UnitID = data.Id;
                    breakableAttackedDeal.IsExtraDrop = data.IsExtraDrop;
                    breakableAttackedDeal.IsRefreshMob = data.IsRefreshMob;
                    breakableAttackedDeal.BreakableRefreshMobId = data.BreakableRefreshMobId;
                    breakableAttackedDeal.mo = UGUITool.AddMissingComponent<PF.MovingObject>(breakableGO);
                    breakableList.Add(breakableAttackedDeal);
                }
            }
        }
    }

    /// <summary>
    /// 实例化地图触发盒
    /// </summary>
    private TriggerData DoLoadMapTrigger(StageData _dungeonInfo, int _index)
    {
        // Instantiates the prefab of trigger triggerIds[_index], names it mapTrigger_<id>, applies
        // the table transform and wires its MapTrigger to this stage. Conveyor triggers also get
        // their mesh renderer turned on. Returns the TriggerData, or null when the prefab cannot
        // be loaded.
        int t_triggerId = _dungeonInfo.triggerIds[_index];
        TriggerData t_triggerData = TriggerData.GetRefData(t_triggerId);
        GameObject t_prefab = Singleton<LocalAssetMgr>.Instance.Load_DungeonStatic(t_triggerData.Prefab);
        if (t_prefab != null)
        {
            GameObject t_triggerGo = Instantiate(t_prefab) as GameObject;
            t_triggerGo.name = "mapTrigger_" + t_triggerId.ToString();
            Vector3 t_position = t_triggerData.Position;
            Vector3 t_scale = t_triggerData.Scale;
            t_triggerGo.transform.position = t_position;
            t_triggerGo.transform.eulerAngles = t_triggerData.EulerAngles;
            t_triggerGo.transform.localScale = t_scale;
            if (t_triggerData.TriggerType == MapTriggerType.Conveyor)
            {
                t_triggerGo.GetComponent<MeshRenderer>().enabled = true;
            }
            MapTrigger t_mapTrigger = t_triggerGo.GetComponent<MapTrigger>();
            t_mapTrigger.triggerType = t_triggerData.TriggerType;
            t_mapTrigger.targetPosition = t_triggerData.TargetPosition;
            t_mapTrigger.dungeonProgressId = t_triggerData.Id;
            t_mapTrigger.triggerData = t_triggerData;
            t_mapTrigger.currentStage = this;
            return t_triggerData;
        }
        return null;
    }

    #endregion

    #region Dungeon
#region Stage public method
    /// <summary>
    /// Trigger id to DungeonProgress. PreLoadMapTrigger fills it; DoDungeonLoad empties it, and so
    /// does OnDungeonProgressPass once every progress has passed.
    /// </summary>
    private Dictionary<int, DungeonProgress> progressMgrDic = new Dictionary<int, DungeonProgress>();
    /// <summary>
    /// Keyed by actor instance id. RefreshMonster refuses a mob whose instance id is already a key.
    /// </summary>
    private Dictionary<long, List<int>> deadBornMonster = new Dictionary<long, List<int>>();
    /// <summary>
    /// Door scripts by door id, filled by PreLoadSceneDoor and used by OpenDoor, CloseDoor and
    /// MoveCamera.
    /// </summary>
    protected Dictionary<int, Door> DoorDic = new Dictionary<int, Door>();
    protected Dictionary<int, ActorInfo> monsterInstDic = new Dictionary<int, ActorInfo>();
    protected Dictionary<int, List<int>> unitIdGroupDic = new Dictionary<int, List<int>>();
    /// <summary>
    /// True between EnterBossShow and ExitBossShow.
    /// </summary>
    [NonSerialized] public bool IsInBossShow = false;
    /// <summary>
    /// Chosen by BossShow from the unit id in the event content, and kept after the show ends.
    /// </summary>
    [NonSerialized] public ActorInfo CurBoss;
    [NonSerialized] public ActorInfo protect_npc;
    [NonSerialized] public ActorInfo Intercept_target;
    /// <summary>
    /// Handed to DefendModeController in InitModeController.
    /// </summary>
    [NonSerialized] public List<ActorInfo> DefendMode_targetList = new List<ActorInfo>();
    [NonSerialized] public ActorInfo EscapeMode_Boss;

    /// <summary>
    /// Knock and hit curves loaded from Resources in DoLogicLoad.
    /// </summary>
    [NonSerialized]
    public exTimebasedCurveInfo KnockBackSpeedCurve;
    [NonSerialized]
    public exTimebasedCurveInfo KnockFlySpeedCurve;
    [NonSerialized]
    public exTimebasedCurveInfo KnockDownSpeedCurve;
    [NonSerialized]
    public exTimebasedCurveInfo HitEffectCurve;

    [NonSerialized]
    public List<BreakableAttackedDeal> breakableList = new List<BreakableAttackedDeal>();

    /// <summary>
    /// Watched in DoOnSceneLoadEnd to switch fight music in LevelChallenge stages.
    /// </summary>
    [NonSerialized]
    public ReactiveProperty<int> FightNum = new ReactiveProperty<int>(0);
    /// <summary>
    /// Set true by OnDungeonPass, FastDungeonPass and the last-hit coroutine. BattleBegin
    /// subscribes OnStageCompleted to it, and DungenPass disposes it at the end of the victory
    /// sequence.
    /// </summary>
    public ReactiveProperty<bool> IsCompleted = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Set by OnDungeonFail. It stops the stage timer and makes RefreshMonster return null.
    /// </summary>
    public ReactiveProperty<bool> IsFailure = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Subscriptions owned by the stage, disposed in OnDestroy through DisposeSubscribe.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// Index into stageData.triggerIds of the next progress. It starts at 1 because the first
    /// trigger is the first current one, and it stops growing at the last index.
    /// </summary>
    private int curnum = 1;

    /// <summary> 单位峰值血量事件列表 最大10个 </summary>
    Dictionary<int, List<UnitEventData>> UnitHPEventDic = new Dictionary<int, List<UnitEventData>>();

    protected TimeShiftManager m_TimeShiftManager;

    /// <summary>
    /// Damping time given to the camera when a trigger camera move ends. MoveCamera can set it from
    /// its fourth value, and it is reset to 0.1 afterwards.
    /// </summary>
    float moveDampingDuration = 0.1f;//移动阻尼持续时间
#endregion
    ///<summary>能否播放英雄技能时的CameraEffect</summary>
    public bool IsCanPlayHeroSkillCameraEffect = true;
#region bossshow
    /// <summary>
    /// Camera distance, up angle and offset saved by BossShow before it changes them.
    /// AfterBossShowCallBack restores them when the show used the follow camera.
    /// </summary>
    float showoriginaldestDistance = 12f;
    float showa = 30f;
    Vector3 bossshowoffset = Vector3.zero;
    #endregion
    /// <summary>
    /// Makes the last-seconds countdown message fire only once.
    /// </summary>
    Boolean isStartCountDown;

    /// <summary>
    /// Guide arrow effect shown in LevelChallenge stages, created in BattleBegin.
    /// </summary>
    private GameObject _arrow;
    private GameObject prefab_cage;

    /// <summary>
    /// Heroes that take part in the victory pose. OnVictory fills it once, with the main hero first
    /// when alive.
    /// </summary>
    private List<Actor> NowPlay = new List<Actor>();
    /// <summary>
    /// Reused buffer for BattleMgr.GetAllActorList. Every method that loops over it refills it
    /// first, so its contents are only valid right after that call.
    /// </summary>
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();

    /// <summary>
    /// Skill guide state: the guided skill type, the alert range computed on the first frame, and
    /// for the team skill the energy threshold.
    /// </summary>
    private GuideSkillType guideTypeSkill;
    private float GuidelastTime = 0f;
    private bool GuidelastInit = false;
    private float GuideAlertRange=0f;
    private float maxEnergy = 0f;

    public KillSpecifiedMonsterModeController killsm_ctrl;
    /// <summary>
    /// Holds a BossAppear message for a boss spawned before BattleWin was open. BattleBegin sends
    /// and clears it in LevelChallenge stages.
    /// </summary>
    private System.Action BossAppearEvent;
    #region 击杀消灭方式最后一击
    /// <summary>最后一击标志量</summary>
    bool isLastHit = false;
    /// <summary>最后一击需要的等待</summary>
    public bool isLastHitEnd = false;
    #endregion

    /// <summary>
    /// Guards SendDungeonEnd so the result goes to the server only once.
    /// </summary>
    protected bool isSendDungeonEnd = false;

    private Actor Actorsecond;
    private Actor Actorthird;
    private Actor actor;
    #region 显示时间模式
    private float showTimeMode_countTime = 0;
    #endregion
    #region 电影模式
    private float movieMode_countTime = 0;
    #endregion
    #region Boss出现表现相关的变量
    private float bossshowtime = 0.0f;
    private bool showCamerOpen = false;
    private float bossshowa = 0.0f;
    private float bossshowdis = 0.0f;
    #endregion
    #region 突出所有星级控制器相关
    private List<NetClient.OtherItem2> Boss_Reward = new List<NetClient.OtherItem2>();
    private List<int> Mob_Item_Reward = new List<int>();

    /// <summary>
    /// Counted up in SendDungeonEnd from the three starRatingIsFinish flags, so it ends between 0
    /// and 3.
    /// </summary>
    protected int starLevel;

    /// <summary>
    /// Read by SendDungeonEnd; each true flag adds one star.
    /// </summary>
    public bool starRatingIsFinish1 = false;
    public bool starRatingIsFinish2 = false;
    public bool starRatingIsFinish3 = false;

    /// <summary>
    /// Remaining gold pool for mob and breakable drops: challenge gold plus gold rewards from mobs.
    /// Each drop subtracts from it.
    /// </summary>
    private int Glod_total = 0;
    /// <summary>
    /// Gold share per stage unit, rounded up. For example, 103 gold over 10 units gives 11.
    /// </summary>
    private int EachMobCanGetGlod = 0;
    private int Item_total = 0;
    /// <summary>
    /// Average reward items per unit, used as a drop probability. For example, 3 items over 12
    /// units gives 0.25.
    /// </summary>
    private float EachMobCanGetItem = 0;

    /// <summary>
    /// Makes DoExtraDrop send its request only once.
    /// </summary>
    private bool isExtraDrop = false;
    private Vector3 ExtraDropPos;
    #endregion
#region 活动期间 怪物时间临时排通下，后期换成怪物组概念
    #region 怪物组数量传参
    /// <summary>
    /// Only index 0 is used, as the kill counter for KillMonster and SiegeMode completion.
    /// </summary>
    private List<int> MonsterDeadNumber = new List<int>();//怪物死亡数量
    #endregion
    #endregion
    #region TPS摄像机
    /// <summary>
    /// Camera up angle, distance and rotation damping saved when the TPS camera turns on, and
    /// restored when it turns off.
    /// </summary>
    private float __old_rotate = 1;
    private float __old_distance = 1;
    private float __old_rotate_damp = 0;

    /// <summary> 是不是在使用TPS摄像机 </summary>
    [NonSerialized]
    public bool isUsingTpsCamera = false;
    #endregion
    #region 路点巡逻
    /// <summary>
    /// One waypoint list per navigation group, sorted by group id and built by ParseNavigationPath.
    /// </summary>
    public List<List<Vector3>> MonsterNavigationPath = new List<List<Vector3>>();
    #endregion

    /// <summary>
    /// Makes the given trigger's progress current when it is known, and moves NextProgressMgr along
    /// stageData.triggerIds through curnum. With triggers [5, 7, 9], successive calls give next 7,
    /// then 9, then 9 again, since curnum stops at the last index. With a single trigger, next
    /// equals current.
    /// </summary>
    public void OpenDungeonProgress(int _dungeonProgressId)
    {
        if (progressMgrDic.ContainsKey(_dungeonProgressId))
        {
            CurProgressMgr = progressMgrDic[_dungeonProgressId];
        }
        if (stageData.triggerIds.Count > 1)
        {
            DungeonProgress t_next;
            ProgressMgrDic.TryGetValue(stageData.triggerIds[curnum], out t_next);
            NextProgressMgr = t_next;
            if (curnum < stageData.triggerIds.Count - 1)
            {
                curnum++;
            }
        }
        else
        {
            NextProgressMgr = CurProgressMgr;
        }
    }

    /// <summary>
    /// Falls back to the first trigger's progress when none is current, and uses it as next as
    /// well. Needs at least one trigger id whose progress exists, or the lookup throws.
    /// </summary>
    public void GetFirstProgressMgr()
    {
        if (CurProgressMgr == null)
        {
            CurProgressMgr = progressMgrDic[stageData.triggerIds[0]];
        }
        if (NextProgressMgr == null)
        {
            NextProgressMgr = CurProgressMgr;
        }
    }

    /// <summary>
    /// True when the given progress belongs to the last trigger id in table order.
    /// </summary>
    public bool IsLastProgressMgr(DungeonProgress _Next)
    {
        return _Next == progressMgrDic[stageData.triggerIds[stageData.triggerIds.Count - 1]];
    }

    /// <summary>
    /// Once every trigger's progress reports Passed, all remaining enemies are killed and the
    /// progress map is emptied.
    /// </summary>
    public void OnDungeonProgressPass(int _dungeonProgressId)
    {
        if (IsAllDungeonProgressPass())
        {
            KillAllMonster();
            progressMgrDic.Clear();
        }
    }

    /// <summary>
    /// Kills every Defencer-side Mob, Elite, Boss or DefendTower through DeadBySelf, walking a
    /// fresh actor list from the end. Does nothing when DungeonMgr has no current dungeon stage.
    /// </summary>
    public void KillAllMonster()
    {
        DungeonStage t_stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (t_stage != null)
        {
            BattleMgr.GetAllActorList(actorInfoList);
            for (int i = actorInfoList.Count - 1; i >= 0; i--)
            {
                ActorInfo t_info = actorInfoList[i];
                if (t_info.FighterType == EFighterType.Defencer)
                {
                    if (t_info.ActorType == EActorType.Mob || t_info.ActorType == EActorType.Elite || t_info.ActorType == EActorType.Boss || t_info.ActorType == EActorType.DefendTower)
                    {
                        t_info.DeadBySelf();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 播放关卡摄像机漫游动画，没有配置时直接结束漫游
    /// </summary>
    protected void DoDungeonCameraRoam()
    {
        // Without a roam animation the end message is sent at once, so listeners of
        // DungeonCameraRoamEnd are still notified.
        if (!string.IsNullOrEmpty(stageData.roamAnimation))
        {
            Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(stageData.roamAnimation);
        }
        else
        {
            MsgSender.SendMsg(SendType.DungeonCameraRoamEnd);
            CatDebugger.LogWarning("dungeon [" + stageData.sceneName + "] has no roam animation!");
        }
    }

    /// <summary>
    /// Starts the fight. It binds input to the main hero, activates team heroes, initialises the
    /// skill, battle window and notice managers, and opens BattleWin. LevelChallenge stages also
    /// get the arrow, star goals, rewards and mode controller. Then the joystick is enabled,
    /// deferred asset loading starts and IsCompleted is watched.
    /// </summary>
    protected virtual void BattleBegin()
    {
        Actor t_actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = t_actor;

        // Heroes that BattleMgr knows by instance id are activated; the others are skipped.
        foreach (TeamMateInfo t_TeamMateInfo in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            ActorInfo  to_playerInfo = BattleMgr.GetActor(t_TeamMateInfo.InstID);
            if (to_playerInfo !=null)
            {
                to_playerInfo.Actor.gameObject.SetActive(true);
            }
        }
        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();
        if (MechLightManager.IsValid())
        {
            MechLightManager.Instance.centerPoint = t_actor.transform;
        }
        //create battle win
        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null);

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, new object[] { t_actor.ActorData });

        //create challenge start Arrow
        if (stageData.dungeonType == EDungeonType.LevelChallenge)
        {
            _arrow = Singleton<LocalAssetMgr>.Instance.Load_Effect("Effect_Guide_1");
            if (_arrow != null)
            {
                UGUITool.AddMissingComponent<ArrowControler>(_arrow);
                _arrow.SetActive(true);
            }

            // Star controllers come first. ReSetRewardsInfo must run before DealWhitRewardsInfo,
            // because the latter adds to the pools.
            InitAllStarRatingController();
            ReSetRewardsInfo();
            DealWhitRewardsInfo(Singleton<StageInfoMgr>.Instance.Mob_Reward);
			InitModeController();
            // A boss spawned before BattleWin existed left its BossAppear message here. It is sent
            // now and cleared, so it fires once.
            if(this.BossAppearEvent != null)
            {
                this.BossAppearEvent.Invoke();
                this.BossAppearEvent = null;
            }
        }

        // The joystick is enabled only now, after the window and mode setup.
        JoyStick.Enable();

        MsgSender.SendMsg(SendType.EnterStage, challenge);
        levelAdditiveProcessor.StartLoad(3f);
        // Subscribing calls OnStageCompleted at once with the current value. False does nothing; a
        // later true starts the victory sequence.
        subscribe.Add(IsCompleted.Subscribe(x => OnStageCompleted(x)));

        IsGuideSkill();
    }

    /// <summary>
    /// Only challenge ids 1001 and 1006, and only while their guide step is unfinished, register
    /// GuideSkill as a per-frame callback: 1001 with the rage skill and 1006 with the team skill.
    /// </summary>
    private void IsGuideSkill()
    {
        if (Challenge != null && Challenge.id == 1001 && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.battle_1_1))
        {
            guideTypeSkill = GuideSkillType.RageSkill;
            GameTimer.Instance.UpdateCallBack.Add(GuideSkill, false);
        }
        else if (Challenge != null && Challenge.id == 1006 && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.battle_1_6_2))
        {
            guideTypeSkill = GuideSkillType.TeamSkill;
            GameTimer.Instance.UpdateCallBack.Add(GuideSkill, false);
        }
    }

    /// <summary>
    /// Per-frame check for the skill tutorial. On the first run it computes the alert range from
    /// the guided skill's Distance_f: scaled by 0.0001, squared, plus 5, so Distance_f 30000 gives
    /// 3 * 3 + 5 = 14. Each frame it then looks for the nearest enemy within that range; when one
    /// is found it prepares the skill, hands off to GameGuideManager and removes itself.
    /// </summary>
    private void GuideSkill(float _deltaTimie)
    {
        Actor t_actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (t_actor != null)
        {
            if (!GuidelastInit)
            {
                switch (guideTypeSkill)
                {
                    case GuideSkillType.RageSkill:
                        RefSkill t_skillCfg_1 = RefSkill.GetRefData(t_actor.ActorData.Refdata.RageSkill_1_Ids[1]);
                        GuideAlertRange = t_skillCfg_1.Distance_f * 0.0001f * (t_skillCfg_1.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.MobaSkill:
                        RefSkill t_skillCfg_2 = RefSkill.GetRefData(t_actor.ActorData.Refdata.mobaSkillIds[1]);
                        GuideAlertRange = t_skillCfg_2.Distance_f * 0.0001f * (t_skillCfg_2.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.TeamSkill:
                        RefSkill t_skillCfg = RefSkill.GetRefData(t_actor.ActorData.Refdata.TeamSkillId);
                        GuideAlertRange = t_skillCfg.Distance_f * 0.0001f * (t_skillCfg.Distance_f * 0.0001f) + 5f;
                        maxEnergy = RefGeneral.GetFloatValue("CanUseTeamSkillEnergyLimit", 0);
                        break;
                }
                GuidelastInit = true;
            }
            List<ActorInfo> t_enemyActorinfoList = BattleMgr.GetOtherGroupActorList(t_actor.ActorData.GroupID);
            ActorInfo t_enemyActor = BaseBattleManager.GetActorByMinDistance(t_enemyActorinfoList,
                t_actor.ActorData.Position, GuideAlertRange);

            if (t_enemyActor != null)
            {
                switch (guideTypeSkill)
                {
                    case GuideSkillType.RageSkill:
                        // Rage is raised by RageSkillStageCeiling02 before the guide starts.
                        t_actor.ActorData.AddRage(RefGeneral.GetIntValue("RageSkillStageCeiling02", 0));
                        Singleton<GameGuideManager>.Instance.GuideSkill(t_enemyActorinfoList, t_actor, guideTypeSkill);
                        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                        break;
                    case GuideSkillType.MobaSkill:
                        SetMobaSkill(true);
                        Singleton<GameGuideManager>.Instance.GuideSkill(t_enemyActorinfoList, t_actor, guideTypeSkill);
                        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                        break;
                    case GuideSkillType.TeamSkill:
                        // The team skill guide keeps waiting, possibly over many frames, until
                        // TeamEnergy reaches CanUseTeamSkillEnergyLimit. The other types finish on
                        // the first frame an enemy is in range.
                        if (NewTeamSkillMgr.Instance.TeamEnergy >= maxEnergy)
                        {
                            Singleton<GameGuideManager>.Instance.GuideSkill(t_enemyActorinfoList, t_actor, guideTypeSkill);
                            GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Turns the MobaSkill02 button of the open BattleWin's Go_HeroSkill control on or off. Does
    /// nothing when BattleWin is not open.
    /// </summary>
    private void SetMobaSkill(bool _isenable)
    {
        GameObject battleWin = Singleton<UIWindowController>.Instance.GetWindowGameObject("BattleWin");
        if (battleWin != null)
        {
            HeroSkillControl heroskillctrl = battleWin.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>();

            if (heroskillctrl != null)
            {
                heroskillctrl.SetSkillEnable(SkillCategory.MobaSkill02, _isenable);
            }
        }
    }
    /// <summary>
    /// Adds and initialises the controller component for the stage's complete type on this object.
    /// Rescue mode only preloads the cage prefab. Types without a case need no controller here;
    /// ActorDeadDealWithDungeonStage checks KillBoss and KillMonster itself.
    /// </summary>
    public void InitModeController()
    {
        switch (stageData.completeType)
        {
            case CompleteType.ProtectMode:
                ProtectModeController protect_ctrl = UGUITool.AddMissingComponent<ProtectModeController>(gameObject);
                protect_ctrl.Initialize(protect_npc, stageData);
                break;
            case CompleteType.EscapeMode:
                EscapeModeController Escapectrl = UGUITool.AddMissingComponent<EscapeModeController>(gameObject);
                Escapectrl.Init(stageData);
                break;
            case CompleteType.RescueMode:
                PreLoadCage();
                break;
            case CompleteType.InterceptMode:
                InterceptModeController intercept_ctrl = UGUITool.AddMissingComponent<InterceptModeController>(gameObject);
                intercept_ctrl.Init(Intercept_target, stageData);
                break;
            case CompleteType.DefenceMode:
                DefendModeController defendctrl = UGUITool.AddMissingComponent<DefendModeController>(gameObject);
                defendctrl.Init(DefendMode_targetList, stageData);
                break;
            case CompleteType.SurvivalMode:
                SurvivalModeController surviveCtrl = UGUITool.AddMissingComponent<SurvivalModeController>(gameObject);
                surviveCtrl.Init(stageData);
                break;
            case CompleteType.KillSpecifiedMonster:
                // killsm_ctrl is kept because ActorDeadDealWithDungeonStage reports each death to
                // it.
                killsm_ctrl = UGUITool.AddMissingComponent<KillSpecifiedMonsterModeController>(gameObject);
                killsm_ctrl.Init(stageData);
                break;
        }
    }


    /// <summary>
    /// Marks the stage completed, reports the win and closes all windows. Setting IsCompleted also
    /// reaches OnStageCompleted through the BattleBegin subscription; the second report is ignored
    /// by SendDungeonEnd.
    /// </summary>
    protected virtual void OnDungeonPass(params object[] _objs)
    {
        IsCompleted.Value = true;
        SendDungeonEnd(true);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
    }

    /// <summary>
    /// Marks failure, reports a loss unless a result was already sent, and replaces all windows
    /// with BattleFailureWin.
    /// </summary>
    protected virtual void OnDungeonFail(params object[] _objs)
    {
        IsFailure.Value = true;
        SendDungeonEnd(false);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null);
    }
    /// <summary>
    /// Leaves the dungeon: auto fire is closed outside online play, windows close, music stops,
    /// battle settings are undone and bullets destroyed. Then it enters the main stage for -1, or
    /// the given stage id.
    /// </summary>
    public void QuitStage(int _nextStage = -1, Action<Action> _onLoadingWinPreClose = null)
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            Singleton<AutoFightMgr>.Instance.Closedfire();
        }

        Singleton<UIWindowController>.Instance.CloseAllWindow();
        SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();
        UnInitBattleSetting();
        Singleton<BulletObjectManager>.Instance.Destroy();

        if (_nextStage == -1)
        {
            SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, _onLoadingWinPreClose);//回主城
        }
        else
        {
            SingletonMonoBehaviour<CatGame>.Instance.EnterStage(_nextStage);//进入下一关
        }
    }


    protected virtual void OnDungeonCameraRoamEnd(params object[] _objs)
    {
    }

    /// <summary>
    /// Reports a loss first, except in NewHero dungeons, and then always returns to the main stage.
    /// </summary>
    void OnBattleEnd(params object[] _objs)
    {
        if (stageData.dungeonType != EDungeonType.NewHero)
        {
            SendDungeonEnd(false);
        }
        QuitStage(-1, null);
    }

    protected virtual void OnQuitStage(params object[] _objs)
    {
        QuitStage();
    }

    /// <summary>
    /// Asks StageInfoMgr to start the current challenge again with the LevelChallenge attacker
    /// team. Nothing happens when IsCanEnterStage(-1) refuses.
    /// </summary>
    void OnReStartBattle(params object[] _objs)
    {
        if (!Singleton<StageInfoMgr>.Instance.IsCanEnterStage(-1))
        {
            return;
        }

        BattleTeamBiz t_teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        Singleton<StageInfoMgr>.Instance.SenPassFight(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.id, t_teamBiz.HeroList);
    }

    /// <summary>
    /// posChallenge 0 means there is no following challenge: a tip is shown and the stage stays.
    /// Otherwise DebugScene is marked and given the next challenge id before QuitStage runs.
    /// </summary>
    void OnEnterNextStage(params object[] _objs)
    {
        if (challenge.posChallenge == 0)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("NoNextStage").Content);
            return;
        }
        DebugScene.isEnterNextStage = true;//true:代表进入的是下一关
        DebugScene.LevelId = RefChallenge.GetRefdata(challenge.posChallenge).id.ToString();
        QuitStage();
    }

    #endregion
    #region virtual method
    /// <summary>
    /// Turns show time off, disables the joystick except in AsyncBattle dungeons, and uninitialises
    /// the managers BattleBegin initialised.
    /// </summary>
    protected virtual void UnInitBattleSetting()
    {
        #region UI
        InShowTime.Value = false;

        //joystick
        Transform _t_joystick = CameraManager.UGUICamera.transform.Find("CatJoyStick");
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
        {
            JoyStick = _t_joystick.GetComponent<CNJoystick>();
            JoyStick.Disable();
        }
        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<MobaSkillManager>.Instance.UnInit();
        Singleton<BattleWinMgr>.Instance.UnInit();
        Singleton<HeadUpNoticeMgr>.Instance.UnInit();
        #endregion
    }
    #endregion
    #region Monster function

    /// <summary>
    /// Spawns a Defencer unit after a random delay. With _delayTime -1 the delay is Random.Range(0,
    /// trigger DelayTime), skipped when that is 0; otherwise it is Random.Range(0, _delayTime).
    /// When isTiming is false, the progress's isRefreshMonster flag stays true for the whole wait.
    /// </summary>
    IEnumerator Co_DelayRefreshMonster(int _unitID, int _dungeonProgressId, bool isTiming, float _delayTime = -1)
    {
        DungeonProgress t_DP = null;
        if (progressMgrDic.ContainsKey(_dungeonProgressId))
        {
            t_DP = progressMgrDic[_dungeonProgressId];
            if (!isTiming)
            {
                t_DP.isRefreshMonster = true;
            }
        }
        if (_delayTime == -1)
        {
            if (t_DP.triggerData.DelayTime != 0)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(0, t_DP.triggerData.DelayTime));
            }
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, _delayTime));
        }

        RefreshMonster(_unitID, EFighterType.Defencer, true);

        if (!isTiming)
        {
            t_DP.isRefreshMonster = false;
        }
    }
    /// <summary>
    /// _delayTime keeps its -1 default here, so the trigger's own DelayTime is used.
    /// </summary>
    public void DelayRefreshMonster(int _unitID, int _dungeonProgressId, bool isTiming = false)
    {
        StartCoroutine(Co_DelayRefreshMonster(_unitID, _dungeonProgressId, isTiming));
    }
    /// <summary>
    /// Spawns a Defencer unit after exactly _time seconds.
    /// </summary>
    public void InorderRefreshMonster(int _unitID, float _time)
    {
        StartCoroutine(Co_InorderRefreshMonster(_unitID, _time));
    }
    private IEnumerator Co_InorderRefreshMonster(int _unitID, float _time)
    {
        yield return new WaitForSeconds(_time);
        RefreshMonster(_unitID, EFighterType.Defencer, true);
    }

    /// <summary>
    /// 在指定位置刷出地下城怪物
    /// </summary>
    /// <param name="_unitID">怪物部署配表Id</param>
    /// <param name="_pos">刷出位置</param>
    /// <param name="_rot">朝向，为零时使用配表朝向</param>
    /// <returns>刷出的怪物</returns>
    public ActorInfo RefreshMonsterInPos(int _unitID, Vector3 _pos, Vector3 _rot)
    {
        // Completed stages spawn nothing here; unlike RefreshMonster, failure is not checked.
        if (IsCompleted.Value)
        {
            return null;
        }
        UnitData data = UnitData.GetRefData(_unitID);
        if (data == null)
        {
            return null;
        }
        ActorInfo mob = CreateMob(data);

        mob.UnitID = _unitID;
        if (mob == null)
        {
            return null;
        }
        mob.UserData = data;
        Transform tr = mob.Actor.transform;
        tr.position = _pos;
        // A zero _rot means use the table rotation, applied with Rotate on top of the prefab's
        // rotation. Any other value is set as absolute Euler angles.
        if (_rot == Vector3.zero)
        {
            tr.Rotate(new Vector3(data.EulerAngles.x, data.EulerAngles.y, data.EulerAngles.z));
        }
        else
        {
            tr.eulerAngles = _rot;
        }
        // If registration fails, the new mob is destroyed and null is returned.
        bool result = RefreshMonster(mob, EFighterType.Defencer);
        if (result)
        {
            return mob;
        }
        mob.Destroy();
        return null;
    }
    /// <summary>
    /// Main spawn path by unit id. It builds the mob at its table position through GenerateMonster,
    /// then registers it. Returns null when the stage has ended, the unit row is missing or
    /// registration fails.
    /// </summary>
    public ActorInfo RefreshMonster(int _monsterGenerateId, EFighterType _fighterType = EFighterType.Defencer, bool _active = true, bool _isAlwaysShowLifeBar = false, bool _isShowName = false)
    {
        if (IsCompleted.Value || IsFailure.Value)
        {
            return null;
        }

        UnitData data = UnitData.GetRefData(_monsterGenerateId);
        if (data == null)
        {
            return null;
        }

        ActorInfo mob = GenerateMonster(data, _active);

        mob.UnitID = _monsterGenerateId;
        bool result = RefreshMonster(mob, _fighterType, _isAlwaysShowLifeBar, _isShowName);
        if (result)
        {
            return mob;
        }
        mob.Destroy();
        return null;
    }

    /// <summary>
    /// Registers a created mob with the stage: progress tracking, death callbacks, BattleMgr,
    /// battle properties, boss UI, mode flags, cage, HP events and tip. Returns false only for an
    /// instance id already in deadBornMonster.
    /// </summary>
    private bool RefreshMonster(ActorInfo _mob, EFighterType _fighterType = EFighterType.Defencer, bool _isAlwaysShowLifeBar = false, bool _isShowName = false)
    {
        if (deadBornMonster.ContainsKey(_mob.InstId))
        {
            CatDebugger.LogError("RefreshMonster: repeat mob name = " + _mob.Name + ", mob id = " + _mob.Refdata.Id + ", instance id = " + _mob.InstId);
            return false;
        }
        UnitData data = _mob.UserData as UnitData;
        // A Defencer unit tied to a map trigger is added to that trigger's progress by instance id
        // and unit id. The MapTriggerId must then be a key of progressMgrDic, or the indexer
        // throws.
        if (data.FighterType == EFighterType.Defencer && data.MapTriggerId != 0)
        {
            progressMgrDic[data.MapTriggerId].AddMobId(_mob.InstId, data.Id);
        }
        // The death callback runs OnActorDead, which drives drops and completion. The
        // OnDeadProcessEnd handler is empty.
        _mob.ActionCallBack_OnDead.Add(() => OnActorDead(_mob));
        _mob.Actor.OnDeadProcessEnd += () => OnDeadAnimateEnd(_mob);//广播怪物死亡流程阶段已经彻底结束

        //add mob in battle manager
        BattleMgr.AddActor(_mob, (int)data.FighterType, data.FighterType);

        if (_isShowName)
        {
            _mob.InitBattleProperties(-1, -1, -1, -1, _isAlwaysShowLifeBar, GameMessage.GetLang(_mob.Refdata.Name));
        }
        else
        {
            _mob.InitBattleProperties(-1, -1, -1, -1, _isAlwaysShowLifeBar);
        }
        if (_mob.Refdata.ActorType == EActorType.DefendTower)
        {
            _mob.Actor.EnableAIControl();
        }

        if (!_mob.Actor.gameObject.activeSelf)
            _mob.Actor.gameObject.SetActive(true);

        
        // A boss with IsShowBossUiLifeBar announces itself at once when BattleWin is open.
        // Otherwise the message waits in BossAppearEvent for BattleBegin; only one can wait, and a
        // later boss replaces an earlier one.
        if (_mob.ActorType == EActorType.Boss)
        {
            if (data.IsShowBossUiLifeBar)
            {
                if(Singleton<UIWindowController>.Instance.IsWindowOpened("BattleWin"))
                {
                    MsgSender.SendMsg(SendType.BossAppear, _mob);
                }
                else
                {
                    this.BossAppearEvent = () =>
                    {
                        MsgSender.SendMsg(SendType.BossAppear, _mob);
                    };
                }               
            }
            // In EscapeMode the boss is flagged as protecting and remembered in EscapeMode_Boss.
            if (stageData.completeType == CompleteType.EscapeMode)
            {
                _mob.Actor.IsProtecting = true;
                EscapeMode_Boss = _mob;
            }
        }

        // In DefenceMode every Defencer unit gets a guide arrow bar.
        if (stageData.completeType == CompleteType.DefenceMode && data.FighterType == EFighterType.Defencer)
        {
            _mob.Actor.GuideArrow = GuideArrowMgr.RequireActorPropertyBar(_mob.Actor);
        }
        // IsCage units get an Ironcage at the mob's position with the unit's rotation. The prefab
        // is loaded on first use when PreLoadCage has not run.
        if (data.IsCage)
        {
            if (prefab_cage == null)
            {
                prefab_cage = Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage");
            }
            GameObject cage = (GameObject)Instantiate(prefab_cage);
            cage.transform.position = _mob.Position;
            cage.transform.eulerAngles = data.EulerAngles;
            Cage t_cageCtrl = cage.GetComponent<Cage>();
            t_cageCtrl.Init(_mob);
        }

        // Unit HP events are filtered from the stage list for this unit id and stored per unit id.
        // A later mob with the same unit id replaces the stored list.
        if (stageData.UnitEventIDs.Count != 0)
        {
            List<UnitEventData> Events = new List<UnitEventData>();
            for (int i = 0; i < stageData.UnitEventIDs.Count; i++)
            {
                UnitEventData UnitEvent = UnitEventData.GetRefData(stageData.UnitEventIDs[i]);
                if (UnitEvent.UnitID == data.Id)
                {
                    Events.Add(UnitEvent);
                }
            }
            // Only a non-empty list is stored and subscribed. The subscription rechecks the unit's
            // events on every Hp change and goes into subscribe, so OnDestroy disposes it.
            if (Events.Count > 0)
            {
                UnitHPEventDic[data.Id] = Events;
                subscribe.Add(_mob.Properties.Hp.Subscribe(x => OnUnitHPChange(_mob, ((UnitData)_mob.UserData).Id)));
            }
        }

        if (data.IsTip)
        {
            MsgSender.SendMsg(SendType.MapTriggerPrompt, "Win_BossAppear");
        }

        return true;
    }

    /// <summary>
    /// Fires each stored event of the unit whose HP threshold has been reached, and removes it so
    /// it fires once. For example, Hp 300 of MaxHp 1000 gives 0.3: events at 0.5 and 0.3 fire,
    /// while one at 0.2 waits. The list is walked from the end, so removing the current entry does
    /// not skip the rest.
    /// </summary>
    private void OnUnitHPChange(ActorInfo _actorInfo, int _index)
    {
        // Units without stored events return at once.
        if (!UnitHPEventDic.ContainsKey(_index)) { return; }
        float t_hpPerCent = (float)_actorInfo.Properties.Hp.Value / (float)_actorInfo.Properties.MaxHp.Value;
        List<UnitEventData> t_EventDatas = UnitHPEventDic[_index];
        for (int i = t_EventDatas.Count - 1; i >= 0; i--)
        {
            UnitEventData t_EventData = t_EventDatas[i];

            if (t_hpPerCent <= t_EventData.HP)
            {
                switch (t_EventData.EventType)
                {
                    // EventContent is a time shift type. A value that is not a number skips the
                    // shift, but the event is still removed.
                    case UnitEventType.ChangeTimeShift:
                        int type = 0;
                        if (int.TryParse(t_EventData.EventContent, out type))
                        {
                            m_TimeShiftManager.TimeShift_Playing(type, true);
                        }
                        t_EventDatas.Remove(t_EventData);
                        break;
                    // EventContent is a group id from unitIdGroupDic. Each unit of the group
                    // spawns with its own random delay up to the event's DelayTime; progress id -2
                    // with isTiming true leaves progress flags alone.
                    case UnitEventType.SummonMonster:
                        int monsterGroupId = 0;
                        if (int.TryParse(t_EventData.EventContent, out monsterGroupId) && unitIdGroupDic.ContainsKey(monsterGroupId))
                        {
                            List<int> unitIds = unitIdGroupDic[monsterGroupId];
                            for (int j = 0; j < unitIds.Count; j++)
                            {
                                StartCoroutine(Co_DelayRefreshMonster(unitIds[j], -2, true, t_EventData.DelayTime));
                            }
                        }
                        t_EventDatas.Remove(t_EventData);
                        break;
                    // Started by method name so AfterBossShowCallBack can stop it with
                    // StopCoroutine("BossShow").
                    case UnitEventType.BossShow:
                        StartCoroutine("BossShow", t_EventData.EventContent);
                        t_EventDatas.Remove(t_EventData);
                        break;
                    // EventContent is "unitId;count". For example, "2001;3" spawns unit 2001 three
                    // times at the dying unit's position, one per frame, each pushed outward.
                    case UnitEventType.DeathSummon:
                        string[] arr = t_EventData.EventContent.Split(';');
                        if (arr.Length >= 2)
                        {
                            int monsterId = 0;
                            int monsterCount = 0;
                            if (int.TryParse(arr[0], out monsterId) && int.TryParse(arr[1], out monsterCount))
                            {
                                StartCoroutine(DeathSummone(monsterId, monsterCount, _actorInfo.Position));
                            }
                        }
                        t_EventDatas.Remove(t_EventData);
                        break;
                    case UnitEventType.SceneBuff:
                        // EventContent must be a StageSceneBuffData id; int.Parse throws on
                        // anything else.
                        RefreshSceneBuff(int.Parse(t_EventData.EventContent));
                        t_EventDatas.Remove(t_EventData);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Spawns _count copies of a unit at _pos, one per frame, and starts a scatter move for each.
    /// </summary>
    private IEnumerator DeathSummone(int _unitId, int _count, Vector3 _pos)
    {
        for (int i = 0; i < _count; i++)
        {
            ActorInfo actorInfo = RefreshMonsterInPos(_unitId, _pos, Vector3.zero);
            StartCoroutine(RandomMoveMonster(actorInfo));
            yield return null;
        }
    }
    /// <summary>
    /// Pushes a newly spawned unit to a random nearby point over 0.5 seconds. The angle is uniform
    /// over a full circle, but x and z draw their 2 to 4 distances separately, so the point is not
    /// exactly on a circle. The move happens only when the target lies inside a navigation polygon.
    /// </summary>
    private IEnumerator RandomMoveMonster(ActorInfo _actorInfo)
    {
        float radian = UnityEngine.Random.Range(0, Mathf.PI * 2f);
        Vector3 randPosition = new Vector3(UnityEngine.Random.Range(2f, 4f) * Mathf.Sin(radian), 0f, UnityEngine.Random.Range(2f, 4f) * Mathf.Cos(radian));
        Vector3 bornPos = new Vector3(_actorInfo.Position.x, _actorInfo.Position.y, _actorInfo.Position.z);
        Vector3 targetPos = new Vector3(_actorInfo.Position.x + randPosition.x, _actorInfo.Position.y + randPosition.y, _actorInfo.Position.z + randPosition.z);
        if (PF.MovingObject.GetPointInPolygonIndex(targetPos) != -1)
        {
            // time counts down from 0.5, so Lerp(target, born, time / 0.5) moves from the spawn
            // point toward the target. At 0.25 the unit is halfway; the last frame clamps to the
            // target. y is not changed.
            float time = 0.5f;
            while (time > 0f)
            {
                time -= Time.deltaTime;
                _actorInfo.Position = Unity.SetX(_actorInfo.Position, Mathf.Lerp(targetPos.x, bornPos.x, time / 0.5f));
                _actorInfo.Position = Unity.SetZ(_actorInfo.Position, Mathf.Lerp(targetPos.z, bornPos.z, time / 0.5f));
                yield return null;
            }
        }
    }

    /// <summary>
    /// 刷出地下城怪物
    /// </summary>
    /// <param name="_refGenerate"></param>
    /// <param name="_active"></param>
    /// <returns>刷出的怪物</returns>
    private ActorInfo GenerateMonster(UnitData _refGenerate, bool _active = true)
    {
        if (_refGenerate == null)
        {
            return null;
        }

        // Position and rotation come from the table. Rotation is applied with Rotate, so it adds
        // to the prefab's own rotation.
        Vector3 pos = new Vector3(_refGenerate.Position.x, _refGenerate.Position.y, _refGenerate.Position.z);
        Vector3 ori = new Vector3(_refGenerate.EulerAngles.x, _refGenerate.EulerAngles.y, _refGenerate.EulerAngles.z);

        ActorInfo mob = CreateMob(_refGenerate, _active);
        if (mob == null)
        {
            return null;
        }

        mob.UserData = _refGenerate;
        mob.ActorType = _refGenerate.Actortype;
        Transform tr = mob.Actor.transform;
        tr.position = pos;

        tr.Rotate(ori);
        return mob;
    }

    /// <summary>
    /// 刷出地下城怪物
    /// </summary>
    /// <param name="_monsterGenerateId">怪物部署配表Id</param>
    /// <param name="_active">是否根据配表直接激活怪物</param>
    /// <returns>刷出的怪物</returns>
    private ActorInfo GenerateMonster(int _monsterGenerateId, bool _active = true)
    {
        // Overload by unit id; a missing row gives null.
        return GenerateMonster(UnitData.GetRefData(_monsterGenerateId), _active);
    }


    /// <summary>
    /// 创建怪实例
    /// </summary>
    /// <param name="_refGenerate"></param>
    /// <param name="_active"></param>
    /// <returns></returns>
    protected ActorInfo CreateMob(UnitData _refGenerate, bool _active = true)
    {
        // Creates the actor for a unit row with a new instance id from GenerateActorInstId. Actors
        // with a combined part use the combined creator. Otherwise DefendTower units are created
        // without the rigidbody moving object and get AI control at once; all others get it.
        if (_refGenerate == null)
        {
            return null;
        }
        //static unique id by instance id
        long instId = GenerateActorInstId();

        ActorInfo mob = null;
        RefActor t_refData = RefActor.GetRefData(_refGenerate.ActorId);
        if (t_refData.CombinedPartId != 0)
        {
            mob = ActorInfo.CreateCombinedActor(instId, _refGenerate.ActorId, _active, false, _refGenerate.ScaleMultiple);
        }
        else
        {
            var t_needRigidbodyMovingObject = (_refGenerate.Actortype != EActorType.DefendTower);
            mob = ActorInfo.CreateActor(instId, _refGenerate.ActorId, _active, t_needRigidbodyMovingObject, _refGenerate.ScaleMultiple);
            if (!t_needRigidbodyMovingObject)
            {
                mob.Actor.EnableAIControl();
            }
        }

        mob.UnitID = _refGenerate.Id;
        mob.ActorType = _refGenerate.Actortype;

        return mob;
    }

    /// <summary>
    /// Removes an actor from BattleMgr by id and destroys it if it was found.
    /// </summary>
    protected void DeleteMob(int _mobId)
    {
        ActorInfo mob = BattleMgr.DelActor(_mobId);
        if (mob != null)
        {
            mob.Destroy();
        }
    }

    void OnDeadAnimateEnd(ActorInfo _info)
    {
    }

    #endregion

    /// <summary>
    /// On true, clears every actor except the protect NPC through VicotyMode, then starts
    /// DungenPass by name.
    /// </summary>
    void OnStageCompleted(bool _isCompleted)
    {
        if (_isCompleted)
        {
            VicotyMode();
            StartCoroutine("DungenPass");
        }
    }

    /// <summary>
    /// Victory sequence. It kills remaining enemies, waits CompletedtoVictory seconds and sends
    /// Victory, which runs OnVictory. After VictorytoOpenUI seconds it restores the UI camera,
    /// closes BattleWin and reports the win. IsCompleted is disposed last, which ends its
    /// subscriptions.
    /// </summary>
    IEnumerator DungenPass()
    {
        KillAllMonster();
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory", 0));
        MsgSender.SendMsg(SendType.Victory);

        yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI", 0));
        CameraManager.OpenUICamera();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
        SendDungeonEnd(true);
        IsCompleted.Dispose();
    }

    #region 击杀消灭方式最后一击
    /// <summary>
    /// Starts the last-hit slow motion for the given dying unit.
    /// </summary>
    public void DoLastHitTimeSlow(ActorInfo _actorInfo)
    {
        StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_actorInfo));
    }
    /// <summary>
    /// 最后一击。进入慢镜头，摄像机跟随死亡怪物。
    /// </summary>
    /// <param name="_actorInfo"></param>
    /// <returns></returns>
    protected virtual IEnumerator ChangeCompletedToTrueAndDoTimeSlow(ActorInfo _actorInfo)
    {
        // isLastHit makes the sequence run once per stage. It is set before the IsCompleted check,
        // so an early call after completion also blocks all later ones.
        if (isLastHit)
        {
            yield break;
        }
        isLastHit = true;
        if (IsCompleted.Value)
        {
            yield break;
        }

        // Waits for any team skill cast to finish before taking over the camera.
        while (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            yield return null;
        }

        // The TPS camera is turned off here and is not turned back on by this sequence.
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false);
        }
        CameraManager.ShutUICamera();

        //死亡后卡住摇杆输入
        JoyStick.Disable();

        //站着不动，防止英雄卡在倒走中，还有攻击中看到攻击前摇
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
        Singleton<PlayerMgr>.Instance.GetMainHero().RefreshAct();
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");

        Transform lastTransform = null;

        // The camera's current target is remembered so the hero can be followed again afterwards,
        // and the camera switches to the dying unit.
        if (_actorInfo.Actor.gameObject.transform != null)
        {
            lastTransform = OrbitFollowCameraCtrl.Instance.traceTarget;
            OrbitFollowCameraCtrl.Instance.traceTarget = _actorInfo.Actor.gameObject.transform;
        }

        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(
            RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"),
            RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount")
            );

        //相机模糊
        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(
            RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"),
            RefGeneral.GetFloatValue("LastHitCamEffectAmount"));

        isLastHitEnd = true;
        float time = 0f;
        // The zoom target is the current distance minus LastHitBossZoom, but never closer than
        // LastHitBossZoomLimit. For example, distance 12 with limit 9 gives 9 for zoom 5 and 10
        // for zoom 2.
        float dis = OrbitFollowCameraCtrl.Instance.destDistance;
        float limitDis = Mathf.Clamp(dis - RefGeneral.GetFloatValue("LastHitBossZoom"),
                                     RefGeneral.GetFloatValue("LastHitBossZoomLimit"), dis);
        FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit");
        // Runs for MonsterDeadTimeSlowDuration seconds of frame time. The zoom lerps over the
        // first LastHitBossZoomTime seconds and then holds. If the dying unit starts falling from
        // the ground, the camera stops following it.
        while (time <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"))
        {
            time += Time.deltaTime;
            if (_actorInfo.Actor.IsFreeFallFromGround)
            {
                OrbitFollowCameraCtrl.Instance.traceTarget = null;
            }

            if (time <= RefGeneral.GetFloatValue("LastHitBossZoomTime"))
            {
                OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(dis, limitDis, time /
                    RefGeneral.GetFloatValue("LastHitBossZoomTime"));
            }
            yield return null;
        }

        if (lastTransform != null)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = lastTransform;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("LastHitToActorTime"));
        }
        CameraManager.OpenUICamera();
        LifeBarMgr.ToggleDisplay(false);

        // IsCompleted is set only after the slow motion, which calls OnStageCompleted and starts
        // the victory sequence.
        IsCompleted.Value = true;
    }
    #endregion

    #region actor dead event

    /// <summary>
    /// Sends the HP ratio for DefendTower and Boss units; 250 of 1000 HP sends 0.25.
    /// </summary>
    public virtual void OnActorHurt(ActorInfo _info, int _damage)
    {
        if (_info.ActorType == EActorType.DefendTower)
        {
            MsgSender.SendMsg(SendType.DefendTargetHpChange, (float)_info.Properties.Hp.Value / (float)_info.Properties.MaxHp.Value);
        }
        if (_info.ActorType == EActorType.Boss)
        {
            MsgSender.SendMsg(SendType.BossHpChange, (float)_info.Properties.Hp.Value / (float)_info.Properties.MaxHp.Value);
        }
    }

    /// <summary>
	/// 开始播放死亡动作，通知关卡 
	/// </summary>
	/// <param name="_info"></param>
	/// <returns>true:播放死亡动作 false 不播放死亡动作</returns>
	protected virtual bool OnActorDead(ActorInfo _info)
    {
        ActorDeadDealWithDungeonStage(_info);
        return true;
    }
    /// <summary>
	/// 处理单位死亡：掉落、团队能量与关卡完成判定
	/// </summary>
	/// <param name="_info"></param>
    public void ActorDeadDealWithDungeonStage(ActorInfo _info)
    {
        // UserData must be the unit row that RefreshMonster attached.
        UnitData data = (UnitData)_info.UserData;

        // The owning progress hears of the death first, so its Passed state is current before the
        // completion checks below.
        if (progressMgrDic.ContainsKey(data.MapTriggerId))
        {
            progressMgrDic[data.MapTriggerId].OnActorDead(_info);
        }

        // Only Mob and Elite deaths roll drops, send MobDeath and may spawn a scene buff from
        // their drop ids.
        if (_info.ActorType == EActorType.Mob || _info.ActorType == EActorType.Elite)
        {
            DoMobDrop(_info.Actor);
            MsgSender.SendMsg(SendType.MobDeath, _info.Refdata.Id);
            if (data.DropIDs.Count > 0)
            {
                // Random.Range with ints excludes the upper bound, so Count covers every drop id.
                // With one id the index is always 0.
                int DropId = UnityEngine.Random.Range(0, data.DropIDs.Count);
                RefSceneBuff.CreateSceneBuff(data.DropIDs[DropId], _info.Position);
            }
        }

        // Team energy grows with each Defencer death, but only when team skills are allowed and a
        // second hero exists. Each death adds TeamEnergyUpperLimit times comboKoN divided by the
        // stage's unit count, cast to int.
        if (data.FighterType == EFighterType.Defencer && Singleton<DungeonMgr>.Instance.TeamSkillAllowable && Singleton<PlayerMgr>.Instance.GetSecondHero() != null &&
               stageData.unitDataIds.Count != 0)
        {
            NewTeamSkillMgr.Instance.TeamEnergy += (int)(NewTeamSkillMgr.Instance.TeamEnergyUpperLimit *
                (NewTeamSkillMgr.comboKoN / stageData.unitDataIds.Count));
        }

        // completed check
        switch (stageData.completeType)
        {
            // Completion check per complete type. KillBoss, DefenceMode and RescueMode finish once
            // every progress has passed. KillMonster counts deaths against stageData.arguments,
            // SiegeMode counts deaths of listed targets, and KillSpecifiedMonster asks
            // killsm_ctrl. Each finish starts the last-hit sequence, which guards itself against
            // later deaths.
            case CompleteType.None:
                break;
            case CompleteType.KillBoss:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
            case CompleteType.KillMonster:
                if (MonsterDeadNumber.Count == 0)
                {
                    MonsterDeadNumber.Add(0);
                }
                MonsterDeadNumber[0]++;
                // arguments is parsed as an int on every death. "10", for example, completes on
                // the tenth death that reaches this point.
                if (int.Parse(stageData.arguments) <= MonsterDeadNumber[0])//当前死亡怪物等于目标怪物
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                }
                break;
            case CompleteType.KillSpecifiedMonster:
                bool isKillTaskComplete = killsm_ctrl.DealWithMobDeath(_info.Refdata.Id);
                if (isKillTaskComplete)
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
            case CompleteType.SiegeMode:
                if (MonsterDeadNumber.Count == 0)
                {
                    MonsterDeadNumber.Add(0);
                }
                // A unit id listed twice in TargetIDs adds two to the count.
                for (int i = 0; i < stageData.TargetIDs.Count; i++)
                {
                    if (data.Id == stageData.TargetIDs[i])
                    {
                        MonsterDeadNumber[0]++;
                    }
                }
                // For example, TargetIDs [31, 32] completes once both units have died.
                if (MonsterDeadNumber[0] >= stageData.TargetIDs.Count)//当前死亡怪物等于目标怪物
                {
                    KillAllMonster();
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                }
                break;
            case CompleteType.DefenceMode:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;
            case CompleteType.RescueMode:
                if (IsAllDungeonProgressPass())
                {
                    StartCoroutine(ChangeCompletedToTrueAndDoTimeSlow(_info));
                    KillAllMonster();
                }
                break;

        }
    }
    /// <summary>
    /// Unknown ids count as not passed.
    /// </summary>
    private bool IsDungeonProgressPass(int _dungeonProgressID)
    {
        if (progressMgrDic.ContainsKey(_dungeonProgressID))
        {
            DungeonProgress t_mgr = progressMgrDic[_dungeonProgressID];
            return t_mgr.Passed;
        }
        return false;
    }

    /// <summary>
    /// True when every pre-trigger id of this trigger has passed; an empty PreTriggerIDs list opens
    /// at once. The id must be a key of progressMgrDic.
    /// </summary>
    public bool IsDungeonProgressCanOpen(int _dungeonProgressID)
    {
        TriggerData t_data = progressMgrDic[_dungeonProgressID].triggerData;
        IEnumerator t_enumerator = t_data.PreTriggerIDs.GetEnumerator();
        while (t_enumerator.MoveNext())
        {
            if (!IsDungeonProgressPass((int)t_enumerator.Current))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when every trigger id of the stage has a passed progress. With no trigger ids it
    /// returns true.
    /// </summary>
    protected virtual bool IsAllDungeonProgressPass()
    {
        for (int i = 0; i < stageData.triggerIds.Count; i++)
        {
            int id = stageData.triggerIds[i];
            if (!IsDungeonProgressPass(id))
            {
                return false;
            }
        }
        return true;
    }
    #endregion
    #region dungeon end
    public Boolean IsDungeonEnd
    {
        get

        {
            return isSendDungeonEnd;
        }
    }
    /// <summary>
    /// Reports the stage result to the server once per stage instance; later calls return at once.
    /// The star level is the number of finished star goals, so two finished goals send 2. On a
    /// loss, show time turns on and every actor stops pathfinding and stands before the same report
    /// is sent.
    /// </summary>
    public virtual void SendDungeonEnd(bool isWin)
    {
        if (isSendDungeonEnd == true)
        {
            return;
        }
        isSendDungeonEnd = true;
        if (starRatingIsFinish1 == true)
        {
            starLevel++;
        }
        if (starRatingIsFinish2 == true)
        {
            starLevel++;
        }
        if (starRatingIsFinish3 == true)
        {
            starLevel++;
        }
        if (isWin)
        {
            Stage_ProtoSender.Send_CustomPassResult(true, OnResp_CustomPassResult, isWin, starLevel, BattleMgr.GetAllPlayerBattleData());
        }
        else
        {
            InShowTime.Value = true;
            BattleMgr.GetAllActorList(actorInfoList);
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                ActorInfo j = actorInfoList[i];
                if (j.Actor.PathFindingAI != null && j.Actor.UsePathFinding)
                    j.Actor.PathFindingAI.Stop();
                j.Actor.Stand();

            }

            Stage_ProtoSender.Send_CustomPassResult(true, OnResp_CustomPassResult, isWin, starLevel, BattleMgr.GetAllPlayerBattleData());
        }
    }

    /// <summary>
    /// A success reply opens the settlement window with the unpacked result. OpNg logs and opens
    /// BattleFailureWin. OpOk and any other code do nothing.
    /// </summary>
    private void OnResp_CustomPassResult(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.CustomPassResult2Ok:
                NetClient.CustomPassResult2Ok l_inInfo = new NetClient.CustomPassResult2Ok();
                _protoRecv.UnPack(l_inInfo);

                BattleSettlementWinbiz l_param = new BattleSettlementWinbiz(l_inInfo);
                Singleton<UIWindowController>.Instance.OpenWindow("BattleSettlementWin", l_param);
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.LogError("服务端返回通关失败");
                Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null);
                break;
            case NetClient.InCodes.OpOk:
                break;
        }
    }
	#endregion
    /// <summary>
    /// Sets IsCompleted directly, skipping the last-hit sequence.
    /// </summary>
    public void FastDungeonPass()
    {
        IsCompleted.Value = true;
    }

    public CompleteType GetCompleteType()
    {
        return stageData.completeType;
    }

   #region Camera moveevent

    /// <summary>
    /// Per-frame countdown for a trigger camera move. When countTime drops below 0, the camera
    /// follows the main hero again with the move's damping, the damping is reset to 0.1 and the
    /// callback removes itself.
    /// </summary>
    private void AfterMoveCameraCallBack(float _deltaTimie)
    {
        if (IsMoveCamera)
        {
            countTime -= Time.deltaTime; 
            if (countTime < 0)
            {
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                OrbitFollowCameraCtrl.Instance.ChangeMoveTime(moveDampingDuration);
                moveDampingDuration = 0.1f;
                IsMoveCamera = false;
                countTime = 0f;
                GameTimer.Instance.UpdateCallBack.Del(AfterMoveCameraCallBack);
            }
        }
    }

    /// <summary>
    /// Per-frame countdown of the boss show length. When it runs out it restores AI, points the
    /// camera at the main hero and leaves boss show. A follow-camera show then stops
    /// ShowdestDistance and restores the saved distance, angle and offset. A roam-camera show
    /// resets timeScale to 1, closes BossShowWin and returns camera control. Finally the callback
    /// removes itself and stops BossShow.
    /// </summary>
    private void AfterBossShowCallBack(float _deltaTimie)
    {
        if (IsMoveCamera)
        {
            bossshowtime -= Time.deltaTime;
            if (bossshowtime < 0)
            {
                RestoreAllAI();
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                moveDampingDuration = 0.1f;
                IsMoveCamera = false;
                bossshowtime = 0f;
                ExitBossShow();
                OrbitFollowCameraCtrl.Instance.ChangeMoveTime(moveDampingDuration);
                if (showCamerOpen == false)
                {
                    StopCoroutine("ShowdestDistance");
                    OrbitFollowCameraCtrl.Instance.destDistance = showoriginaldestDistance;
                    OrbitFollowCameraCtrl.Instance.destCameraRotUp = showa;
                    OrbitFollowCameraCtrl.Instance.offset = bossshowoffset;
                }
                else
                {
                    Time.timeScale = 1.0f;
                    Singleton<UIWindowController>.Instance.CloseWindow("BossShowWin");
                    Singleton<CameraRoamMgr>.Instance.CameraCtrl();

                }
                GameTimer.Instance.UpdateCallBack.Del(AfterBossShowCallBack);
                StopCoroutine("BossShow");
                
            }
        }
    }

    /// <summary>
    /// Ends movie mode when the PlayAnimation countdown drops below 0, then removes itself.
    /// </summary>
    private void AfterPlayAnimation(float _deltaTimie)
    {
        if (IsPlayAnimation)
        {
            countTime -= Time.deltaTime;
            if (countTime < 0)
            {
                IsPlayAnimation = false;
                countTime = 0f;
                GameTimer.Instance.UpdateCallBack.Del(AfterPlayAnimation);
                ExitMovieMode();
            }
        }
    }

    IEnumerator ShowSpecialMonster(string _EventContent)
    {
        yield return new WaitForSeconds(0.5f);
    }
    /// <summary>
    /// Boss introduction driven by comma-separated content. Index 0 chooses the roam camera (1) or
    /// the follow camera, 1 is the show length and 2 an animation for the boss. Index 3 is a roam
    /// clip, or for the follow camera a delay before BossShowWin opens. 4 and 5 are the camera up
    /// angle and distance. The boss unit id sits at index 4 when there are exactly six values,
    /// otherwise at index 6.
    /// </summary>
    protected virtual IEnumerator BossShow(string _EventContent)
    {
        while (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            yield return null;
        }

        Boolean IsNeedOpenTpsCamera = false;
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false);
            IsNeedOpenTpsCamera = true;
        }

        string[] s = _EventContent.Split(',');
        BattleMgr.GetAllActorList(actorInfoList);
        int unitId = 0;
        // With six values, index 4 serves both as the unit id and as the camera angle read later.
        if (s.Length == 6)
        {
            unitId = int.Parse(s[4]);
        }
        else
        {
            unitId = int.Parse(s[6]);
        }

        Boolean IsInNovice = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice;


        // Outside novice dungeons the boss is matched by unit data id, inside them by instance id.
        // If several actors match, the last one in the list wins.
        for (int j = 0; j < actorInfoList.Count; j++)
        {
            if (!IsInNovice)
            {
                if (actorInfoList[j].UserData != null)
                { UnitData _data = actorInfoList[j].UserData as UnitData; if (_data.Id == unitId) { CurBoss = actorInfoList[j]; } }
            }
            else
            {
                if (actorInfoList[j].InstId == unitId)
                {
                    CurBoss = actorInfoList[j];
                }
            }

           
            
        }
        // The show is dropped when no boss is known or it is already dead.
        if (CurBoss == null || CurBoss.IsDead())
        {
            yield break;
        }
        // Non-Boss units wait 2 seconds before the show and Boss units wait 1, except in novice
        // dungeons, which start at once.
        float Delaytime = CurBoss.ActorType != EActorType.Boss ?2f :1f;
        if (stageData.dungeonType!= EDungeonType.Novice)
        {
             yield return new WaitForSeconds(Delaytime);
        }
       
        EnterBossShow();
        // A show length arms the countdown that AfterBossShowCallBack runs each frame.
        if (s[1] != string.Empty)
        {
            bossshowtime = float.Parse(s[1]);
            IsMoveCamera = true;
        }
        GameTimer.Instance.UpdateCallBack.Add(AfterBossShowCallBack, false);
        if (s[0] != string.Empty)
        {
            showCamerOpen = int.Parse(s[0]) == 1 ? true : false;
        }
        if (s[2] != string.Empty)
        {
            CurBoss.PushAct(ActionCmd.Play(s[2]));
        }

        if (showCamerOpen == true)
        {
            if (s[3] != string.Empty)
            {
                Singleton<CameraRoamMgr>.Instance.PlayBossShow(s[3]);
            }
        }
        else
        {
            SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(
            RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"),
            RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount"));

            if (CurBoss != null && CurBoss.Actor != null)
            {
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(CurBoss.Actor.transform, true);
            }
            // The follow camera's distance, up angle and offset are saved after retargeting, so
            // AfterBossShowCallBack can restore them.
            showoriginaldestDistance = OrbitFollowCameraCtrl.Instance.destDistance;
            showa = OrbitFollowCameraCtrl.Instance.destCameraRotUp;
            bossshowoffset = OrbitFollowCameraCtrl.Instance.offset;
            OrbitFollowCameraCtrl.Instance.Apply();
            
            if (s.Length > 4)
            {
                if (s[4] != string.Empty)
                {
                    bossshowa = float.Parse(s[4]);
                    // A given angle also raises the camera offset by 0.25 on y.
                    OrbitFollowCameraCtrl.Instance.offset = OrbitFollowCameraCtrl.Instance.offset + new Vector3(0, 0.25f, 0);
                }
            }
            if (s.Length > 5)
            {
                if (s[5] != string.Empty)
                {
                    // A given distance starts ShowdestDistance, which holds the angle and distance
                    // every frame until AfterBossShowCallBack stops it.
                    bossshowdis = float.Parse(s[5]);
                    OrbitFollowCameraCtrl.Instance.ChangeMoveTime(1f);
                    StartCoroutine("ShowdestDistance");
                }
            }
            if (s.Length > 3)
            {
                if (s[3] != string.Empty)
                {
                    float BossNameTime = float.Parse(s[3]);
                    yield return new WaitForSeconds(BossNameTime);
                    Singleton<UIWindowController>.Instance.OpenWindow("BossShowWin");
                }
            }
        }

        // The TPS camera comes back only if it was on before the show.
        if (IsNeedOpenTpsCamera && !isUsingTpsCamera)
            UseTpsCamera(true);
    }

    /// <summary>
    /// Never ends by itself; it must be stopped by name.
    /// </summary>
    IEnumerator ShowdestDistance()
    {
        while (true)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = bossshowdis;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = bossshowa;
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
            yield return null;
        }
    }

    /// <summary>
    /// Collects the living heroes once, main hero first, with their AI control off. Then it frames
    /// the camera and plays the victory show; a second Victory message reuses the same list.
    /// </summary>
    protected virtual void OnVictory(params object[] _objs)
    {
        if (NowPlay.Count == 0)
        {
            Actorsecond = Singleton<PlayerMgr>.Instance.GetSecondHero();
            Actorthird = Singleton<PlayerMgr>.Instance.GetThirdHero();
            actor = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (actor != null && actor.ActorData != null && !actor.ActorData.IsDead())
            {
                actor.EnableAIControl(false);
                NowPlay.Add(actor);
            }
            if (Actorsecond != null && Actorsecond.ActorData != null && !Actorsecond.ActorData.IsDead())
            {
                Actorsecond.EnableAIControl(false);
                NowPlay.Add(Actorsecond);
            }
            if (Actorthird != null && Actorthird.ActorData != null && !Actorthird.ActorData.IsDead())
            {
                Actorthird.EnableAIControl(false);
                NowPlay.Add(Actorthird);
            }
        }
        OrbitFollowCameraCtrl.Instance.VictoryCheckOcclusion();
        Show();
    }

    /// <summary>
    /// 胜利表现：摄像机对准主角，队友走到站位后播放胜利动作
    /// </summary>
    private void Show()
    {
        // Camera timings come from RefGeneral and default to 0. The camera follows the main hero
        // only outside AsyncBattle and while that hero is alive.
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(RefGeneral.GetFloatValue("VictoyToActorPosTime", 0));
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle && actor != null && actor.ActorData != null && !actor.ActorData.IsDead())
        {
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor.transform);
        }
        OrbitFollowCameraCtrl.Instance.rotDampingDuration = RefGeneral.GetFloatValue("VictoyToActorRotTime", 0);
        OrbitFollowCameraCtrl.Instance.zoomDampingDuration = RefGeneral.GetFloatValue("VictoyToActorZoomTime", 0);
        OrbitFollowCameraCtrl.Instance.destDistance = RefGeneral.GetFloatValue("VictoyDestDistance", 0);
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = RefGeneral.GetFloatValue("VictoyDestCameraRotUp", 0);
        // The quaternion's starting values are replaced by the eulerAngles set below. The stand
        // rotation faces away from the camera side angle, so side 30 gives a yaw of -150 degrees.
        Quaternion t_rotation = new Quaternion(0f, 1f, 0f, 0f);
        t_rotation.eulerAngles = new Vector3(0f, OrbitFollowCameraCtrl.Instance.destCameraRotSide - 180f, 0f);
        // Every hero drops its commands and summons, recovers its colour and stands. The first
        // plays Victory in place; the others walk to a stand slot around it and play Victory once
        // they arrive.
        for (int i = 0; i < NowPlay.Count; i++)
        {
            NowPlay[i].ActionController.ClearCommand();
            NowPlay[i].PushAct(ActionCmd.Stand());
            NowPlay[i].ActorData.SummonMgr.ClearAllSummon();
            NowPlay[i].RecoverColour();
            if (i == 0)
            {
                NowPlay[i].PushAct(ActionCmd.Victory());
            }
            else
            {
                // The slot from GetStandPos with radius 2 is passed through GetNearestPosition
                // with the hero's radius.
                Vector3 t_standPos = PF.MovingObject.GetNearestPosition(NowPlay[i].Position, GetStandPos(NowPlay[0].Position, t_rotation, i, 2f), NowPlay[i].ActorRadius, false);
                NowPlay[i].UsePathFinding = true;
                ActionCmd t_cmd = ActionCmd.TrackingPositionStand(t_standPos, NowPlay[i].ActorRadius + NowPlay[i].SkinWidth);
                t_cmd.waitForFinish = true;
                NowPlay[i].PushAct(t_cmd);
                NowPlay[i].PushAct(ActionCmd.Victory());
            }
        }
    }

    /// <summary>
    /// Slot 0 has no offset, slot 1 sits back-left, slot 2 back-right, and any other slot two units
    /// straight back. The offset is rotated and scaled by the radius; for slot 1, radius 2 and no
    /// rotation it is (-2, 0, -2).
    /// </summary>
    public Vector3 GetStandPos(Vector3 _startPos, Quaternion _rotaion, int _standId, float _standRadius)
    {
        Vector3 t_offset;
        switch (_standId)
        {
            case 0:
                t_offset = Vector3.zero;
                break;
            case 1:
                t_offset = Vector3.left + Vector3.back;
                break;
            case 2:
                t_offset = Vector3.right + Vector3.back;
                break;
            default:
                t_offset = Vector3.back + Vector3.back;
                break;
        }
        return _startPos + _rotaion * t_offset * _standRadius;
    }

    /// <summary>
    /// Freezes the fight for a cutscene: show time turns on, every actor stops pathfinding and
    /// coroutines and stands, and the UI camera shuts. ExitMovieMode undoes the show time and
    /// camera.
    /// </summary>
    public void EnterMovieMode()
    {
        InShowTime.Value = true;
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo j = actorInfoList[i];
            if (j.Actor.PathFindingAI != null && j.Actor.UsePathFinding)
                j.Actor.PathFindingAI.Stop();
            j.Actor.StopAllCo();
            j.Actor.Stand();
        }
        CameraManager.ShutUICamera();
    }

    /// <summary>
    /// Clears every actor except the protect NPC and shuts the UI camera.
    /// </summary>
    public void VicotyMode()
    {
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo j = actorInfoList[i];
            if (protect_npc != null && j == protect_npc)
            {
                continue;
            }
            j.Clear();
        }
        CameraManager.ShutUICamera();
    }

    /// <summary>
    /// Stops pathfinding and AI for every actor and makes all but CurBoss stand. Only the 2D UI
    /// camera is shut.
    /// </summary>
    public void EnterBossShow()
    {
        InShowTime.Value = true;
        IsInBossShow = true;
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            ActorInfo j = actorInfoList[i];
            if (j.Actor.PathFindingAI != null && j.Actor.UsePathFinding)
                j.Actor.PathFindingAI.Stop();
            j.Actor.EnableAIControl(false);
            if (j.InstId == CurBoss.InstId)
            {
                continue;
            }
            j.Actor.Stand();
        }
        CameraManager.Shut2DUICamera();
    }

    public void ExitBossShow()
    {
        IsInBossShow = false;
        InShowTime.Value = false;
        CameraManager.Open2DUICamera();
        Singleton<UIWindowController>.Instance.CloseWindow("BossShowWin");
    }

    /// <summary>
    /// Gives AI back to every actor except the main hero, whose AI follows the auto fire setting.
    /// </summary>
    public void RestoreAllAI()
    {
        BattleMgr.GetAllActorList(actorInfoList);
        for (int i = 0; i < actorInfoList.Count; i++)
        {
            if (actorInfoList[i] != Singleton<PlayerMgr>.Instance.GetMainHero().ActorData)
            {
                actorInfoList[i].Actor.EnableAIControl(true);
            }
        }
        Singleton<PlayerMgr>.Instance.GetMainHero().EnableAIControl(Singleton<AutoFightMgr>.Instance.IsAutoFire);
    }

    public void ExitMovieMode()
    {
        InShowTime.Value = false;
        CameraManager.OpenUICamera();
    }

    /// <summary>
    /// Waits out any team skill, enters movie mode and waits 0.5 seconds. Content is
    /// "doorId;timings". With three or more values, index 3 is read too, so four are needed:
    /// "4;1.5;0.5;0.2" gives countTime 2, move time 0.5, return damping 0.2 and movie mode ending
    /// after 3.2 seconds. With two values countTime is index 1, and MoveCameraEnd is not started.
    /// </summary>
    IEnumerator MoveCamera(string _EventContent)
    {
        if(NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            while(NewTeamSkillMgr.Instance.TeamSkillCasting)
            {
                yield return null;
            }
        }
        EnterMovieMode();
        yield return new WaitForSeconds(0.5f);

        GameTimer.Instance.UpdateCallBack.Add(AfterMoveCameraCallBack, false);
        string[] s = _EventContent.Split(';');
        if (s.Length > 2)
        {
            countTime = float.Parse(s[1]) + float.Parse(s[2]);
            MoveCameraCountTime = float.Parse(s[1]) + float.Parse(s[2]) + float.Parse(s[3]);
            moveDampingDuration = float.Parse(s[3]);//move 阻尼
            StartCoroutine(MoveCameraEnd());
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(float.Parse(s[2]));
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(DoorDic[int.Parse(s[0])].transform);
            IsMoveCamera = true;
        }
        else
        {
                countTime = float.Parse(s[1]);
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(DoorDic[int.Parse(s[0])].transform);
                IsMoveCamera = true;
        }
    }

    IEnumerator MoveCameraEnd()
    {
        yield return new WaitForSeconds(MoveCameraCountTime+1);
        OrbitFollowCameraCtrl.Instance.ChangeMoveTime(0.1f);
        ExitMovieMode();
    }

    /// <summary>
    /// The door opens one second after the event runs, on top of the event's own PreTime.
    /// </summary>
    IEnumerator OpenDoorAfterWait(string _doorID)
    {
        yield return new WaitForSeconds(1f);
        OpenDoor(int.Parse(_doorID));
    }

    /// <summary>
    /// Kills all enemies after _waitTime seconds.
    /// </summary>
    IEnumerator KillMonster(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        KillAllMonster();
    }

    /// <summary>
    /// Per-frame countdown that ends movie mode and removes itself.
    /// </summary>
    private void MovieMode(float _deltaTimie)
    {
        movieMode_countTime -= Time.deltaTime;
        if (movieMode_countTime < 0)
        {
            ExitMovieMode();
            GameTimer.Instance.UpdateCallBack.Del(MovieMode);
            movieMode_countTime = 0;
        }
    }
    #endregion

    #region openbonfire
    /// <summary>
    /// Activates the box of the first breakable with the given unit id; later matches are left
    /// alone.
    /// </summary>
    private void Bonfire(int _unitID)
    {
        for (int i = 0; i < breakableList.Count; i++)
        {
            if (breakableList[i].UnitID == _unitID)
            {
                breakableList[i].SetBoxbActive(true);
                break;
            }
        }
    }

    #endregion
    #region アイコンを予め読む
    /// <summary>
    /// Loads hit event info for normal attacks, moba skills and rage skills, and for the offsetting
    /// and team skills when nonzero. Skill icons are also loaded for moba, rage and offsetting
    /// skills.
    /// </summary>
    public void PreLoadAllSkillHitEvent(RefActor _ref_data)
    {
        for (int i = 0; i < _ref_data.normalAttack.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.normalAttack[i]);
        }

        for (int i = 0; i < _ref_data.mobaSkillIds.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.mobaSkillIds[i]);
            LoadSkillIcon(_ref_data.Id, _ref_data.mobaSkillIds[i]);
        }

        for (int i = 0; i < _ref_data.RageSkill_1_Ids.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.RageSkill_1_Ids[i]);
            LoadSkillIcon(_ref_data.Id, _ref_data.RageSkill_1_Ids[i]);
        }

        if (_ref_data.OffsettingSkillId != 0)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.OffsettingSkillId);
            LoadSkillIcon(_ref_data.Id, _ref_data.OffsettingSkillId);
        }

        if (_ref_data.TeamSkillId != 0)
        {
            Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_ref_data.TeamSkillId);
        }
    }

    /// <summary>
    /// Only actor ids 100 to 199 load icons, looked up by the skill id as a string.
    /// </summary>
    private void LoadSkillIcon(int actorId, int skillId)
    {
        //no hero do not preload skill icon
        if (actorId > 99 && actorId < 200)
        {
            RefIcon r_clearRefIcon = RefIcon.GetRefData(skillId.ToString());
            if (!string.IsNullOrEmpty(r_clearRefIcon.SpriteName))
            {
                Singleton<LocalAssetMgr>.Instance.Load_UISprite(r_clearRefIcon.AtlasName, r_clearRefIcon.SpriteName);
            }

        }
    }
    #endregion

    #region showMode

    /// <summary>
    /// Per-frame countdown that turns show time off and removes itself.
    /// </summary>
    private void ChangeShowTimeToFalse(float _deltaTimie)
    {
        showTimeMode_countTime -= Time.deltaTime;
        if (showTimeMode_countTime < 0)
        {
            showTimeMode_countTime = 0;
            InShowTime.Value = false;
            GameTimer.Instance.UpdateCallBack.Del(ChangeShowTimeToFalse);
        }
    }

    #endregion

    #region Trigger Event private method

    /// <summary>
    /// 等待触发事件的前置时间后执行该事件
    /// </summary>
    /// <param name="_EventData"></param>
    /// <returns></returns>
    private IEnumerator WaitTimeAndDoEvent(TriggerEventData _EventData)
    {
        // An empty PreTime still waits one frame before the event runs.
        if (_EventData.PreTime != null && _EventData.PreTime != string.Empty)
        {
            yield return new WaitForSeconds(float.Parse(_EventData.PreTime));
        }
        else
        {
            yield return null;
        }

        // The format of EventContent depends on the event type; the numeric ones are parsed with
        // Parse, which throws on malformed content.
        switch (_EventData.EventType)
        {
            case TriggerEventType.ChangeTime:
                if (m_TimeShiftManager)
                {
                    m_TimeShiftManager.TimeShift_Playing(int.Parse(_EventData.EventContent), true);
                }
                break;
            case TriggerEventType.CloseDoor:
                CloseDoor(int.Parse(_EventData.EventContent));
                break;
            case TriggerEventType.MoveCamera:
                StartCoroutine(MoveCamera(_EventData.EventContent));
                break;
            case TriggerEventType.OpenDoor:
                StartCoroutine(OpenDoorAfterWait(_EventData.EventContent));
                break;
            case TriggerEventType.BossShow:
                StartCoroutine("BossShow", _EventData.EventContent);
                break;
            // Content is "clip;seconds". Movie mode ends through AfterPlayAnimation once the
            // seconds run out.
            case TriggerEventType.PlayAnimation:

                EnterMovieMode();
                GameTimer.Instance.UpdateCallBack.Add(AfterPlayAnimation, false);
                string[] playAnimationEventContent = _EventData.EventContent.Split(';');

                countTime = float.Parse(playAnimationEventContent[1]);
                Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(playAnimationEventContent[0]);
                IsPlayAnimation = true;
                break;
            case TriggerEventType.KillMonster:
                StartCoroutine(KillMonster(float.Parse(_EventData.EventContent)));
                break;
            case TriggerEventType.AddHP:
                TeamAddHP(_EventData.EventContent);
                break;
            case TriggerEventType.Bonfire:
                Bonfire(int.Parse(_EventData.EventContent));
                break;
            case TriggerEventType.MovieMode:
                EnterMovieMode();
                movieMode_countTime = float.Parse(_EventData.EventContent);
                GameTimer.Instance.UpdateCallBack.Add(MovieMode, false);
                break;
            case TriggerEventType.MapTriggerPrompt:
                MsgSender.SendMsg(SendType.MapTriggerPrompt, _EventData.EventContent);
                break;
            // Actors are stopped only when auto fire is off; show time ends after the given
            // seconds in either case.
            case TriggerEventType.ShowTimeMode:
                InShowTime.Value = true;
                showTimeMode_countTime = float.Parse(_EventData.EventContent);
                if (!Singleton<AutoFightMgr>.Instance.IsAutoFire)
                {
                    BattleMgr.GetAllActorList(actorInfoList);
                    for (int i = 0; i < actorInfoList.Count; i++)
                    {
                        ActorInfo j = actorInfoList[i];
                        if (j.Actor.PathFindingAI != null && j.Actor.UsePathFinding)
                            j.Actor.PathFindingAI.Stop();
                        j.Actor.StopAllCo();
                        j.Actor.Stand();
                    }
                }
                GameTimer.Instance.UpdateCallBack.Add(ChangeShowTimeToFalse, false);
                break;
            case TriggerEventType.SetBGM:
                SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(_EventData.EventContent);
                break;
            case TriggerEventType.ShowSpecialMonster:
                StartCoroutine("ShowSpecialMonster", _EventData.EventContent);
                break;
            // Content is "x;y;z". The second hero is placed 2 units along +x and the third 2 units
            // along -x.
            case TriggerEventType.ChangePlayerPosition:
                string[] position = _EventData.EventContent.Split(';');
                Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
                Player secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
                Player thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
                if (hero)
                {
                    hero.gameObject.transform.position = new Vector3(float.Parse(position[0]), float.Parse(position[1]), float.Parse(position[2]));
                    OrbitFollowCameraCtrl.Instance.Apply();
                }
                if (secondHero)
                {
                    secondHero.gameObject.transform.position = new Vector3(float.Parse(position[0]) + 2.0f, float.Parse(position[1]), float.Parse(position[2]));
                }
                if (thirdHero)
                {
                    thirdHero.gameObject.transform.position = new Vector3(float.Parse(position[0]) - 2.0f, float.Parse(position[1]), float.Parse(position[2]));
                }
                break;

            case TriggerEventType.UseTpsCamera:
                if (!isUsingTpsCamera)
                    UseTpsCamera(true);
                break;
            // Only scene buff ids listed in the stage are spawned.
            case TriggerEventType.SceneBuff:
                if (stageData.sceneBuffIdList.Contains(int.Parse(_EventData.EventContent)))
                {
                    this.RefreshSceneBuff(int.Parse(_EventData.EventContent));
                }
                break;
        }
    }
    /// <summary>
    /// Heals each present hero by its max HP and plays the given effect on them when a name is
    /// passed.
    /// </summary>
    private void TeamAddHP(string _effectName = null)
    {
        Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (hero)
        {
            hero.ActorData.HealBySelf(hero.ActorData.Properties.MaxHp.Value);
            if (_effectName != null)
            {
                Singleton<SFXPlay>.Instance.Play(hero.gameObject, _effectName);
            }
        }

        hero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (hero)
        {
            hero.ActorData.HealBySelf(hero.ActorData.Properties.MaxHp.Value);
            if (_effectName != null)
            {
                Singleton<SFXPlay>.Instance.Play(hero.gameObject, _effectName);
            }
        }

        hero = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (hero)
        {
            hero.ActorData.HealBySelf(hero.ActorData.Properties.MaxHp.Value);
            if (_effectName != null)
            {
                Singleton<SFXPlay>.Instance.Play(hero.gameObject, _effectName);
            }
        }

    }
    #endregion

    /// <summary>
    /// Looks up the event row and runs it after its PreTime.
    /// </summary>
    public void ExecuteTriggerEvent(int EventID)
    {
        EventData = TriggerEventData.GetRefData(EventID);
        StartCoroutine(WaitTimeAndDoEvent(EventData));
    }
    #region 星级达成控制器
    /// <summary>
    /// 初始化三个达成星级的目标
    /// </summary>
    protected void InitAllStarRatingController()
    {
        // Without a challenge no star goals are created.
        if (challenge == null)
        {
            return;
        }

        //Star1
        InitStarRatingController(challenge.Star_1_Type, challenge.Star_1_Condition, 1);
        //Star2
        InitStarRatingController(challenge.Star_2_Type, challenge.Star_2_Condition, 2);
        //Star3
        InitStarRatingController(challenge.Star_3_Type, challenge.Star_3_Condition, 3);
    }
    /// <summary>
    /// 初始化各种目标
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_condition"></param>
    /// <param name="_index"></param>
    protected void InitStarRatingController(StageStarRatingType _type, string _condition, int _index)
    {
        // Each goal gets its own child object under the stage, and the star index 1 to 3 is passed
        // to its Init.
        GameObject go = new GameObject();
        go.transform.SetParent(gameObject.transform);
        switch (_type)
        {
            case StageStarRatingType.KillAll:
                StarRatingController_KillAll t_ctrl2 = UGUITool.AddMissingComponent<StarRatingController_KillAll>(go);
                t_ctrl2.Init(this, _index);
                break;
            case StageStarRatingType.DefendTargetHP:
                StarRatingController_DefendTargetHP t_ctrl3 = UGUITool.AddMissingComponent<StarRatingController_DefendTargetHP>(go);
                t_ctrl3.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.KillBoss:
                StarRatingController_KillBoss t_ctrl4 = UGUITool.AddMissingComponent<StarRatingController_KillBoss>(go);
                t_ctrl4.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.LimitTime:
                StarRatingController_LimitTime t_ctrl5 = UGUITool.AddMissingComponent<StarRatingController_LimitTime>(go);
                t_ctrl5.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.PlayerHP:
                StarRatingController_PlayerHP t_ctrl6 = UGUITool.AddMissingComponent<StarRatingController_PlayerHP>(go);
                t_ctrl6.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.PlayerSurvive:
                StarRatingController_PlayerSurvive t_ctrl7 = UGUITool.AddMissingComponent<StarRatingController_PlayerSurvive>(go);
                t_ctrl7.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.SiegeMode:
                StarRatingController_SiegeMode t_ctrl8 = UGUITool.AddMissingComponent<StarRatingController_SiegeMode>(go);
                t_ctrl8.Init(this, _index);
                break;
            case StageStarRatingType.UseComboKillBoss:
                StarRatingController_UseComboKillBoss t_ctrl9 = UGUITool.AddMissingComponent<StarRatingController_UseComboKillBoss>(go);
                t_ctrl9.Init(this, _index);
                break;
            case StageStarRatingType.CollectItem:
                StarRatingController_CollectItem t_ctrl10 = UGUITool.AddMissingComponent<StarRatingController_CollectItem>(go);
                // CollectItem, UseSkillKillBoss and RescueTargetCount take "a;b" and skip Init
                // when there are fewer than two parts. ProtectTargetHP reads only the second part.
                string[] _arr1 = _condition.Split(';');
                if (_arr1.Length >= 2)
                {
                    t_ctrl10.Init(this, _index, int.Parse(_arr1[0]), int.Parse(_arr1[1]));
                }
                break;
            case StageStarRatingType.BreakBox:
                StarRatingController_BreakBox t_ctrl11 = UGUITool.AddMissingComponent<StarRatingController_BreakBox>(go);
                t_ctrl11.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.UseSkillKillBoss:
                StarRatingController_UseSkillKillBoss t_ctrl12 = UGUITool.AddMissingComponent<StarRatingController_UseSkillKillBoss>(go);
                string[] _arr2 = _condition.Split(';');
                if (_arr2.Length >= 2)
                {
                    t_ctrl12.Init(this, _index, int.Parse(_arr2[0]), int.Parse(_arr2[1]));
                }
                break;
            case StageStarRatingType.UseHeroKillBoss:
                StarRatingController_UseHeroKillBoss t_ctrl13 = UGUITool.AddMissingComponent<StarRatingController_UseHeroKillBoss>(go);
                t_ctrl13.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.UseHeroPassDungeon:
                StarRatingController_UseHeroPassDungeon t_ctrl14 = UGUITool.AddMissingComponent<StarRatingController_UseHeroPassDungeon>(go);
                t_ctrl14.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.RescueTargetCount:
                StarRatingController_RescueTargetCount t_ctrl15 = UGUITool.AddMissingComponent<StarRatingController_RescueTargetCount>(go);
                string[] _arr3 = _condition.Split(';');
                if (_arr3.Length >= 2)
                {
                    t_ctrl15.Init(this, _index, int.Parse(_arr3[0]), int.Parse(_arr3[1]));
                }
                break;
            case StageStarRatingType.ProtectTargetHP:
                StarRatingController_ProtectTargetHP t_ctrl16 = UGUITool.AddMissingComponent<StarRatingController_ProtectTargetHP>(go);
                string[] _arr4 = _condition.Split(';');
                t_ctrl16.Init(this, _index, int.Parse(_arr4[1]));
                break;
            case StageStarRatingType.KillBossInInterceptMode:
                StarRatingController_KillBossInInterceptMode t_ctrl17 = UGUITool.AddMissingComponent<StarRatingController_KillBossInInterceptMode>(go);
                t_ctrl17.Init(this, _index);
                break;
            case StageStarRatingType.HeroHurtByTrap:
                StarRatingController_HeroHurtByTrap t_ctrl18 = UGUITool.AddMissingComponent<StarRatingController_HeroHurtByTrap>(go);
                t_ctrl18.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.CompleteStage:
                StarRatingController_CompleteStage t_ctrl19 = UGUITool.AddMissingComponent<StarRatingController_CompleteStage>(go);
                t_ctrl19.Init(this, _index);
                break;
            case StageStarRatingType.SaveNPC:
                StarRatingController_SaveNPC t_ctrl20 = UGUITool.AddMissingComponent<StarRatingController_SaveNPC>(go);
                t_ctrl20.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.GetSceneBuff:
                StarRatingController_GetSceneBuff t_ctrl21 = UGUITool.AddMissingComponent<StarRatingController_GetSceneBuff>(go);
                t_ctrl21.Init(this, _index, int.Parse(_condition));
                break;
            case StageStarRatingType.TowerSurvive:
                StarRatingController_TowerSurvive t_ctrl22 = UGUITool.AddMissingComponent<StarRatingController_TowerSurvive>(go);
                t_ctrl22.Init(this, _index);
                break;
        }
    }
    /// <summary>
    /// 广播英雄死亡，供星级判定使用
    /// </summary>
    public void CheckActorDeathForStarRating()
    {
        // Broadcasts HeroDeath for listeners such as the star goals.
        MsgSender.SendMsg(SendType.HeroDeath);
    }
    #endregion
    #region Advanced-Drop
    /// <summary>
    /// Builds the drop pools from the challenge. Boss rewards are copied, and the gold pool starts
    /// at challenge.Gold plus any gold rewards. Every other reward becomes one item id per unit of
    /// quantity, so 2 of item 501 adds [501, 501]. The per-unit shares then come from the stage's
    /// unit count.
    /// </summary>
    private void DealWhitRewardsInfo(List<NetClient.OtherItem2> _rewards)
    {
        if (challenge == null) { return; }
        Boss_Reward.AddRange(Singleton<StageInfoMgr>.Instance.Boss_Reward);
        Glod_total = challenge.Gold;
        for (int i = 0; i < _rewards.Count; i++)
        {
            RefUniformItem t_RefUniformItem = RefUniformItem.GetRefdata(_rewards[i]._item_id);
            if (t_RefUniformItem.ItemType == ItemType.Gold)
            {
                Glod_total += (int)_rewards[i]._quantity;
            }
            else
            {
                Item_total += (int)_rewards[i]._quantity;
                for (int j = 0; j < _rewards[i]._quantity; j++)
                {
                    Mob_Item_Reward.Add((int)_rewards[i]._item_id);
                }
            }
        }

        EachMobCanGetGlod = (int)Math.Ceiling((float)Glod_total / (float)stageData.unitDataIds.Count);
        EachMobCanGetItem = (float)Item_total / (float)stageData.unitDataIds.Count;
    }

    /// <summary>
    /// Rolls a gold drop with probability MonsterDropGlodProbability. The amount is Random.Range(5,
    /// share * (int)(1 / probability)) with the upper bound excluded, so share 11 and probability
    /// 0.25 give 5 to 43. An item drops with probability EachMobCanGetItem, and one copy of the
    /// chosen id leaves the pool.
    /// </summary>
    private void DoMobDrop(Actor _actor)
    {
        if (Glod_total == 0) {  } 
        else
        {
            float t_goldRoll = UnityEngine.Random.Range(0f, 1f);
            if (t_goldRoll <= RefGeneral.GetFloatValue("MonsterDropGlodProbability"))
            {
                int t_goldAmount = UnityEngine.Random.Range((5), (EachMobCanGetGlod * ((int)((1 / RefGeneral.GetFloatValue("MonsterDropGlodProbability"))))));
                // When the roll would take the pool to zero or below, the rest of the pool drops.
                // The pool is then emptied.
                if (Glod_total - t_goldAmount > 0)
                {
                    Glod_total -= t_goldAmount;
                    ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2, _actor.Position.z), (int)ItemType.Gold, t_goldAmount);
                    MsgSender.SendMsg(SendType.DungeonItemDrop, (int)ItemType.Gold, t_goldAmount);
                }
                else
                {
                    t_goldAmount = Glod_total;
                    Glod_total = 0;
                    ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2, _actor.Position.z), (int)ItemType.Gold, t_goldAmount);
                    MsgSender.SendMsg(SendType.DungeonItemDrop, (int)ItemType.Gold, t_goldAmount);
                }
            }
        }
        //掉怪物的物品奖励
        if (Mob_Item_Reward.Count == 0) { }
        else
        {
            // A share above 1 makes every roll pass while items remain.
            float t_itemRoll = UnityEngine.Random.Range(0f, 1f);
            if (t_itemRoll <= EachMobCanGetItem)
            {
                int t_itemIndex = UnityEngine.Random.Range(0, Mob_Item_Reward.Count);
                ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y +_actor.GetHeight() / 2, _actor.Position.z), Mob_Item_Reward[t_itemIndex], 1);
                MsgSender.SendMsg(SendType.DungeonItemDrop, Mob_Item_Reward[t_itemIndex], 1);
                Mob_Item_Reward.Remove(Mob_Item_Reward[t_itemIndex]);
            }
        }
    }

    /// <summary>
    /// Sends the extra drop request only once per stage and remembers where to spawn the result.
    /// </summary>
    public void DoExtraDrop(Vector3 _pos)
    {
        if (isExtraDrop)
            return;
        ExtraDropPos = _pos;
        isExtraDrop = true;
        Stage_ProtoSender.Send_CustomPassExtraDrop(challenge.id, OnResp_CustomPassExtraDrop);
    }

    /// <summary>
    /// Only a CustomPassExtraDropOk reply spawns items.
    /// </summary>
    private void OnResp_CustomPassExtraDrop(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.CustomPassExtraDropOk:
                NetClient.CustomPassExtraDropOk l_inInfo = new NetClient.CustomPassExtraDropOk();
                _protoRecv.UnPack(l_inInfo);
                ExtraDropCallBack(l_inInfo._drop);
                break;
            case NetClient.InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// Each returned item drops at the position saved by DoExtraDrop.
    /// </summary>
    private void ExtraDropCallBack(List<NetClient.OtherItem2> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            ItemDropManager.DropItem(ExtraDropPos, _list[i]._item_id, (int)_list[i]._quantity);
        }
    }

    /// <summary>
    /// Drops all boss rewards, every item left in the mob pool and the remaining gold at the
    /// actor's mid-height. The pools themselves are left unchanged.
    /// </summary>
    private void DoBossDrop(Actor _actor)
    {
        //代奖励
        for (int i = 0; i < Boss_Reward.Count; i++)
        {
            ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2, _actor.Position.z), Boss_Reward[i]._item_id, (int)Boss_Reward[i]._quantity);
        }

        //还有怪物物品奖励
        if (Mob_Item_Reward.Count > 0)
        {
            for (int j = 0; j < Mob_Item_Reward.Count; j++)
            {
                ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2, _actor.Position.z), Mob_Item_Reward[j], 1);
            }
        }

        //还有怪物魂晶奖励
        if (Glod_total > 0)
        {
            ItemDropManager.DropItem(new Vector3(_actor.Position.x, _actor.Position.y + _actor.GetHeight() / 2, _actor.Position.z), (int)ItemType.Gold, Glod_total);
        }
    }

    /// <summary>
    /// Same gold roll as DoMobDrop at a given position, without item drops or drop messages.
    /// </summary>
    public void DoBreakableDrop(Vector3 _pos)
    {
        if (Glod_total == 0){ } 
        else
        {
            float t_goldRoll = UnityEngine.Random.Range(0f, 1f);
            if (t_goldRoll <= RefGeneral.GetFloatValue("MonsterDropGlodProbability"))
            {
                int t_goldAmount = UnityEngine.Random.Range((5), (EachMobCanGetGlod * ((int)((1 / RefGeneral.GetFloatValue("MonsterDropGlodProbability"))))));
                if (Glod_total - t_goldAmount > 0)
                {
                    Glod_total -= t_goldAmount;
                    ItemDropManager.DropItem(_pos, (int)ItemType.Gold, t_goldAmount);
                }
                else
                {
                    t_goldAmount = Glod_total;
                    Glod_total = 0;
                    ItemDropManager.DropItem(_pos, (int)ItemType.Gold, t_goldAmount);
                }
            }
        }
    }


    /// <summary>
    /// Empties both reward pools and zeroes the totals and shares.
    /// </summary>
    private void ReSetRewardsInfo()
    {
        Mob_Item_Reward.Clear();
        Boss_Reward.Clear();
        Glod_total = 0;
        EachMobCanGetGlod = 0;
        Item_total = 0;
        EachMobCanGetItem = 0f;
    }
    #endregion

    /// <summary>
    /// Turns the TPS camera on or off; a call that matches the current state does nothing. Turning
    /// on saves the up angle, distance and rotation damping, applies the Tps values from RefGeneral
    /// (replaced by arguments above 0.001) and registers UpdateTpsCamera. Turning off restores the
    /// three saved values while the camera exists and removes the callback.
    /// </summary>
    public void UseTpsCamera(Boolean _open,float _tpsRot = 0, float _tpsDis = 0, float _tpsSceneCenterX = 0, float _tpsSceneCenterZ = 0, float _tpsSceneR = 20f,float _tpsFactorY = 0.3f, float _tpsFactorZ = 0.4f)
    {
        if (isUsingTpsCamera == _open)
            return;

        if (_open)
        {
            __old_rotate = OrbitFollowCameraCtrl.Instance.destCameraRotUp;
            __old_distance = OrbitFollowCameraCtrl.Instance.destDistance;
            __old_rotate_damp = OrbitFollowCameraCtrl.Instance.rotDampingDuration;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = RefGeneral.GetFloatValue("TpsRotateUpDownAngle");
            OrbitFollowCameraCtrl.Instance.destDistance = RefGeneral.GetFloatValue("TpsDistance");
            OrbitFollowCameraCtrl.Instance.rotDampingDuration = RefGeneral.GetFloatValue("TpsRotateDamp");
            OrbitFollowCameraCtrl.Instance.moveDampingDuration = RefGeneral.GetFloatValue("TpsMoveDamp");

            if (_tpsDis > 0.001f)
                OrbitFollowCameraCtrl.Instance.destDistance = _tpsDis;
            if (_tpsRot > 0.001f)
                OrbitFollowCameraCtrl.Instance.destCameraRotUp = _tpsRot;
            OrbitFollowCameraCtrl.Instance.useTpsCamera = true;
            OrbitFollowCameraCtrl.Instance.transform.position = OrbitFollowCameraCtrl.Instance.GetLookAtPoint();
            OrbitFollowCameraCtrl.Instance.smoothFollow.transform.localPosition = -Vector3.forward * OrbitFollowCameraCtrl.Instance.destDistance;
            OrbitFollowCameraCtrl.Instance.baseLocalPosY = 0;
            OrbitFollowCameraCtrl.Instance.baseLocalPosZ = -OrbitFollowCameraCtrl.Instance.destDistance;
            OrbitFollowCameraCtrl.Instance.tpsSceneCenter = new Vector3(_tpsSceneCenterX, 0, _tpsSceneCenterZ);
            OrbitFollowCameraCtrl.Instance.tpsSceneR = _tpsSceneR;
            OrbitFollowCameraCtrl.Instance.tpsFactorY = _tpsFactorY;
            OrbitFollowCameraCtrl.Instance.tpsFactorZ = _tpsFactorZ;
            GameTimer.Instance.UpdateCallBack.Add(UpdateTpsCamera, false);
        }
        else
        {
            if (OrbitFollowCameraCtrl.Instance != null)
            {
                OrbitFollowCameraCtrl.Instance.useTpsCamera = false;
                OrbitFollowCameraCtrl.Instance.destCameraRotUp = __old_rotate;
                OrbitFollowCameraCtrl.Instance.destDistance = __old_distance;
                OrbitFollowCameraCtrl.Instance.rotDampingDuration = __old_rotate_damp;
            }
            GameTimer.Instance.UpdateCallBack.Del(UpdateTpsCamera);
        }

        isUsingTpsCamera = _open;
    }

    /// <summary>
    /// Each frame with a target, turns the camera side angle toward it. A target straight along +z
    /// gives Atan(0) = 0, angle 90 and side 0; one along +x gives Atan of a large value near 90,
    /// angle 0 and side 90. Without a target, the up angle and saved distance are applied again.
    /// </summary>
    void UpdateTpsCamera(float _delta)
    {
        Player _hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_hero == null)
            return;

        Actor _actor = _hero.TargetActor;

        if (_actor != null)
        {
            Vector3 dir = (_actor.Position - _hero.Position).normalized;
            float angle = Mathf.Atan(dir.x / dir.z) * Mathf.Rad2Deg;
            if (dir.z >= 0)
                angle = 90 - angle;
            else
                angle = 270 - angle;

            OrbitFollowCameraCtrl.Instance.destCameraRotSide = -angle + 90;
        }
        else
        {
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = RefGeneral.GetFloatValue("TpsRotateUpDownAngle");
            OrbitFollowCameraCtrl.Instance.destDistance = __old_distance;
        }


    }

    /// <summary>
    /// 刷新一个场景事件
    /// </summary>
    /// <param name="_id">StageSceneBuffData.id（StageData.sceneBuffIdList）</param>
    private void RefreshSceneBuff(int _id)
    {
        // Spawns one scene buff picked at random from the row's list, at the row's position; an
        // unknown id does nothing.
        StageSceneBuffData data = StageSceneBuffData.GetRefData(_id);
        if (data != null)
        {
            // Any scene buff in the list can be chosen, since the int upper bound is
            // excluded.
            int _FunctionId = UnityEngine.Random.Range(0, data.SceneBuffId.Count);
            RefSceneBuff.CreateSceneBuff(data.SceneBuffId[_FunctionId], data.Position);
        }
    }

    #region Monster navigation patrol
    /// <summary>
    /// Groups waypoints by groupId in ascending group order, keeping table order inside each group;
    /// missing rows are skipped. For example, rows r1 (group 2), r2 (group 1) and r3 (group 2) give
    /// [[r2], [r1, r3]].
    /// </summary>
    private void ParseNavigationPath(List<int> _navigationPathList)
    {
        MonsterNavigationPath.Clear();
        List<NavigationPathData> t_PathDataList = new List<NavigationPathData>();
        List<int> t_GroupId = new List<int>();
        for (int i = 0; i < _navigationPathList.Count; i++)
        {
            NavigationPathData t_Data = NavigationPathData.GetRefData(_navigationPathList[i]);
            if (t_Data != null)
            {
                t_PathDataList.Add(t_Data);
                if (!t_GroupId.Contains(t_Data.groupId))
                {
                    t_GroupId.Add(t_Data.groupId);
                }
            }
        }
        t_GroupId.Sort(delegate (int a, int b) { if (a > b) { return 1; } else if (a == b) { return 0; } else return -1; });
        for (int i = 0; i < t_GroupId.Count; i++)
        {
            List<Vector3> t_Path = new List<Vector3>();
            for (int j = 0; j < t_PathDataList.Count; j++)
            {
                if (t_PathDataList[j].groupId == t_GroupId[i])
                {
                    t_Path.Add(t_PathDataList[j].position);
                }
            }
            MonsterNavigationPath.Add(t_Path);
        }
    }
    #endregion
}
