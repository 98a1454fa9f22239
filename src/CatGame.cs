using System;
using System.Collections;
using FMODUnity;
using NetClient;
using UnityEngine;

/// <summary>
/// Where an actor runs: in the game's battles, or in a development scene of its own.
/// </summary>
public enum ActorEnvironment
{
    BATTLE,
    DEVELOP,
}

/// <summary>
/// The game itself. Made by Launch after the UI root and the first screen, it sets the managers
/// going, loads the tables, then opens the login stage; it ticks the window controller and the
/// network sessions every frame, and switches between login, main city and dungeons.
/// </summary>
public class CatGame : SingletonMonoBehaviour<CatGame>
{
    /// <summary>
    /// The actor environments by their short names.
    /// </summary>
    public static class Environment
    {
        public const ActorEnvironment BATTLE = ActorEnvironment.BATTLE;
        public const ActorEnvironment DEVELOP = ActorEnvironment.DEVELOP;
    }

    const string LoginSceneName = "level_Login";
    const string MainCitySceneName = "level_city";
    // The width and height the UI is laid out for.
    const float DesignWidth = 1280f;
    const float DesignHeight = 720f;

    /// <summary>
    /// The time scale the game returns to after a slow motion or a pause.
    /// </summary>
    public static float CachedTimeScale = 1f;

    /// <summary>
    /// The engine's time scale; 0 pauses the game.
    /// </summary>
    public static float CurrentTimeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// True when a scene runs without the game (a test scene): battles then skip what needs the
    /// server and the player's data.
    /// </summary>
    public static bool IsUnitTest()
    {
        return !IsValid();
    }

    /// <summary>
    /// How much the screen is scaled against the design size; effects shown on the UI are scaled
    /// by the reciprocal.
    /// </summary>
    public float ScreenScale { get; private set; }

    public float ScreenScaleReciprocal
    {
        get { return 1f / ScreenScale; }
    }

    /// <summary>
    /// Set once the tables are loaded and the managers are going.
    /// </summary>
    public bool IsStarted { get; private set; }

