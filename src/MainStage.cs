/*
 * Runs the main city stage. Start builds the city logic and presentation, finds the elite switch
 * and the scene lights, and registers message handlers that OnDestroy removes again. DoPreLoad
 * warms windows and effects. DoOnSceneLoadEnd creates the red point and quest helpers and starts
 * the ambient sound. On the first city entry of a login it plays either the novice boat and camera
 * animation or the airship camera move. Both intro paths end by setting IsMainCityShowEnd and
 * opening the main windows, and Update waits for that flag before running the guide and opening
 * the daily sign-in window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using LuaFramework;

public class MainStage : Stage
{
	/// <summary>
	/// 登场动画结束
	/// </summary>
    [NonSerialized]
    public bool IsMainCityShowEnd = false;

    /// <summary>
    /// Read and cleared by DoOnSceneLoadEnd on the first entry; when true, the novice boat and
    /// camera coroutines replace the airship camera move.
    /// </summary>
    public static bool isNeedShowNoviceCamera = false;

    public MainCityBiz MainCityBiz { get; private set; }

    public MainCityPresent MainCityPresent { get; private set; }

    public bool IsOberveBuilding { get; set; }

    /// <summary>
    /// Static: false after the first city entry of a login, until the game enters the login again.
    /// </summary>
    public static bool isFirstCreat = true; 

    private MainStageAreaConverter areaConverter = new MainStageAreaConverter();

    /// <summary>
    /// Static, so it is shared by all MainStage instances; it is created only while still null, in
    /// DoOnSceneLoadEnd, and OnDestroy neither stops nor releases it.
    /// </summary>
    private static FMOD.Studio.EventInstance AmbientSoundEvent;
    /// <summary>
    /// Stops the shared snapshot instance with a fade-out; PauseAmbienceSound below starts it
    /// again, so the two calls undo each other.
    /// </summary>
    public void PlayAmbienceSound()
    {
        if (AmbientSoundEvent != null)
        {
            AmbientSoundEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }
    public void PauseAmbienceSound()
    {
        if (AmbientSoundEvent != null)
        {
            AmbientSoundEvent.start();
        }
    }

    /// <summary>
    /// Per-stage ambient event: started in DoOnSceneLoadEnd at the airship position, then stopped
    /// and released in OnDestroy.
    /// </summary>
    FMOD.Studio.EventInstance ambSoundEvent;

    public MainStageAreaConverter AreaConverter
    {
        get { return areaConverter; }
    }

    private EliteSwitch eliteSwitchController;

    public EliteSwitch EliteSwitchControlle { get { return eliteSwitchController; } }

    private QuestGuideProcessor questGuideProcessor;

    public QuestGuideProcessor QGuideProcessor
    {
        get
        {
            return questGuideProcessor;
        }
    }

    private QuestMsgProcessor questMsgProcessor;

    public QuestMsgProcessor QMsgProcessor
    {
        get { return questMsgProcessor; }
    }

    #region Buff光照环境需求

    /// <summary>
    /// Filled in Start by scene path lookups; each field stays null when its object is not found,
    /// so callers of the getters must check.
    /// </summary>
    private Light __masterLight;
    private Light __uiLight;
    private Light __flareRedLight;

    public Light MasterLight
    {
        get { return __masterLight; }
    }

    public Light UILight
    {
        get { return __uiLight; }
    }

    public Light FlareRedLight
    {
        get { return __flareRedLight; }
    }

    #endregion

    /// <summary>
    /// 红点推送系统
    /// </summary>
    private HeroRedPointBiz __redHeroPointBiz;
    private TowerRedPointBiz __towerRedPointBiz;

    public HeroRedPointBiz HeroRedPoint
    {
        get { return __redHeroPointBiz; }
    }

    public TowerRedPointBiz TowerRedPoint
    {
        get { return __towerRedPointBiz; }
    }

    /// <summary>
    /// 需要打开每日签到标记
    /// </summary>
    public bool updateOpenDaiySignFlag = false;

    /// <summary>
    /// 每日签到
    /// </summary>
    public static bool OpenDaiySignFlag { get; set; }

    public static bool IsOpenDaiySignEdFlag { get; set; }

    /// <summary>
    /// 处女航预告
    /// </summary>
    public static bool IsNotifyNewHero { get; set; }
    /// <summary>
    /// 处女航预告时间
    /// </summary>
    public static string NewHeroTime { get; set; }

    #region EnterGame

    /// <summary>
    /// 开始场景
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Handlers registered here are removed in OnDestroy with the same delegates; GuideOver
        // only arms updateOpenDaiySignFlag, and Update opens the window later.
        WinMsg.RegisterMsg(WinMsgType.IsOpenDailySign, OpenDailySignWin);//打开每日签到
        MsgSender.RegisterMsg(SendType.GuideOver, OpenDailySignWinAfterGui);

        //屏蔽贴图
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpPiexPerfect();

        // LuckDrawBehaviorMgr.Init pairs with the UnInit call in OnDestroy.
        UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("LuckDrawHeroProcessor", false, true));
        Singleton<LuckDrawBehaviorMgr>.Instance.Init();

        IMainCityData mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        MainCityBiz = new MainCityBiz(mainCityModel);
        // The presentation wraps the logic object and is initialised before CreateAllBuilding
        // creates the buildings.
        MainCityPresent = new MainCityPresent(MainCityBiz);
        MainCityPresent.Init();
        MainCityBiz.CreateAllBuilding();
        //建筑等级与 角色等级联系在一起
        MainCityBiz.AddTeamLevelSubscirbe();

        //章节数据关联
        var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        new ChapterBiz(chapterModel);

        //UGC地图数据关联
        var ugcModel = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        UGCBiz ugcBiz = new UGCBiz(ugcModel);

        // Requires an object named ELITE_Switch in the scene; Find returns null otherwise, and
        // GetComponent on it would throw.
        eliteSwitchController = GameObject.Find("ELITE_Switch").GetComponent<EliteSwitch>();

        // The handler is registered before the send, so the current difficulty goes through
        // SetNormalOrElite at once; OnDestroy unregisters it.
        WinMsg.RegisterMsg(WinMsgType.SetNorOrEliteShader, SetNormalOrElite);
        WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, Singleton<DungeonMgr>.Instance.ChallengeDifficulty);

        // The master light is forced on and the GUI directional light off, while the flare light
        // is only looked up; any missing object leaves its field null.
        GameObject masterLightGO = GameObject.Find("Master_Light/Directional light");
        if (masterLightGO != null){
            __masterLight = masterLightGO.GetComponent<Light>();
            __masterLight.enabled = true;
        }
        masterLightGO = GameObject.Find("_GUI_Default_DirectionalLight");
        if (masterLightGO != null){
            __uiLight = masterLightGO.GetComponent<Light>();
            __uiLight.enabled = false;
        }
        masterLightGO = GameObject.Find("City_Static/City_Lights/Flare_Red");
        if (masterLightGO != null){
            __flareRedLight = masterLightGO.GetComponent<Light>();
        }
    }

    protected override void OnDestroy()
    {
        // Only touches the UI root while its singleton is still valid, undoing the
        // ShutUpPiexPerfect call made in Start.
        if (SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenPiexPerfect();
        }
        // 加载中途销毁时 Start、DoOnSceneLoadEnd 可能还没执行
        if (MainCityPresent != null)
        {
            MainCityPresent.UnInit();
        }
        Singleton<LuckDrawBehaviorMgr>.Instance.UnInit();
        BuildingSuspendedTipMgr.DestroyAllBubble();
        // Only the per-stage ambient instance is stopped and released here; the static snapshot
        // survives.
        if (ambSoundEvent != null)
        {
            ambSoundEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            ambSoundEvent.release();
        }
        // The red point object is created in DoOnSceneLoadEnd.
        if (__redHeroPointBiz != null)
        {
            __redHeroPointBiz.Destroy();
        }
        // questMsgProcessor is also created in DoOnSceneLoadEnd, so it may be null when
        // destruction comes first.
        if (questMsgProcessor != null)
        {
            questMsgProcessor.UnRegEvent();
        }
        WinMsg.UnregisterMsg(WinMsgType.SetNorOrEliteShader, SetNormalOrElite);
        WinMsg.UnregisterMsg(WinMsgType.IsOpenDailySign, OpenDailySignWin);//打开每日签到
        MsgSender.UnregisterMsg(SendType.GuideOver, OpenDailySignWinAfterGui);
        base.OnDestroy();
    }

    /// <summary>
    /// 完成加载
    /// </summary>
    protected override void DoOnSceneLoadEnd()
    {
        //首次打开主界面 发送网络统计
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value == 1)
        {
            // Sent only while the team level is exactly 1, to the guide path appended to the URL
            // from GetPHPURL.
            int step = 10024;
            LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", step);
        }

        //添加跳過指引BUS
        gameObject.AddComponent<SkipGuide>();

        //给每个红点添加计算bus
        __redHeroPointBiz = new HeroRedPointBiz();
        __towerRedPointBiz = new TowerRedPointBiz();
        BossInvadeModel bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();

        questGuideProcessor = new QuestGuideProcessor();
        questMsgProcessor = new QuestMsgProcessor();
        // RegEvent is undone by UnRegEvent in OnDestroy.
        questMsgProcessor.RegEvent();

        if (areaConverter != null)
        {
            areaConverter.InitAreaState();
        }

        //播放环境音
		ambSoundEvent = FMODBankManager.GetInstances().GetBankEventInstance("event:/ambience/mainLevel");
        // The event is positioned at the airship controller's current location before it starts.
        if (ambSoundEvent != null)
        {
            ambSoundEvent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(SingletonMonoBehaviour<AirShipController>.Instance.transform.position));
            ambSoundEvent.start();
        }

        // Created only while the static field is empty, so later stages reuse the same instance.
        if (AmbientSoundEvent == null)
        {
            AmbientSoundEvent = FMODUnity.RuntimeManager.CreateInstance("snapshot:/ambience_off");
        }

        // Only the first city entry of a login plays an intro. Later entries (back from a dungeon)
        // mark the show as ended at once.
        if (isFirstCreat)//第一次登录主城 才会执行
        {
            // isFirstCreat is cleared right away, so a later stage of the same login takes the
            // else branch; bubbles and building names stay hidden until an intro path shows them
            // again.
            Singleton<GameGuideManager>.Instance.FirstToCity();
            isFirstCreat = false;
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
            //执行完首次进入指引后 继续走下面处理
            if (isNeedShowNoviceCamera)
            {
                // Both coroutines run on the CoDelegator object, not on this stage; clearing
                // isNeedShowNoviceCamera limits the novice show to one entry.
                SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(Co_DoNoviceShow()); 
                SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine( Co_DoNoviceShowCameraAni());
                isNeedShowNoviceCamera = false;
            }
            else
            {
                DoAirShipCameraMove();
            }
        }
        else
        {
            // Repeat entry: there is no intro, so Update may run the guide and daily sign logic
            // from the next frame.
            IsMainCityShowEnd = true;   
        }


        Singleton<LocalAssetMgr>.Instance.PreLoadChapterPrefab();
    }

    protected override void DoPreLoad(OnProgress onProgress)
    {
        //这个窗口改为local预加载使用,从战斗回到主城的战斗时间控制
        if (DebugAsset.Load_LocalAsset)
        {
            // In local asset mode the main city windows are preloaded through the level additive
            // processor; otherwise only MainWin is pre-created.
            Singleton<PreLoadMgr>.Instance.PreLoadWindows(WindowEnvironment.MainCity, levelAdditiveProcessor);
        }
        else
        {
            Singleton<UIWindowController>.Instance.PreCreateWins("MainWin");
        }

        Singleton<GameGuideManager>.Instance.PreLoad();

        //预加载收益展示中的大图标
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_Gold_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_Crystal_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_Diamonds_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_Energy_1", 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("E_UI_Jingli_1", 1);

        Singleton<NewGuideMgr>.Instance.Init();
    }


    /// <summary>
    /// Runs on the IsOpenDailySign message sent by Update: closes every window, hides city bubbles
    /// and building names, then sends the UIMessage command with MainDailySign through the Lua
    /// facade.
    /// </summary>
    private void OpenDailySignWin(params object[] objs)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "MainDailySign", null);
    }

    private void OpenDailySignWinAfterGui(params object[] objs)
    {
        // Only arms the flag; Update opens the window once the intro has ended, OpenDaiySignFlag
        // is set and the player is in the airship area.
        updateOpenDaiySignFlag = true;
    }

    private void SetNormalOrElite(params object[] objs)
    {
        // objs[0] must be a NormalOrElite value; the new difficulty is stored before the
        // comparison, even when nothing else changes.
        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = (NormalOrElite)objs[0];

        // Returns early when the difficulty equals the last one applied, e.g. Elite after Elite,
        // so the switch animation and sound play only on a real change; the send in Start is
        // skipped too if LastChallengeDifficulty already holds that value.
        if (Singleton<DungeonMgr>.Instance.LastChallengeDifficulty == Singleton<DungeonMgr>.Instance.ChallengeDifficulty)
            return;

        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == NormalOrElite.Normal)
        {
            eliteSwitchController.SetNormal();
            Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Switch_2");
        }
        else if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == NormalOrElite.Elite)
        {
            eliteSwitchController.SetElite();
            Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Switch_1");
        }

        // Recording the applied value here lets the next identical message return early.
        Singleton<DungeonMgr>.Instance.LastChallengeDifficulty = Singleton<DungeonMgr>.Instance.ChallengeDifficulty;
    }
    #endregion

    //场景update
    protected override void Update()
    {
        if (IsMainCityShowEnd)
        {
            // The guide update and daily sign checks wait for the intro to finish.
            Singleton<GameGuideManager>.Instance.Update(false);

            if (updateOpenDaiySignFlag && OpenDaiySignFlag)
            {
                // The window opens only in the airship area; elsewhere both flags stay set and the
                // check repeats every frame until the player is there.
                if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
                {
                    // Both flags are cleared so the message is sent once.
                    OpenDaiySignFlag = false;
                    WinMsg.SendMsg(WinMsgType.IsOpenDailySign, null);
                    updateOpenDaiySignFlag = false;
                }
            }
        }
    }

    /// <summary>
    /// 播放飞船镜头移动动画
    /// </summary>
    void DoAirShipCameraMove()
    {
        // The callback runs when the camera show finishes and repeats the closing steps of
        // Co_DoNoviceShowCameraAni, so keep both paths in step when changing one.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.MainCityShow(
            () =>
            {
                //飞船镜头表现结束
                IsMainCityShowEnd = true;
                //随时卸载章节外预加载的资源
                levelAdditiveProcessor.StartLoad(1f);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

                // isFristEnterMainCity is cleared after the first SDK call, so both calls happen
                // once; the enter game string joins six fields with the ;_;_; separator, account
                // ID first and server name last.
                if (ThirdPlatformConfig.isFristEnterMainCity)
                {//首次进入主城
                    //S20 进入遊戲主流程
                    Singleton<ThirdPlatformManager>.Instance.getSDKConfig(
                        StringUtil.StringBuild(20, ";_;_;1"));

                    ThirdPlatformConfig.isFristEnterMainCity = false;
                    Singleton<ThirdPlatformManager>.Instance.processEnterGame(string.Format("{0};_;_;{1};_;_;{2};_;_;{3};_;_;{4};_;_;{5}",
                    ThirdPlatformConfig.AccountID, ThirdPlatformConfig.PlayerID, ThirdPlatformConfig.PlayerName,
                    ThirdPlatformConfig.PlayerLevel, ThirdPlatformConfig.ServerID, ThirdPlatformConfig.ServerName));

                }
            }
        );
    }

    IEnumerator Co_DoNoviceShow()
    {
        //本体已经后置场景中的UGC船播放动画
        BuildingController building = MainCityPresent.GetBuilding(BuildingType.FloatIsland);
        Animator ugcboat_animator = building.transform.Find("UGCBoat").gameObject.transform.GetComponent<Animator>();
        ugcboat_animator.Play("Show_2");
        // The Show_2 state gets a fixed three seconds before the idle state is forced.
        yield return new WaitForSeconds(3);
        ugcboat_animator.Play("UGcBoat_Idle");
    }

    /// <summary>
    /// Created lazily by PlayCameraAni and destroyed at the end of the novice camera animation; a
    /// later call creates a new one.
    /// </summary>
    GameObject tempCamera;

    IEnumerator Co_DoNoviceShowCameraAni()
    {
        // Waits one frame before hiding the UI and disabling the home camera.
        yield return null;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.gameObject.SetActive(false);
        BuildingController.IsAllBuildingAcceptInput = false;


        // Waits for the clip length returned by PlayCameraAni; a missing clip returns 0, so the
        // show ends almost at once.
        yield return new WaitForSeconds( PlayCameraAni("GuideCamera_city2"));

        // The temporary camera is destroyed and the home camera reactivated before the shared
        // completion steps run.
        Destroy(tempCamera);
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.gameObject.SetActive(true);
        IsMainCityShowEnd = true;
        //随时卸载章节外预加载的资源
        levelAdditiveProcessor.StartLoad(1f);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

        if (ThirdPlatformConfig.isFristEnterMainCity)
        {//首次进入主城
            //S20 進入遊戲主流程
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig(
                StringUtil.StringBuild(20, ";_;_;1"));

            ThirdPlatformConfig.isFristEnterMainCity = false;

            Singleton<ThirdPlatformManager>.Instance.processEnterGame(string.Format("{0};_;_;{1};_;_;{2};_;_;{3};_;_;{4};_;_;{5}",
            ThirdPlatformConfig.AccountID, ThirdPlatformConfig.PlayerID, ThirdPlatformConfig.PlayerName,
            ThirdPlatformConfig.PlayerLevel, ThirdPlatformConfig.ServerID, ThirdPlatformConfig.ServerName));

        }
        
   }



    /// <summary>
    /// Plays a clip loaded from Resources/Animations on a lazily created camera object and returns
    /// its length in seconds, for example 4 for a 4-second clip; it returns 0 and logs a warning
    /// when the clip cannot be loaded.
    /// </summary>
    float PlayCameraAni(string _animName)
    {
        if (tempCamera == null)
        {
            tempCamera = new GameObject();
            tempCamera.AddMissingComponent<Camera>();
        }
        Animation ani = tempCamera.AddMissingComponent<Animation>();


        var clip = Resources.Load(string.Format("Animations/{0}", _animName)) as AnimationClip;
        
        if(null == clip)
        {
            CatDebugger.LogWarning(string.Format("no found animation clip name is -> {0}", _animName));
            return 0;
        }

        // The clip is added under its name only once, so repeat calls reuse it.
        if(null == ani.GetClip(_animName))
        {
            ani.AddClip(clip, _animName);
        }
        ani.Play(_animName);
        return clip.length;
    }


}
