/*
 * Drives the dungeon battle HUD. OnInitGUI looks up the three sub-controls, the two buttons and
 * the clock text once. Every opening resets the clock, initialises the sub-controls, and wires the
 * buttons and the skill-button message; OnPreClose undoes all of it, so each open must be paired
 * with a close. Update advances the clock only while BattleWinMgr allows timing, and pausing
 * clears that flag before the pause window opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dungeon's battle screen: the captain's skill buttons, the team's heads, the combo skill
/// points, the auto battle and pause buttons and the battle clock, which runs while
/// BattleWinMgr.StartTiming is set.
/// </summary>
public class BattleWin : UIBaseWindow
{
    private HeroSkillControl heroSkillCtrl;
    private BattleTeamControl teamCtrl;
    private ComboSkillControl comboSkillCtrl;
    private Button btnPause;
    private Button btnAutoBattle;
    private Text txtTime;

    /// <summary>
    /// Seconds counted since this opening, kept as a float so frame times below a second still add
    /// up.
    /// </summary>
    private float battleTime;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        heroSkillCtrl = UGUITool.GetChildControl<HeroSkillControl>(gameObject, "Go_HeroSkill");
        teamCtrl = UGUITool.GetChildControl<BattleTeamControl>(gameObject, "Go_HeroInfo");
        comboSkillCtrl = UGUITool.GetChildControl<ComboSkillControl>(gameObject, "Go_ComboSkill");
        btnPause = UGUITool.GetChildControl<Button>(gameObject, "Btn_Pause");
        btnAutoBattle = UGUITool.GetChildControl<Button>(gameObject, "Btn_AutoBattle");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Txt_Time");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Reset on every opening, so reopening the window starts the clock from zero again.
        battleTime = 0f;
        heroSkillCtrl.Init();
        teamCtrl.Init();
        comboSkillCtrl.Init();
        // The listeners are added on each opening and all removed in OnPreClose, so a button never
        // holds a second copy of a handler.
        btnPause.onClick.AddListener(BtnPause_OnClick);
        btnAutoBattle.onClick.AddListener(BtnAutoBattle_OnClick);
        MsgSender.RegisterMsg(SendType.SetBattleWinSkillButtonActive, OnSetSkillButtonActive);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnPause.onClick.RemoveAllListeners();
        btnAutoBattle.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.SetBattleWinSkillButtonActive, OnSetSkillButtonActive);
        heroSkillCtrl.Dispose();
        teamCtrl.Dispose();
        comboSkillCtrl.UnInit();
    }

    protected override void Update()
    {
        base.Update();
        // Only the flag gates the clock: while it is false, the time stands still and the text
        // keeps its last value.
        if (Singleton<BattleWinMgr>.Instance.StartTiming)
        {
            battleTime += Time.deltaTime;
            // The cast drops the fraction, so 75.9 seconds is formatted as 75 whole seconds.
            txtTime.text = TimeUtil.ConvertSecondsToFormatStringMS((int)battleTime);
        }
    }

    /// <summary>
    /// Hides the player's controls while a team combo plays.
    /// </summary>
    public void HideControlWhenTeamCombo(bool _hide)
    {
        heroSkillCtrl.gameObject.SetActive(!_hide);
        teamCtrl.gameObject.SetActive(!_hide);
    }

    public void RefreshSkillCD(ActorInfo _heroInfo)
    {
        heroSkillCtrl.RefreshSkillCD(_heroInfo);
    }

    /// <summary>
    /// 引导指定哪些技能按钮可用
    /// </summary>
    private void OnSetSkillButtonActive(params object[] _objs)
    {
        // The message's first argument must be a List<int>; any other type reaches SetButtonActive
        // as null through the as cast.
        heroSkillCtrl.SetButtonActive(_objs[0] as List<int>);
    }

    private void BtnPause_OnClick()
    {
        // Only standalone play raises the stage's InShowTime flag; in other gameplay types pausing
        // only stops the clock and opens the pause window.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            Singleton<StageMgr>.Instance.Stage.InShowTime.Value = true;
        }
        Singleton<BattleWinMgr>.Instance.StartTiming = false;
        Singleton<UIWindowController>.Instance.OpenWindow("BattlePauseWin");
    }

    private void BtnAutoBattle_OnClick()
    {
        // Acts as a toggle: the same button stops auto fire when it is on and starts it when it is
        // off.
        if (Singleton<AutoFightMgr>.Instance.IsAutoFire)
        {
            Singleton<AutoFightMgr>.Instance.Closedfire();
        }
        else
        {
            Singleton<AutoFightMgr>.Instance.Openfire();
        }
    }
}
