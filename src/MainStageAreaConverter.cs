/*
 * Tracks which part of the main stage is shown (airship, world map, chapter map or UGC overlook)
 * and runs the switches between them. The area is held in a static property. Its setter raises
 * AreaConverterEvent and sends an SDK config string on every write, so even writing the same value
 * notifies listeners. Each Convert method first calls OnBeginConvert, which sets the transitioning
 * flag and closes area windows and bubbles. It then starts a camera fade or zoom and hands it a
 * callback that runs an OnEnter method. The OnEnter methods open the new area's windows and clear
 * the flag, and all of them except OnEnterChapterMap also set the area. The Immediately variants
 * call the same begin/enter pair with no fade, and InitAreaState rebuilds the UI for the stored
 * area.
 */
using System;
using UnityEngine;

public class MainStageAreaConverter
{
    /// <summary>
    /// Listener signature for AreaConverterEvent; it receives the area that was just stored.
    /// </summary>
    public delegate void AreaConverterHandler(MainStageAreaType _type);


    /// <summary>
    /// True from OnBeginConvert until an OnEnter method finishes. A convert that returns early at
    /// the FloatIsland level check never touches it.
    /// </summary>
    bool m_IsInTransitioning;

    /// <summary>
    /// Static, so subscribers are shared by all converter instances. It is raised from the
    /// CurrentMainStageArea setter after the new value is stored, so a handler that reads the
    /// property sees the new area.
    /// </summary>
    public static event AreaConverterHandler AreaConverterEvent;

    /// <summary>
    /// Static, so the area is kept between converter instances; InitAreaState and
    /// EnterMainStageFromLogin work on the area left from an earlier visit.
    /// </summary>
    static MainStageAreaType currentMainStageArea { get; set; }

