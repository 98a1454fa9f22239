/*
 * Handles the back/escape press. Registered handlers form a stack: RollBack offers the press to
 * the most recently added handler and removes it when its OnEscapeClick returns true. With no
 * handler, a press either replays a recorded quick skip, asks to quit from login or the air ship,
 * or returns from the world map or UGC overlook to the air ship. RecordQuicklySkip snapshots the
 * main-city area, the open windows and a building. QuicklySkipBack restores that snapshot once and
 * then marks it spent until the next record.
 */
using System;
using System.Collections.Generic;

public class RollBackKeyMgr : Singleton<RollBackKeyMgr>
{
    /// <summary>
    /// Escape handlers, used as a stack: the last one added is asked first. Adding never refuses,
    /// so the same handler can be stacked more than once.
    /// </summary>
    private List<IEscapeClickHandler> rollBackList = new List<IEscapeClickHandler>();
    /// <summary>
    /// True while the quit confirmation is pending: a further press with no handlers then quits
    /// immediately. RequestQuitGame sets it and CancelQuitGame clears it.
    /// </summary>
    private bool waitingForGameGuitDecision = false;
    /// <summary>
    /// True from RecordQuicklySkip until a QuicklySkipBack run inside the main city finishes.
    /// </summary>
    private bool m_QuicklySkipBackValid = false;
    private QuicklySkipRecorder quicklySkipRecorder = new QuicklySkipRecorder();

    /// <summary>
    /// True only while a skip is pending and it stored a building; RecordQuicklySkip stores one
    /// only when a full-screen window is active.
    /// </summary>
    public bool buildingSkipImmediately
    {
        get
        {
            return m_QuicklySkipBackValid && quicklySkipRecorder.buildingType != BuildingType.None;
        }
    }

    public bool TryAddEscapeHandler(IEscapeClickHandler _handler)
    {
        rollBackList.Add(_handler);
        return true;
    }
    /// <summary>
    /// Removes one occurrence of the handler; returns false for null or for a handler that is not
    /// in the stack.
    /// </summary>
    public bool TryRemoveEscapeHandler(IEscapeClickHandler _handler)
    {
        bool res = false;
        if (_handler != null && rollBackList.Contains(_handler))
        {
            rollBackList.Remove(_handler);
            res = true;
        }
        return res;
    }


    public void RollBack()
    {
        // While a main-city area transition is running, the quick skip is held back in both
        // branches below.
        bool inAreaConvertting = false;
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity)
        {
            MainStage mStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            inAreaConvertting = mStage.AreaConverter.isInTransitioning;
        }
        // After a handler is removed, the quick skip may run only when the luck-draw machine's
        // first current state is LuckDrawDefault, or when there is no machine or no current state.
        bool inLuckDrawDefaultState = false;
        if (LuckDrawStateMachine.Instance != null && LuckDrawStateMachine.Instance.stateMachine.CurrentStates != null
            && LuckDrawStateMachine.Instance.stateMachine.CurrentStates.Count > 0) 
        {
            inLuckDrawDefaultState = LuckDrawStateMachine.Instance.stateMachine.CurrentStates[0] is LuckDrawDefault;
        }
        else 
        {
            inLuckDrawDefaultState = true;
        }
        
