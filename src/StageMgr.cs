/*
 * Runs scene changes as coroutines. LoadStage checks the request and starts LoadStage_Coroutine,
 * which waits for or overrides a running load, swaps UI windows, loads an empty level and then the
 * target scene, frees old bundles, attaches stage components for dungeons, runs the registered
 * Stage's StageLoad and closes the loading window. Progress goes through SetProgress at fixed
 * checkpoints (10, 50, 60, 98, 100). Both load coroutines use __isLoading as a shared busy flag,
 * and lastStage and curLoadingStage record each transition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 场景管理器，M3只支持场景跳转，只能由若干关卡组成，主线off line都在一个场景。
/// </summary>
public class StageMgr : Singleton<StageMgr>
{
    /// <summary>
    /// Parameterless handler type used by both load events.
    /// </summary>
    public delegate void StageLoadHandler();

    #region 数据
    #region 变量

    /// <summary>
    /// Target of the load in progress; a forced load copies it into lastStage when it interrupts a
    /// running load.
    /// </summary>
    private GameStage curLoadingStage = GameStage.Launch;
    private GameStage lastStage = GameStage.Launch;
    /// <summary>
    /// Busy flag; each load coroutine sets it near the start and clears it only as its last step.
    /// </summary>
    private bool __isLoading;
    //stage实现类
    public Stage Stage { get; set; }
    //场景加载进度监听
    private System.Action<byte> SynLoadingProgress;
    public bool IsLoading
    {
        get { return __isLoading; }
    }

    /// <summary>
    /// Assigned only after StageLoad finishes, so during a load GameScene still reports the
    /// previous stage.
    /// </summary>
    private GameStage __gameScene = GameStage.Launch;

    public GameStage GameScene
    {
        get { return __gameScene; }
        set { __gameScene = value; }
    }

    public string SceneMainName { get; set; }

    #endregion
    #region 事件

    /// <summary>
    /// Raised right after the target scene's LoadLevel call returns, before the Stage runs
    /// StageLoad.
    /// </summary>
    public event StageLoadHandler SceneResourceLoadCompleteEvent;
    /// <summary>
    /// Raised after progress reaches 100 and before the loading window closes.
    /// </summary>
    public event StageLoadHandler SceneLoadEnd;

    #endregion

    #region 场景换底图相关代码

    private int curScenePart = 2;
    /// <summary>
    /// Reset to 0 by UnLoadSceneBg.
    /// </summary>
    private int preScenePart = 0;
    /// <summary>
    /// Serializes UnLoadSceneBg: a second run waits frame by frame until the first one clears it.
    /// </summary>
    private bool isBgLoading = false;
    #endregion



    #endregion

    #region 加载场景

    /// <summary>
    /// Returns true as soon as the coroutine is started, not when loading ends, and returns false
    /// only for Launch. An empty sceneName falls back to the enum name (GameStage.MainCity gives
    /// "MainCity"). If _onLoadingWinPreClose is given, it receives an action, and the loading
    /// window stays open until that action is invoked.
    /// </summary>
    public bool LoadStage(GameStage _state, string sceneName = "", System.Action<byte> _synLoadingProgress = null, bool forceLoad = false
        , System.Action<System.Action> _onLoadingWinPreClose = null)
    {
        if (_state == GameStage.Launch)
        {
            CatDebugger.LogError("Can't change stage to Launch");
            return false;
        }

        if (String.IsNullOrEmpty(sceneName)) sceneName = _state.ToString();
        this.SynLoadingProgress = _synLoadingProgress;
        CoDelegator.Coroutine(LoadStage_Coroutine(_state, sceneName, forceLoad, _onLoadingWinPreClose));

        return true;
    }

    /// <summary>
    /// Must be run as a coroutine; if a load is already running, it exits at once instead of
    /// waiting. It always records the stage as Test.
    /// </summary>
    public IEnumerator LoadMovingStage(string _sceneName)
    {
        if (__isLoading)
            yield break;

        __isLoading = true;
        Application.targetFrameRate = 1000;
        curLoadingStage = GameStage.Test;

        //销毁非副本模块界面
        Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
        //打开加载界面
        LoadingWin.OpenLoadingWindow();

        // Lets a frame pass after opening the loading window and before the level loads begin.
        yield return null;

        //加载中间场景：level_Empty
        Unity.LoadLevel("level_Empty", false);
        if (SceneResourceLoadCompleteEvent != null)
        {
            SceneResourceLoadCompleteEvent();
        }

        SetProgress(10);
        yield return null;

        //加载目标场景
        Unity.LoadLevel(_sceneName, false);

        SetProgress(50);
        yield return null;

        ActorInfo.isFightScenes = true;
        GameObject stageGo = new GameObject("Stage");
        UGUITool.AddMissingComponent<SinglePlayerBattleManager>(stageGo);
        MovingTestStage stage = stageGo.AddComponent<MovingTestStage>();
        SetProgress(60);
        // Passing SetProgress lets the stage report its own progress between the 60 and 98
        // checkpoints.
        yield return CoDelegator.Coroutine(stage.StageLoad(SetProgress));

        SetProgress(98);

        // 释放上一个场景的bundle
        Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false, true);

        SetProgress(100);

        if (SceneLoadEnd != null)
        {
            SceneLoadEnd();
        }

        LoadingWin.CloseLoadingWindow();
        lastStage = GameStage.Test;
        __isLoading = false;
    }

    #endregion

    #region 本类内部方法
    //加载场景
    IEnumerator LoadStage_Coroutine(GameStage _stageType, string _sceneName, bool forceLoad = false
            , System.Action<System.Action> _onLoadingWinPreClose = null)
    {
        Application.targetFrameRate = 1000;
        GameStage targetStage = _stageType;
        // A non-forced request made during a load only logs an error here; it then waits in the
        // loop below.
        if (!forceLoad)
        {
            //loading控制，断言没加载的时候不能再加载
            if (__isLoading)
            {
                CatDebugger.LogError(String.Format("during loading scene, try loadStage to {0} failed", _stageType.ToString()));
            }
        }

        if (!forceLoad)
        {
            // Polls once per frame until the running load clears the flag, then continues as a
            // normal load.
            while (__isLoading)
            {
                yield return null;
            }
        }
        else
        {
            // A forced load does not wait. The interrupted coroutine is not stopped, so both keep
            // running, and whichever finishes first clears __isLoading.
            if (__isLoading)
            {
                lastStage = curLoadingStage;
            }
        }

        curLoadingStage = _stageType;
        __isLoading = true;

        //强制加载配置文件的场景名字
        if (DebugScene.ForceSceneName && DebugScene.isTestEnter)
        {
            _sceneName = DebugScene.UseSceneName;
        }

        //获取场景名字
        string[] names = _sceneName.Split('_');
        // More than two underscore parts keeps only the first two: "level_City_01" gives
        // "level_City", while "level_Login" (two parts) is kept whole.
        SceneMainName = names.Length > 2 ? names[0] + "_" + names[1] : _sceneName;

        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + String.Format(" LoadStage_CO {0}.{1} begin...", _stageType.ToString(), _sceneName));
        // 根据场景类型特殊处理
        WindowOperation(targetStage, lastStage);

        //等待界面刷新
        Unity.LoadLevel("level_Empty", false);
        SetProgress(10);
        yield return null;

        Unity.LoadLevel(_sceneName, false);
        if (SceneResourceLoadCompleteEvent != null)
        {
            SceneResourceLoadCompleteEvent();
        }

        SetProgress(50);
        yield return null;

        // 先清除预加载的模型
        Singleton<LocalAssetMgr>.Instance.UnLoadUnUseActorModel();

        // Login skips the 60 checkpoint; other stages report it before their StageLoad.
        if (_stageType != GameStage.Login)
        {
            SetProgress(60);
        }

       

        // 释放上一个场景的bundle
        Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false, true);

        // DungeonStage.stageData must already be set, because its dungeonType chooses which stage
        // and battle-manager components go on the new "Stage" object.
        if (targetStage == GameStage.Dungeon)
        {
            //因为这个标志位，后续修改带来所有ASE角色自己释放技能，削弱ActorInfo，减少出错可能性
            ActorInfo.isFightScenes = true;
            GameObject stageGo = new GameObject("Stage");

            // Guild adds only a stage component and no battle manager; an unlisted type is logged
            // and gets no components.
            switch (DungeonStage.stageData.dungeonType)
            {
                case EDungeonType.LevelChallenge:
                    UGUITool.AddMissingComponent<SinglePlayerDungeonStage>(stageGo);
                    UGUITool.AddMissingComponent<SinglePlayerBattleManager>(stageGo);
                    break;
                case EDungeonType.Duelist:
                case EDungeonType.N_3V3:
                case EDungeonType.N_PVE:
                    UGUITool.AddMissingComponent<MultiDungeonStage>(stageGo);
                    UGUITool.AddMissingComponent<MultiPlayerBattleManager>(stageGo);
                    break;
                case EDungeonType.BossInvade:
                    UGUITool.AddMissingComponent<MultiDungeonStage>(stageGo);
                    UGUITool.AddMissingComponent<MultiPlayerBattleManager>(stageGo);
                    break;
                case EDungeonType.AsyncBattle:
                    UGUITool.AddMissingComponent<AsyncBattleDungeonStage>(stageGo);
                    UGUITool.AddMissingComponent<SinglePlayerBattleManager>(stageGo);
                    break;
                case EDungeonType.UGCMode:
                    UGUITool.AddMissingComponent<NewUGCBattleManager>(stageGo);
                    UGUITool.AddMissingComponent<NewUGCDungeonStage>(stageGo);
                    break;
                case EDungeonType.Tower:
                    UGUITool.AddMissingComponent<TowerBattleManager>(stageGo);
                    UGUITool.AddMissingComponent<TowerDungeonStage>(stageGo);
                    break;
                case EDungeonType.Trial:
                    UGUITool.AddMissingComponent<TrialBattleManager>(stageGo);
                    UGUITool.AddMissingComponent<TrialDungeonStage>(stageGo);
                    break;
                case EDungeonType.Novice:
                    UGUITool.AddMissingComponent<NoviceStage>(stageGo);
                    UGUITool.AddMissingComponent<SinglePlayerBattleManager>(stageGo);
                    break;
                case EDungeonType.Guild:
                    UGUITool.AddMissingComponent<GuildStage>(stageGo);
                    break;
                case EDungeonType.NewHero:
                    UGUITool.AddMissingComponent<NewHeroDungeonStage>(stageGo);
                    UGUITool.AddMissingComponent<SinglePlayerBattleManager>(stageGo);
                    break;
                default:
                    CatDebugger.LogError("未处理的副本类型"+DungeonStage.stageData.dungeonType.ToString());
                    break;
            }
        }
        else
        {
            // Outside dungeons, the fight flag is cleared and combined actors are destroyed.
            ActorInfo.isFightScenes = false;
            ActorInfo.DestoryCombineActor();
        }

        // Dereferences whatever Stage instance has been registered through RegistInst by this
        // point; a null Stage throws here and stops the coroutine.
        yield return CoDelegator.Coroutine(this.Stage.StageLoad(SetProgress));

        // set game scene here
        GameScene = _stageType;

        SetProgress(98);

        // 根据不同场景播放不同音乐
        PlayMusicByScene(_stageType, _sceneName);

        SetProgress(100);

        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + String.Format(" LoadStage_CO {0} end!!!", SceneMainName));
        if (SceneLoadEnd != null)
        {
            SceneLoadEnd();
        }

        // Handshake flag: it is set at once when no callback was passed, otherwise only when the
        // callback invokes the action it received.
        bool loadEndFlag = false;

        if (_onLoadingWinPreClose == null)
        {
            loadEndFlag = true;
        }
        else
        {
            _onLoadingWinPreClose(() => loadEndFlag = true);
        }

        // 等待其他模块完成progress 后
        while (!loadEndFlag)
        {
            yield return null;
        }

        LoadingWin.CloseLoadingWindow();

        //sdk login
        if (_sceneName == "level_Login")
        {
            // Waits one frame after the loading window closes before opening the SDK login window.
            yield return null;
            Singleton<LoginMgr>.Instance.OpenSDKLoginWin();
        }

        // lastStage changes only here at the end, so during the load it still holds the previous
        // stage.
        lastStage = _stageType;
        // Reads the current quality level and applies it again once the new scene is in place.
        var qualityLevel = Singleton<CatQualitySetting>.Instance.GetQualityLevel();
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(qualityLevel);
        __isLoading = false;
    }

    /// <summary>
    /// Every stage closes all windows first. Login, MainCity, Dungeon and Test also open the
    /// loading window, while Launch and LevelSelect do not. Dungeon keeps only dungeon windows
    /// through its own destroy call.
    /// </summary>
    void WindowOperation(GameStage _stage, GameStage _lastStage)
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        switch (_stage)
        {
            case GameStage.Launch:
                Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Launch);
                break;
            case GameStage.Login:
                Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Login);
                LoadingWin.OpenLoadingWindow();
                break;
            case GameStage.MainCity:
                Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.MainCity);
                LoadingWin.OpenLoadingWindow();
                break;
            case GameStage.LevelSelect:
                Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.LevelSelect);
                break;
            case GameStage.Dungeon:
                Singleton<UIWindowController>.Instance.DestroyNonDungeonWin();
                LoadingWin.OpenLoadingWindow();
                break;
            case GameStage.Test:
                Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);
                LoadingWin.OpenLoadingWindow();
                break;
            default:    
                break;
        }
    }

    void PlayMusicByScene(GameStage _state, string _sceneName)
    {
        switch (_state)
        {
            case GameStage.MainCity:
                break;
            case GameStage.Dungeon:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Waits for any other run to finish, then destroys the object whose name is sceneName followed
    /// by partBIndex: "level_A" with 2 looks up "level_A2". Nothing is destroyed if no such object
    /// exists.
    /// </summary>
    IEnumerator UnLoadSceneBg(LoadSceneBgParamter arg)
    {
        while (isBgLoading)
        {
            CatDebugger.LogWarning(string.Format("{0}|UnLoadSceneBg: is unloading ...", TimeUtil.GetNowTimeString()));
            yield return null;
        }
        isBgLoading = true;
        yield return null;

        CatDebugger.LogWarning(string.Format("{0}|UnLoadSceneBg: UnLoad_Scene = {1}", TimeUtil.GetNowTimeString(), arg.sceneName + preScenePart));
        GameObject partRoot = GameObject.Find(arg.sceneName + arg.partBIndex);
        preScenePart = 0;
        if (partRoot != null)
        {
            UnityEngineExtends.Destroy(partRoot);
        }
        yield return null;
        CatDebugger.LogWarning(string.Format("{0}|UnLoadSceneBg: ok", TimeUtil.GetNowTimeString()));
        yield return null;
        isBgLoading = false;
    }

    /// <summary>
    /// Values outside 0–100 are logged and dropped (101 is ignored), so the byte cast cannot wrap.
    /// An exception thrown by a listener is logged, and the load continues.
    /// </summary>
    private void SetProgress(int progress)
    {
        if (progress < 0 || progress > 100)
        {
            CatDebugger.LogWarning(String.Format("Error Progress Index{0}!", progress));
            return;
        }

        try
        {
            if (SynLoadingProgress != null)
                SynLoadingProgress((byte)progress);
            WinMsg.SendMsg(WinMsgType.LoadResource, new object[] { progress });
        }
        catch (Exception e)
        {
            CatDebugger.LogError(e.StackTrace);
        }
    }
    #endregion

    #region 工具方法
    /// <summary>
    /// 注册stage实例
    /// </summary>
    /// <param name="_inst"></param>
    public void RegistInst(Stage _inst)
    {
        this.Stage = _inst;
    }

    /// <summary>
    /// 卸载stage实例
    /// </summary>
    public void UnRegistInst()
    {
        this.Stage = null;
    }

    public GameStage GetLastStage()
    {
        return lastStage;
    }
    #endregion
}