    #region Unity

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = 30;
        CurrentTimeScale = CachedTimeScale;
        ScreenScale = Mathf.Min(Screen.width / DesignWidth, Screen.height / DesignHeight);
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " CatGame Awake");
    }

    private void Start()
    {
        StartCoroutine(GameStart());
    }

    private void Update()
    {
        Singleton<UIWindowController>.Instance.Update();
        LogicSession.Instance.OnFrameUpdate();
        FightSession.Instance.OnFrameUpdate();
    }

    private void OnApplicationQuit()
    {
        FightSession.Instance.Destroy();
        LogicSession.Instance.Destroy();
    }

    #endregion

    #region 启动

    /// <summary>
    /// The order matters: the window controller makes the UI roots the managers draw on, the app
    /// and asset versions are checked with the web server before any asset is read, the tables
    /// come before anything reads them, and the first screen stays up until then.
    /// </summary>
    private IEnumerator GameStart()
    {
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " CatGame Start ......");
        Singleton<ThirdPlatformManager>.Instance.InitPHPServerType();
        Singleton<ThirdPlatformManager>.Instance.Init();
        Singleton<UIWindowController>.Instance.Init();
        UICameraAdjustor.CalcResolution();
        UICameraAdjustor.AdjustScreen();

        if (!DebugAsset.Close_CheckClientVersion)
        {
            Singleton<ClientVersionMgr>.Instance.RequestClientNewVersion();
            while (!ClientVersionMgr.sIsUpdateSuccess)
            {
                yield return null;
            }
        }
        if (!DebugAsset.Load_LocalAsset)
        {
            // The unpacking screen shows while the assets are checked, downloaded and unpacked.
            Singleton<UIWindowController>.Instance.OpenWindowFromLoading("UncompressWin", null, true);
            Singleton<AssetVersionMgr>.Instance.RequestAssetVersion();
            while (!AssetVersionMgr.sIsProcessOK)
            {
                yield return null;
            }
            // 各优先级中有变化的资源包下载、解压完后才读取资源
            DownloadAssetBundleMgr download = Singleton<DownloadAssetBundleMgr>.Instance;
            for (int priority = 1; priority <= Singleton<RefAssetVersionMgr>.Instance.MaxPriority; priority++)
            {
                yield return StartCoroutine(download.DownloadProrityAssetBundle(priority));
                while (download.ProcessCompleteCount < download.ProcessTotalCount)
                {
                    yield return null;
                }
                download.ProcessFinish(priority);
            }
            Singleton<UIWindowController>.Instance.CloseWindow("UncompressWin");
        }
        Singleton<CatQualitySetting>.Instance.Init();
        yield return StartCoroutine(Singleton<LocalAssetMgr>.Instance.Init());
        LoadSoundBanks();

        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        yield return StartCoroutine(Singleton<CatConfigDataMgr>.Instance.Init());
        yield return StartCoroutine(Singleton<RefDataMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
        SingletonMonoBehaviour<SoundManager>.Instance.InitialVolumn();
        LuaFramework.AppFacade.Instance.StartUp();

        InitManagers();
        IsStarted = true;
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " CatGame Start End, enter login");

        FirstScreen.CloseFirestScreen();
        EnterLoginStage();
    }

    private void LoadSoundBanks()
    {
        RuntimeManager.LoadBank("music.bank");
        RuntimeManager.LoadBank("ui.bank");
        RuntimeManager.LoadBank("victoryanimat.bank");
        RuntimeManager.LoadBank("ambience.bank");
        RuntimeManager.LoadBank("footsteps.bank");
        FMODManager.GetInstances().setIsLoadBankOK(true);
    }

    /// <summary>
    /// The player's data models and managers, with their server notifies; they live for one login
    /// and ReLogin makes them again.
    /// </summary>
    private void InitManagers()
    {
        Singleton<WaitingLink>.Instance.Init();
        // The models (the guild's own help entry) and the currencies read the player, so the
        // character data comes first.
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<PersistentMgr>.Instance.Init();
        Singleton<GameGuideManager>.Instance.Init();
        Singleton<DungeonMgr>.Instance.Init();
        Singleton<CurrencyMgr>.Instance.Init();
        Singleton<MainCityMgr>.Instance.Init();
        Singleton<BossInvadeObserver>.Instance.Init();
        Singleton<BossInvadeMsgProcessor>.Instance.RegEvent();
    }

    private void UnInitManagers()
    {
        Singleton<BossInvadeObserver>.Instance.UnInit();
        Singleton<MainCityMgr>.Instance.UnInit();
        Singleton<CurrencyMgr>.Instance.UnInit();
        Singleton<CharacterMgr>.Instance.UnInit();
        Singleton<DungeonMgr>.Instance.Clear();
        Singleton<GameGuideManager>.Instance.UnInit();
        Singleton<ItemManager>.Instance.UnInit();
        Singleton<BattleTeamMgr>.Instance.UnInit();
        Singleton<BuildingTimer>.Instance.UnInit();
        Singleton<PersistentMgr>.Instance.UnInit();
    }

    #endregion

    #region 场景切换

    /// <summary>
    /// True while a stage is loading.
    /// </summary>
    public bool InLoading()
    {
        return Singleton<StageMgr>.Instance.IsLoading;
    }

    public void EnterLoginStage()
    {
        // The login's first city entry plays its show and opens the main window.
        MainStage.isFirstCreat = true;
        Singleton<StageMgr>.Instance.LoadStage(GameStage.Login, LoginSceneName);
    }

    /// <summary>
    /// To the main city; _forceLoad does not wait for a load under way. _onLoadingWinPreClose holds
    /// the loading window open until it calls back.
    /// </summary>
    public void EnterMainStage(bool _forceLoad = false, Action<Action> _onLoadingWinPreClose = null)
    {
        Singleton<StageMgr>.Instance.LoadStage(GameStage.MainCity, MainCitySceneName, null, _forceLoad, _onLoadingWinPreClose);
    }

    /// <summary>
    /// Into the dungeon of that stage table id.
    /// </summary>
    public void EnterStage(int _stageId, Action<byte> _synLoadingProgress = null, Action<Action> _onLoadingWinPreClose = null)
    {
        DungeonStage.LoadDungeon(_stageId, _synLoadingProgress, _onLoadingWinPreClose);
    }

    /// <summary>
    /// A new account plays the novice dungeon, where it also makes its role.
    /// </summary>
    public void EnterNovineStage()
    {
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Novice;
        EnterStage(FirstStageOf(EDungeonType.Novice));
    }

    public void EnterGuildStage()
    {
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Guild;
        EnterStage(FirstStageOf(EDungeonType.Guild));
    }

    /// <summary>
    /// The id of the first stage of the table made for that kind of dungeon; 0 when there is none.
    /// </summary>
    private static int FirstStageOf(EDungeonType _type)
    {
        foreach (StageData stage in Singleton<CatConfigDataMgr>.Instance.GetAll<StageData>())
        {
            if (stage.dungeonType == _type)
            {
                return stage.Id;
            }
        }
        CatDebugger.LogError("没有类型为" + _type + "的关卡");
        return 0;
    }

    /// <summary>
    /// Back to the login stage as after a fresh start: the sessions are closed, every window and
    /// the player's managers are dropped.
    /// </summary>
    public void ReLogin()
    {
        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " CatGame ReLogin");
        FightSession.Instance.Destroy();
        LogicSession.Instance.Destroy();
        CurrentTimeScale = CachedTimeScale;
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        UnInitManagers();
        InitManagers();
        EnterLoginStage();
    }

    #endregion
}