        IEscapeClickHandler handler = null;
        // Only the top handler is asked. If it accepts, it is removed and a pending quick skip may
        // follow in the same press.
        if (rollBackList.Count > 0)
        {
            handler = rollBackList[rollBackList.Count - 1];
            if (handler.OnEscapeClick())
            {
                rollBackList.Remove(handler);
                if (m_QuicklySkipBackValid && !inAreaConvertting) 
                {
                    if (inLuckDrawDefaultState)
                    {
                        QuicklySkipBack();
                    }
                }
            }
        }
        else
        {
            // With no handlers, a pending quick skip takes priority over quitting and area
            // returns, unless a transition is running.
            if (m_QuicklySkipBackValid && !inAreaConvertting) 
            {
                QuicklySkipBack();
            }
            else
            {
                // A second press while the quit box waits quits without asking again.
                if (waitingForGameGuitDecision)
                {
                    UnityEngine.Application.Quit();
                }
                else
                {
                    // Login and the air ship ask to quit. The world map and UGC overlook close
                    // WorldChatWin if it is open and convert back to the air ship. Any other stage
                    // or area ignores the press.
                    switch (Singleton<StageMgr>.Instance.GameScene)
                    {
                        case GameStage.Login:
                            RequestQuitGame();
                            break;

                        case GameStage.MainCity:

                            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
                            {
                                RequestQuitGame();
                            } 
                            else if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
                            {
                                MainStage mainstage = Singleton<StageMgr>.Instance.Stage as MainStage;
                                if (mainstage != null)
                                {
                                    if (Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin"))
                                    {
                                        Singleton<UIWindowController>.Instance.CloseWindow("WorldChatWin");
                                    }
                                    mainstage.AreaConverter.ConvertWorldToAirShip();
                                }
                            }
                            else if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.UGCOverLook)
                            {
                                MainStage mainstage = Singleton<StageMgr>.Instance.Stage as MainStage;
                                if (mainstage != null)
                                {
                                    if (Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin"))
                                    {
                                        Singleton<UIWindowController>.Instance.CloseWindow("WorldChatWin");
                                    }
                                    mainstage.AreaConverter.ConvertUGCOverLookToAirShip();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only in the main city; elsewhere it returns early and the pending flag stays set. It
    /// closes all windows, jumps at once from the current area to the recorded one, stops looking
    /// at a recorded building, closes windows again, reopens the recorded windows and clears the
    /// flag.
    /// </summary>
    public void QuicklySkipBack()
    {
        if (Singleton<StageMgr>.Instance.GameScene != GameStage.MainCity)
        {
            return;
        }

        MainStage mstage = Singleton<StageMgr>.Instance.Stage as MainStage;

        Singleton<UIWindowController>.Instance.CloseAllWindow();

        MainStageAreaType fromAreaType = MainStageAreaConverter.CurrentMainStageArea;
        MainStageAreaType toAreaType = quicklySkipRecorder.areaType;

        // Twelve from/to pairs are handled below; the same area on both sides, or any other pair,
        // performs no area conversion.
        if (fromAreaType == MainStageAreaType.AirShip && toAreaType == MainStageAreaType.WorldMap)
        {
            mstage.AreaConverter.ConvertToWorldMapImmediately();
        }
        else if (fromAreaType == MainStageAreaType.AirShip && toAreaType == MainStageAreaType.UGCOverLook)
        {
            mstage.AreaConverter.ConvertToUGCOverLookImmediately();
        }
        else if (fromAreaType == MainStageAreaType.AirShip && toAreaType == MainStageAreaType.ChapterMap)
        {
            mstage.AreaConverter.ConvertToChapterMapImmediately();
        }
        else if (fromAreaType == MainStageAreaType.WorldMap && toAreaType == MainStageAreaType.AirShip)
        {
            mstage.AreaConverter.ConvertToAirShipImmediately();
        }
        else if (fromAreaType == MainStageAreaType.WorldMap && toAreaType == MainStageAreaType.ChapterMap)
        {
            mstage.AreaConverter.ConvertToChapterMapImmediately();
        }
        else if (fromAreaType == MainStageAreaType.WorldMap && toAreaType == MainStageAreaType.UGCOverLook)
        {
            mstage.AreaConverter.ConvertToUGCOverLookImmediately();
        }
        else if (fromAreaType == MainStageAreaType.UGCOverLook && toAreaType == MainStageAreaType.AirShip)
        {
            mstage.AreaConverter.ConvertToAirShipImmediately();
        }
        else if (fromAreaType == MainStageAreaType.UGCOverLook && toAreaType == MainStageAreaType.WorldMap)
        {
            mstage.AreaConverter.ConvertToWorldMapImmediately();
        }
        else if (fromAreaType == MainStageAreaType.UGCOverLook && toAreaType == MainStageAreaType.ChapterMap)
        {
            mstage.AreaConverter.ConvertToChapterMapImmediately();
        }
        else if (fromAreaType == MainStageAreaType.ChapterMap && toAreaType == MainStageAreaType.AirShip)
        {
            mstage.AreaConverter.ConvertToAirShipImmediately();
        }
        else if (fromAreaType == MainStageAreaType.ChapterMap && toAreaType == MainStageAreaType.WorldMap)
        {
            mstage.AreaConverter.ConvertToWorldMapImmediately();
        }
        else if (fromAreaType == MainStageAreaType.ChapterMap && toAreaType == MainStageAreaType.UGCOverLook)
        {
            mstage.AreaConverter.ConvertAreaMapToUGCOverLookImmediately();
        }

        if (quicklySkipRecorder.buildingType != BuildingType.None)
        {
            mstage.MainCityPresent.StopLookAtBuildingImmediately(quicklySkipRecorder.buildingType);
        }

        // Closing again before reopening means the restored windows open with no other window left
        // open.
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        // The recorder hands out a copy, and names reopen in recorded order. Windows that need
        // data get a fresh Biz object. ActivityWin is restored by notifying the Lua side and
        // opening ResourceWin. Any other name opens with no data.
        List<string> windowList = quicklySkipRecorder.activedWindowList;
        for (int index = 0; index < windowList.Count; index++)
        {
            switch (windowList[index])
            {
                case "QuestWin":
                    Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", new QuestBiz(QuestBiz.ViewType.None));
                    break;

                case "AchievementWin":
                    Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", new AchievementBiz());
                    break;

                case "StageStarRewardWin":
                    ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                    Singleton<UIWindowController>.Instance.OpenWindow("StageStarRewardWin", chapterModel.biz);
                    break;

                case "ActivityWin":
                    LuaFramework.Util.CallMethod("ActivityController", "SetIsGoRed", false);
                    LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Activity", null);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null);
                    break;

                case "HeroInfoWin":
                    HeroInfoWinBiz info = new HeroInfoWinBiz(HeroInfoWinBiz.typeRecord);
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroInfoWin", info);
                    break;

                case "UniqueEquipTrainWin":
                    Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipTrainWin", new UniqueEquipBiz());
                    break;

                case "HeroSkillTrainWin":
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroSkillTrainWin", new HeroSkillTrainBiz());
                    break;

                case "HeroBreakWin":
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroBreakWin", new HeroBreakBiz());
                    break;

                case "HeroTrainWin":
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroTrainWin", new HeroTrainBiz());
                    break;

                default:
                    Singleton<UIWindowController>.Instance.OpenWindow(windowList[index]);
                    break;
            }
        }

        // Cleared last: the recorded data remains, but RollBack and buildingSkipImmediately treat
        // the skip as spent.
        m_QuicklySkipBackValid = false;
    }

    /// <summary>
    /// Each call replaces the previous snapshot. The building argument is kept only when a
    /// full-screen window is active; otherwise BuildingType.None is stored, so
    /// buildingSkipImmediately reads false.
    /// </summary>
    public void RecordQuicklySkip(BuildingType _buildType = BuildingType.None)
    {
        MainStageAreaType areaType = MainStageAreaConverter.CurrentMainStageArea;
        List<string> activedWinList = null;
        Singleton<UIWindowController>.Instance.TryGetActivedWindowList(out activedWinList);

        if (Singleton<UIWindowController>.Instance.IsAnyFullScreenWinActived())
        {
            quicklySkipRecorder.Record(areaType, activedWinList, _buildType);
        }
        else
        {
            quicklySkipRecorder.Record(areaType, activedWinList, BuildingType.None);
        }

        m_QuicklySkipBackValid = true;
    }

    /// <summary>
    /// Marks the quit decision as pending and shows the network confirm box: Cancel clears the flag
    /// through CancelQuitGame, and Confirm quits the application.
    /// </summary>
    public void RequestQuitGame()
    {
        waitingForGameGuitDecision = true;
        GameMessage.NetConfirmCancelBox(GameMessage.GetLang("RequestGuitGame"),
                                        GameMessage.GetLang("Cancel"),
                                        GameMessage.GetLang("Confirm"),
                                        () => {
                                            CancelQuitGame();
                                        },
                                        () => {
                                            UnityEngine.Application.Quit();
                                        });
    }

    public void CancelQuitGame()
    {
        waitingForGameGuitDecision = false;
    }

    /// <summary>
    /// Holds one quick-skip snapshot. Record keeps a reference to the list it is given, while
    /// activedWindowList returns a new copy on each read, so callers cannot change the record
    /// through that property.
    /// </summary>
    public class QuicklySkipRecorder
    {
        private BuildingType m_BuildingType;
        private MainStageAreaType m_AreaType;
        private List<string> m_AcitvedWindowList;

        public BuildingType buildingType { get { return m_BuildingType; } }
        public MainStageAreaType areaType { get { return m_AreaType; } }
        public List<string> activedWindowList { get { return new List<string>(m_AcitvedWindowList); } }

        public void Record(MainStageAreaType _areaType, List<string> _activedWindowList, BuildingType _buildingType = BuildingType.None)
        {
            m_AreaType = _areaType;
            m_AcitvedWindowList = _activedWindowList;
            m_BuildingType = _buildingType;
        }
    }
}
