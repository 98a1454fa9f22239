/*
 * Shows the in-battle pause menu. Opening it freezes the game by setting CatGame.CurrentTimeScale
 * to 0 and saving the previous value, and OnPreClose puts that value back. The menu also lets the
 * player change music and sound volume and pick one of three quality levels, with checkmarks that
 * mirror the current CatQualitySetting. Continue and Escape close the menu and resume the battle
 * timer. Exit reports a loss and leaves, with separate paths for Tower and Trial. Listeners are
 * attached on open and removed on close.
 */
using UnityEngine;
using UnityEngine.UI;
public class BattlePauseWin : UIBaseWindow, IEscapeClickHandler
{
    Button btnQuit;
    Button btnContinue;
    Slider sldMuiscVolume;
    Slider sldSoundEffectVolume;

    Button btnQualityHigh;
    Button btnQualityMed;
    Button btnQualityLow;
    Image imgCheckmarkHigh;
    Image imgCheckmarkMed;
    Image imgCheckmarkLow;

    /// <summary>
    /// Time scale saved when the window opens and restored on close; it starts at 1 so a close
    /// without an earlier open leaves normal speed.
    /// </summary>
    float backupTimeScale = 1;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnQuit = UGUITool.GetChildControl<Button>(gameObject, "Go_MainFrame/Go_ButtonGrid/Btn_QuitLevel");
        btnContinue = UGUITool.GetChildControl<Button>(gameObject, "Go_MainFrame/Go_ButtonGrid/Btn_ContinueLevel");
        sldMuiscVolume = UGUITool.GetChildControl<Slider>(gameObject, "Go_MainFrame/Go_Music/Pgb_Volime");
        sldSoundEffectVolume = UGUITool.GetChildControl<Slider>(gameObject, "Go_MainFrame/Go_Sound/Pgb_Volime");

        // The toggle suffixes map 2 to High, 1 to Med and 0 to Low; CheckCatQuality relies on this
        // pairing.
        btnQualityHigh = UGUITool.GetChildControl<Button>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality2");
        btnQualityMed = UGUITool.GetChildControl<Button>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality1");
        btnQualityLow = UGUITool.GetChildControl<Button>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality0");
        imgCheckmarkHigh = UGUITool.GetChildControl<Image>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark");
        imgCheckmarkMed = UGUITool.GetChildControl<Image>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality1/Checkmark");
        imgCheckmarkLow = UGUITool.GetChildControl<Image>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The sliders are filled in before OnAfterOpen adds their listeners, so setting their
        // values here does not write the same volume back to SoundManager.
        CheckVolumn();
        CheckCatQuality();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnQuit.onClick.AddListener(BtnExit_OnClick);
        btnContinue.onClick.AddListener(BtnContinue_OnClick);
        sldMuiscVolume.onValueChanged.AddListener(SliderMuiscVolumn_OnValueChange);
        sldSoundEffectVolume.onValueChanged.AddListener(SliderSoundEffectVolumn_OnValueChange);
        btnQualityHigh.onClick.AddListener(BtnQualityHigh_OnClick);
        btnQualityMed.onClick.AddListener(BtnQualityMed_OnClick);
        btnQualityLow.onClick.AddListener(BtnQualityLow_OnClick);
        // The current scale is saved before it is zeroed; reversing these two lines would save 0
        // and leave the game frozen after closing.
        backupTimeScale = CatGame.CurrentTimeScale;
        CatGame.CurrentTimeScale = 0;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnQuit.onClick.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();
        btnQualityHigh.onClick.RemoveAllListeners();
        btnQualityMed.onClick.RemoveAllListeners();
        btnQualityLow.onClick.RemoveAllListeners();
        sldMuiscVolume.onValueChanged.RemoveAllListeners();
        sldSoundEffectVolume.onValueChanged.RemoveAllListeners();
        // Restores the saved time scale, which is how every close path, including Continue and
        // Escape, unpauses the game.
        CatGame.CurrentTimeScale = backupTimeScale;

    }

    #region 响应Esc
    /// <summary>
    /// Handles Escape as Continue only while the window is fully Opened and returns true to report
    /// that the key was handled; in any other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnContinue_OnClick();
            return true;
        }
        return false;
    }
    #endregion

    void BtnExit_OnClick()
    {
        // Tower reports the loss with all players' battle data, closes this window, returns to the
        // tower screen and restarts battle timing.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            ITowerModel modelTower = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            modelTower.TowerFightLose(null, Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllPlayerBattleData());
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
            //退出
            ProcessTowerQuit();
            Singleton<BattleWinMgr>.Instance.StartTiming = true;
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            // Trial reports the loss and sends QuitStage without closing this window or touching
            // StartTiming here.
            ITrialModel model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            model.SendTrialFightLoseInfo(null, Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllPlayerBattleData());
            MsgSender.SendMsg(SendType.QuitStage);
        }
        else
        {
            // All other types send BattleEnd, then close the window and resume battle timing.
            MsgSender.SendMsg(SendType.BattleEnd);
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
            Singleton<BattleWinMgr>.Instance.StartTiming = true;
        }
    }

    void BtnContinue_OnClick()
    {
        // InShowTime is cleared only in standalone play; online play just closes the window.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            Singleton<StageMgr>.Instance.Stage.InShowTime.Value = false;
        }
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
        Singleton<BattleWinMgr>.Instance.StartTiming = true;
    }

    void SliderMuiscVolumn_OnValueChange(float _value)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(_value);
    }

    void SliderSoundEffectVolumn_OnValueChange(float _value)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(_value);
    }

    /// <summary>
    /// Returns early when the level is already selected, so the setting is not applied again;
    /// otherwise it applies the new level and refreshes the checkmarks.
    /// </summary>
    void BtnQualityHigh_OnClick()
    {
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.High)
        {
            return;
        }

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.High);
        CheckCatQuality();
    }

    void BtnQualityMed_OnClick()
    {
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.Med)
        {
            return;
        }

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Med);
        CheckCatQuality();
    }

    void BtnQualityLow_OnClick()
    {
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.Low)
        {
            return;
        }

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Low);
        CheckCatQuality();
    }

    /// <summary>
    /// Shows only the checkmark that matches the current level; a level other than the three listed
    /// leaves all three hidden.
    /// </summary>
    void CheckCatQuality()
    {
        var quality = Singleton<CatQualitySetting>.Instance.GetQualityLevel();
        imgCheckmarkHigh.gameObject.SetActive(quality == QualityLevel.High);
        imgCheckmarkMed.gameObject.SetActive(quality == QualityLevel.Med);
        imgCheckmarkLow.gameObject.SetActive(quality == QualityLevel.Low);
    }

    void CheckVolumn()
    {
        sldMuiscVolume.value = SingletonMonoBehaviour<SoundManager>.Instance.GetMusicVolumn();
        sldSoundEffectVolume.value = SingletonMonoBehaviour<SoundManager>.Instance.GetSoundEffectVolumn();
    }

    /// <summary>
    /// Same flow as the defeat window's tower return: leave the stage, fetch tower info, and on
    /// success close the listed windows and open a new tower window. The continuation runs whether
    /// or not the request succeeded.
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
