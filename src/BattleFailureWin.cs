/*
 * Shows the defeat screen after a dungeon battle and sends the player's choice on to the next
 * step. Before opening, it picks which controls to show from the current dungeon type, and for a
 * level challenge it may start a guide. Button listeners exist only between OnAfterOpen and
 * OnPreClose, so reopening the window never stacks handlers. Restart and quit either send a
 * MsgSender message or, for Tower, leave the stage and reopen the tower window. The two pathway
 * buttons leave the stage first and then jump to the luck-draw or equipment-strengthen screen.
 */
using UnityEngine;
using UnityEngine.UI;


public class BattleFailureWin : UIBaseWindow
{
    Button btnReStart;
    Button btnQuit;
    Button btnLuckDraw;
    Button btnEquipUp;

    /// <summary>
    /// Target object for the defeat visual effect played by PlayBoomEffect.
    /// </summary>
    GameObject goFailure;

    /// <summary>
    /// Container for the elapsed-time readout; it is shown only for the dungeon types chosen in
    /// OnPreOpen.
    /// </summary>
    GameObject Go_Time;
    Text Txt_Time;
    /// <summary>
    /// Looks up the controls once by their paths in the window hierarchy; every later method
    /// assumes these lookups succeeded.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnReStart = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_ReStart");
        btnQuit     = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Quit");

        btnLuckDraw = UGUITool.GetChildControl<Button>(gameObject, "Go_Pathway/Btn_Pathway1");
        btnEquipUp  = UGUITool.GetChildControl<Button>(gameObject, "Go_Pathway/Btn_Pathway2");

        goFailure     = gameObject.transform.Find("Failure/Img_text").gameObject;

        Go_Time       = transform.Find("Go_Time").gameObject;
        Txt_Time      = UGUITool.GetChildControl<Text>(Go_Time, "Text_Time");
    }

    protected override void OnPreOpen()
    {
        // Restart is hidden for UGCMode, Tower, Trial and BossInvade and shown for every other
        // type, so a reused window never keeps a stale visibility.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
        {
            btnReStart.gameObject.SetActive(false);
        }
        else
        {
            btnReStart.gameObject.SetActive(true);
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            Go_Time.SetActive(true);
            // StageTime is floored to whole seconds before formatting, so 125.7 is shown as 125
            // seconds.
            Txt_Time.text = TimeUtil.ConvertSecondsToFormatStringHMS(Mathf.FloorToInt(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().StageTime));
        }
        else
        {
            Go_Time.SetActive(false);
        }

        // The base call comes after the visibility changes, so the base open logic sees the final
        // control state.
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are attached here and removed in OnPreClose, which keeps exactly one handler
        // per button for each time the window is open.
        btnReStart.onClick.AddListener(BtnReStart_OnClick);
        btnQuit.onClick.AddListener(BtnQuit_OnClick);
        btnLuckDraw.onClick.AddListener(BtnUpWayLuckDraw_OnClick);
        btnEquipUp.onClick.AddListener(BtnUpWayEquipUp_OnClick);

        // The failure guide opens only in a level challenge while the guide step level_6_3_3 is
        // still unfinished.
        if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_3_3))
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.battle_failure_1, 0, true);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnReStart.onClick.RemoveAllListeners();
        btnQuit.onClick.RemoveAllListeners();
        btnLuckDraw.onClick.RemoveAllListeners();
        btnEquipUp.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Each dungeon type gets a different restart: UGCMode, BossInvade and Trial leave the stage,
    /// Tower goes back to the tower screen, and all others ask for a fresh battle.
    /// </summary>
    void BtnReStart_OnClick()
    {
        // In an online game the network battle state is cleared before any restart or quit message
        // is sent.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Singleton<NetBattleMgr>.Instance.Clear();
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            ProcessTowerQuit();
        }
        else
        {
            MsgSender.SendMsg(SendType.ReStartBattle);
        }
    }

    /// <summary>
    /// Tower takes the dedicated return path; every other type sends QuitStage.
    /// </summary>
    void BtnQuit_OnClick()
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Singleton<NetBattleMgr>.Instance.Clear();
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            ProcessTowerQuit();
        }
        else
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
    }

    /// <summary>
    /// Leaves the current stage and, inside the quit callback, jumps to the luck-draw screen before
    /// invoking the continuation it was given. If the stage is not a DungeonStage, nothing happens.
    /// </summary>
    void BtnUpWayLuckDraw_OnClick()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage)
        {
            stage.QuitStage(-1, __cb =>
            {
                QuicklySkipProcessor.GotoLuckDraw();
                __cb();
            });
        }
    }

    /// <summary>
    /// Checks the unlock for function-open entry 8 first. For example, if TeamLevelNeed is 20 and
    /// the team level is 15, a tip naming level 20 appears and the stage is not left.
    /// </summary>
    void BtnUpWayEquipUp_OnClick()
    {
        RefFunctionOpen function = RefFunctionOpen.GetRefData(8);
        if (function.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            string strTips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), function.TeamLevelNeed);
            GameMessage.TipsMessage(strTips, 200f, 1f);
            return;
        }

        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage)
        {
            stage.QuitStage(-1, __cb =>
            {
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                __cb();
            });
        }
    }

    /// <summary>
    /// Stops any effect already on goFailure before replaying it, so the effect never runs twice at
    /// once.
    /// </summary>
    void PlayBoomEffect()
    {
        if (goFailure == null)
        {
            return;
        }
        Singleton<SFXPlay>.Instance.Stop(goFailure);
        Singleton<SFXPlay>.Instance.PlayUIEffect(goFailure, "E_UI_BattleFailure_1", 100f, true, WindowType.Normal, 0);
    }

    /// <summary>
    /// Leaves the stage, then asks the tower model for fresh tower info. Only on success does it
    /// close the listed windows and open a new tower window. The continuation is invoked whether or
    /// not the request succeeded.
    /// </summary>
    void ProcessTowerQuit()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage)
        {
            stage.QuitStage(-1, __cb =>
            {
                ITowerModel modelTower = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                modelTower.RequestTowerInfo(_ok =>
                {
                    if (_ok)
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("RuneOperationWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("StageInfoWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroListWin", true);
                        TowerBiz towerBiz = new TowerBiz();
                        Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, towerBiz, null);
                    }

                    __cb();
                });
            });
        }
    }
}