    public static MainStageAreaType CurrentMainStageArea
    {
        get
        {
            return currentMainStageArea;
        }
        set
        {
            currentMainStageArea = value;
            // Listeners run after the value is stored and on every write, including a write of the
            // area that is already current.
            if (AreaConverterEvent != null)
            {
                AreaConverterEvent(currentMainStageArea);
            }

            // The SDK config call follows the listeners: AirShip sends the first string and every
            // other area sends the second.
            if (MainStageAreaType.AirShip == currentMainStageArea)
            {
                Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild(20, ";_;_;1"));
            }
            else
            {
                Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild(20, ";_;_;0"));
            }
        }
    }

    /// <summary>
    /// Read-only view of m_IsInTransitioning for callers outside this class.
    /// </summary>
    public bool isInTransitioning
    {
        get
        {
            return m_IsInTransitioning;
        }
    }

    /// <summary>
    /// Load界面走这个函数
    /// </summary>
    public void InitAreaState()
    {
        // The previous stage decides how the kept area is adjusted. A login folds ChapterMap into
        // WorldMap, and a dungeon return may set ChapterMap and open windows for its dungeon type.
        // Any other stage leaves the area unchanged.
        GameStage lastStage = Singleton<StageMgr>.Instance.GetLastStage();
        switch (lastStage)
        {
            case GameStage.Login:
                {
                    EnterMainStageFromLogin();
                }
                break;
            case GameStage.Dungeon:
                {
                    EnterMainStageFromDungeon(Singleton<DungeonMgr>.Instance.EDungeonType);
                }
                break;
        }

        // Camera and input are set from the area as adjusted by the switch above, so that switch
        // has to run first.
        if (SingletonMonoBehaviour<CrossFadeExample>.IsValid())
        {
            SingletonMonoBehaviour<CrossFadeExample>.Instance.SwitchCameraGo(CurrentMainStageArea);
        }

        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            // The home camera accepts input only on the airship. Both camera managers are checked
            // with IsValid before use.
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = CurrentMainStageArea == MainStageAreaType.AirShip;
        }

        // Hides the bubbles of the other areas and, for the map areas, sets the camera state. An
        // area with no case here leaves bubbles and camera as they are.
        switch (CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                {
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();
                    // Only the airship case turns building input back on; the other cases leave
                    // BuildingController as it was.
                    BuildingController.IsAllBuildingAcceptInput = true;
                }
                break;
            case MainStageAreaType.WorldMap:
                {
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();
                    SingletonMonoBehaviour<CrossFadeExample>.Instance.SetInWorldCameraState();
                }
                break;
            case MainStageAreaType.ChapterMap:
                {
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();
                    SingletonMonoBehaviour<CrossFadeExample>.Instance.SetInWorldCameraState();
                    WorldMapChapter.mOutOfChallenge = true;
                    SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.LookLastChapter();
                }
                break;
            case MainStageAreaType.UGCOverLook:
                {
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowUGCBubble();
                    SingletonMonoBehaviour<CrossFadeExample>.Instance.SetInUGCMapCameraState();
                    UGCMapModel uGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                    // Entering the UGC overlook by load requests the opponent list, just as each
                    // fade into it does.
                    uGCMapModel.RequestUGCSceneOpponentList();
                }
                break;
        }

        // The transition track is played with true and an index chosen by area: 0 for AirShip, 1
        // shared by WorldMap and ChapterMap, and 2 for UGCOverLook.
        if (CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition"), true, 0);
        }
        else if (CurrentMainStageArea == MainStageAreaType.WorldMap || CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition"), true, 1);
        }
        else if (CurrentMainStageArea == MainStageAreaType.UGCOverLook)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition"), true, 2);
        }
        // These three calls run for every area, after the transition track, each with false and
        // -1.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_cloud"), false, -1);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_adventure"), false, -1);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_ship"), false, -1);

    }

    /// <summary>
    /// 飞艇转世界地图
    /// </summary>
    public void ConvertAirShipToWorld()
    {
        // The chapter view is aimed before the fade begins; OnEnterWorld is handed to the fade and
        // clears the transitioning flag when it runs.
        OnBeginConvert();
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.LookAtCurChapter();
        SingletonMonoBehaviour<CrossFadeExample>.Instance.DoMainCityToWorldFade(OnEnterWorld);
    }

    /// <summary>
    /// 飞艇转UGC
    /// </summary>
    public void ConvertAirShipToUGCOverLook()
    {
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData buildingData = mainCityData.GetBuildingData(BuildingType.FloatIsland);

        // Entry gate: FloatIsland must be level 1 or higher. Below that a tip is shown and nothing
        // else changes, including the flag and the windows.
        if (buildingData.level.Value < 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UGCOpenPrompt"), 200, 1);
            return;
        }

        OnBeginConvert();
        // The first callback requests the UGC opponent list and the second finishes the switch
        // through OnEnterUGCOverLook; DoMainCityToUGCFade decides when each one runs.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.DoMainCityToUGCFade(() =>
        {
            IUGCMapInterface uGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            uGCMapModel.RequestUGCSceneOpponentList();
        }, OnEnterUGCOverLook);
    }

    /// <summary>
    /// 世界地图转飞艇
    /// </summary>
    public void ConvertWorldToAirShip()
    {
        OnBeginConvert();

        SingletonMonoBehaviour<CrossFadeExample>.Instance.DoWorldToMainCityFade(OnEnterAirShip);
    }

    /// <summary>
    /// 进入关卡地图，镜头飞近，转换场景，转换镜头拉远
    /// </summary>
    public void ConvertAirShipToChallenge(WorldMapChapter _chapter)
    {
        OnBeginConvert();

        // ZoomIn takes two callbacks and the chapter. The first runs OnEnterChapterMap, which
        // clears the flag but leaves the area unchanged. The second sets ChapterMap, which fires
        // AreaConverterEvent, and then swaps ResourceWin for MainWin and ChapterMapWin.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.ZoomIn(
            () =>
            {
                OnEnterChapterMap();
            },
            () =>
            {
                CurrentMainStageArea = MainStageAreaType.ChapterMap;
                Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
            }
            , _chapter);


    }
    /// <summary>
    /// Same FloatIsland gate and the same two callbacks as ConvertAirShipToUGCOverLook, but driven
    /// by the world-to-UGC fade.
    /// </summary>
    public void ConvertWorldToUGCOverLook()
    {
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData buildingData = mainCityData.GetBuildingData(BuildingType.FloatIsland);

        if (buildingData.level.Value < 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UGCOpenPrompt"), 200, 1);
            return;
        }

        OnBeginConvert();
        SingletonMonoBehaviour<CrossFadeExample>.Instance.DoWorldToUGCFade(() =>
        {
            IUGCMapInterface uGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            uGCMapModel.RequestUGCSceneOpponentList();
        }, OnEnterUGCOverLook);
    }

    public void ConvertUGCOverLookToAirShip()
    {
        OnBeginConvert();

        // No setup happens before the fade; OnEnterAirShip sets the area and turns building and
        // home camera input back on.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.DoUGCToMainCityFade(OnEnterAirShip);
    }
    public void ConvertUGCOverLookToWorld()
    {
        OnBeginConvert();

        // Like ConvertAirShipToWorld, the current chapter is aimed at before the fade and
        // OnEnterWorld is the fade's callback.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.LookAtCurChapter();

        SingletonMonoBehaviour<CrossFadeExample>.Instance.DoUGCToWorldFade(OnEnterWorld);
    }

    /// <summary>
    /// 进入关卡地图，镜头飞近，转换场景，转换镜头拉远
    /// </summary>
    public void ConvertWorldToChapter(WorldMapChapter _chapter)
    {
        OnBeginConvert();

        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.ZoomIn(
            () =>
            {
                OnEnterChapterMap();
            },
            () =>
            {
                // Unlike ConvertAirShipToChallenge, ChapterMapWin and MainWin are opened only when
                // IsWindowOpened reports them closed, and ChapterMapWin comes first.
                CurrentMainStageArea = MainStageAreaType.ChapterMap;
                Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                if (!Singleton<UIWindowController>.Instance.IsWindowOpened("ChapterMapWin"))
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                }
                if (!Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                }

            }
            , _chapter);
    }

    /// <summary>
    /// 离开关卡地图，镜头飞远，转换场景
    /// </summary>
    public void ConvertChapterToWorld(Action _endCallBack)
    {
        OnBeginConvert();

        // ZoomOut takes three callbacks. The first closes ChapterMapWin. The second runs the
        // caller's _endCallBack, and a null callback is skipped. The third enters the world map
        // and clears the current chapter's actors.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.ZoomOut(
            () =>
            {
                Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", true);
            },
            () =>
            {
                if (null != _endCallBack)
                {
                    _endCallBack();
                }

            },
            () =>
            {
                OnEnterWorld();
                // Actors are cleared after OnEnterWorld has stored WorldMap, so AreaConverterEvent
                // listeners run while the actors still exist.
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetCurWorldMapChapter().ClearActor();
            }
            );
    }
    public void ConvertToAirShipImmediately()
    {
        // No fade. Leaving a chapter map first clears its actors and resets the zoom, then the
        // begin/enter pair runs back to back, so the flag is set and cleared within this call.
        if (CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetCurWorldMapChapter().ClearActor();
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomOutState();
        }
        OnBeginConvert();
        OnEnterAirShip();
        // SwitchCameraGo reads the area that OnEnterAirShip has just stored, so it has to follow
        // that call.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SwitchCameraGo(CurrentMainStageArea);
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.ReSetCameraTransform();
        CameraManager.MainCityCamera.gameObject.SetActive(true);
        CameraManager.MainCityCamera.enabled = true;
        BuildingController.IsAllBuildingAcceptInput = true;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }

    public void ConvertToWorldMapImmediately()
    {
        // Only the zoom is reset when leaving a chapter map; OnEnterWorld then stores WorldMap
        // before SwitchCameraGo reads it.
        if (CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomOutState();
        }
        OnBeginConvert();
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.LookAtCurChapter();
        OnEnterWorld();

        SingletonMonoBehaviour<CrossFadeExample>.Instance.SwitchCameraGo(CurrentMainStageArea);
        CameraManager.MainWorldCamera.gameObject.SetActive(true);
        CameraManager.MainWorldCamera.enabled = true;
        // Building and home camera input are turned off on the world map, the same as
        // InitAreaState leaves them for that area.
        BuildingController.IsAllBuildingAcceptInput = false;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    public void ConvertToUGCOverLookImmediately()
    {
        if (CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomOutState();
        }
        OnBeginConvert();
        OnEnterUGCOverLook();

        // The area is stored by OnEnterUGCOverLook before this camera switch; the UGC camera is
        // then forced on and both kinds of input turned off.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SwitchCameraGo(CurrentMainStageArea);
        CameraManager.UGCCamera.gameObject.SetActive(true);
        CameraManager.UGCCamera.enabled = true;
        BuildingController.IsAllBuildingAcceptInput = false;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    public void ConvertToChapterMapImmediately()
    {
        // OnEnterChapterMap does not set the area, so it is set here before the camera switch.
        OnBeginConvert();
        OnEnterChapterMap();
        CurrentMainStageArea = MainStageAreaType.ChapterMap;

        SingletonMonoBehaviour<CrossFadeExample>.Instance.SwitchCameraGo(CurrentMainStageArea);
        // The world camera state is applied after the switch, as InitAreaState does for
        // ChapterMap.
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SetInWorldCameraState();
        CameraManager.MainWorldCamera.gameObject.SetActive(true);
        CameraManager.MainWorldCamera.enabled = true;
    }

    /// <summary>
    /// Same FloatIsland gate as the fade routes. Past it, this enters the UGC overlook with no
    /// fade, resets the world map zoom whatever the previous area was, and requests the opponent
    /// list.
    /// </summary>
    public void ConvertAreaMapToUGCOverLookImmediately()
    {
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData buildingData = mainCityData.GetBuildingData(BuildingType.FloatIsland);

        if (buildingData.level.Value < 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UGCOpenPrompt"), 200, 1);
            return;
        }
        OnBeginConvert();
        OnEnterUGCOverLook();
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomOutState();
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SwitchCameraGo(CurrentMainStageArea);
        SingletonMonoBehaviour<CrossFadeExample>.Instance.SetInUGCMapCameraState();

        CameraManager.UGCCamera.gameObject.SetActive(true);
        CameraManager.UGCCamera.enabled = true;
        IUGCMapInterface uGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        uGCMapModel.RequestUGCSceneOpponentList();
    }

    /// <summary>
    /// 开始转换，关闭当前层级的窗口和气泡
    /// </summary>
    void OnBeginConvert()
    {
        // Set first; every OnEnter method clears it, so a begin without a matching enter leaves it
        // true.
        m_IsInTransitioning = true;
        //开始转换先关闭资源窗口，保证关闭的更新方法不会影响到开启
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", false);//主城不要隐藏，要缓存
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UGCResourceWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("ChapterMapWin", false);
        // These two windows are closed with true, while the four area windows above are closed
        // with false.
        Singleton<UIWindowController>.Instance.CloseWindow("StageInfoWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("StageRushResultWin", true);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();
        // Building input stays off until an airship entry turns it on again.
        BuildingController.IsAllBuildingAcceptInput = false;
    }

    /// <summary>
    /// 转飞艇
    /// </summary>
    void OnEnterAirShip()
    {
        // The area is set first, so AreaConverterEvent listeners and the SDK config run before the
        // windows open.
        CurrentMainStageArea = MainStageAreaType.AirShip;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        MainStage mystage = Singleton<StageMgr>.Instance.Stage as MainStage;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        // Ambience resumes here; OnEnterWorld and OnEnterChapterMap pause it.
        mystage.PlayAmbienceSound();
        BuildingController.IsAllBuildingAcceptInput = true;
        // Played with false and index 0 here, where InitAreaState uses true.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition"), false, 0);

        // The daily sign message is sent only when the flag is set, no function guide step is
        // pending and no guide is running. The flag is cleared right after, so later airship
        // entries don't send it again.
        if (MainStage.OpenDaiySignFlag
            && Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.None
            && !Singleton<GameGuideManager>.Instance.InGuiding)
        {
            WinMsg.SendMsg(WinMsgType.IsOpenDailySign);
            MainStage.OpenDaiySignFlag = false;
        }

        // Cleared last, after all windows and messages have been handled.
        m_IsInTransitioning = false;
    }
    /// <summary>
    /// //转世界
    /// </summary>
    void OnEnterWorld()
    {
        // Unlike the airship entry, no bubbles or building input are touched here; only MainWin
        // opens and the ambience pauses.
        CurrentMainStageArea = MainStageAreaType.WorldMap;

        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition"), false, 1);

        MainStage mystage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mystage.PauseAmbienceSound();
        m_IsInTransitioning = false;
    }

    /// <summary>
    /// Leaves CurrentMainStageArea unchanged; each caller stores ChapterMap itself.
    /// </summary>
    void OnEnterChapterMap()
    {
        MainStage mystage = Singleton<StageMgr>.Instance.Stage as MainStage;

        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        mystage.PauseAmbienceSound();
        m_IsInTransitioning = false;
    }

    void OnEnterUGCOverLook()
    {
        // The area is set before the UGC bubble and windows appear. The opponent list is requested
        // by the callers, not here.
        CurrentMainStageArea = MainStageAreaType.UGCOverLook;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowUGCBubble();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_transition"), false, 2);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        m_IsInTransitioning = false;
    }
    /// <summary>
    /// 从副本区域进入区域系统
    /// </summary>
    private void EnterMainStageFromDungeon(EDungeonType _dungeonType)
    {
        // Only LevelChallenge changes the area; the other listed types open windows or send
        // requests, and unlisted types do nothing.
        switch (_dungeonType)
        {
            case EDungeonType.LevelChallenge:
                CurrentMainStageArea = MainStageAreaType.ChapterMap;
                break;
            case EDungeonType.AsyncBattle:
                Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");
                IAsyncArenaData InterfaceAsync = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                InterfaceAsync.RequestOpponentList();
                break;
            case EDungeonType.UGCMode:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
            case EDungeonType.N_3V3:
            case EDungeonType.N_PVE:
            case EDungeonType.BossInvade:
            case EDungeonType.Guild:
                // Clears TeamEditWin's static name list. ResourceWin is then opened only when the
                // kept area is AirShip.
                TeamEditWin.WindowNames.Clear();
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                if (CurrentMainStageArea == MainStageAreaType.AirShip)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                }
                break;
            case EDungeonType.Tower:
                TowerBiz.OpenTowerWin();
                break;
            case EDungeonType.Trial:
                Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin");
                Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin");
                break;
            case EDungeonType.NewHero:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                break;
        }
    }

    private void EnterMainStageFromLogin()
    {
        // A new login has no chapter chosen yet: a chapter map kept from before shows as the world
        // map it lies in.
        if (CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            CurrentMainStageArea = MainStageAreaType.WorldMap;
        }
    }
}
