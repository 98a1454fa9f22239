/*
 * Edits a guild's join requirements, a minimum level and a minimum power. AddSubscribe takes the
 * GuildOperationBiz and fills both fields from the current guild data. Confirm parses the fields,
 * clamps them to configured maxima and sends a JoinRequirement through the biz. The window closes
 * only on a successful callback, and closing always reopens the guild management window.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildlimitEditWin : UIBaseWindow , IEscapeClickHandler
{
    private Button btnGuildlimitEdit;
    private Button btnClose;
    InputField ipfLevelLimit;
    InputField ipfPowerLimit;
    private GuildOperationBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnGuildlimitEdit = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildlimitEdit/Btn_GuildlimitEdit");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildlimitEdit/Btn_Close");
        ipfLevelLimit = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildlimitEdit/Go_GuildLimitInfo/Go_LevelLimit/Ipf_LevelLimit");
        ipfPowerLimit = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildlimitEdit/Go_GuildLimitInfo/Go_PowerLimit/Ipf_PowerLimit");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnGuildlimitEdit.onClick.AddListener(btnGuildlimitEditOnClick);
        btnClose.onClick.AddListener(btnCloseOnClick);
    }

    #region//响应ESC
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }
    #endregion

    private void InitInfo()
    {
        // Needs the biz set in AddSubscribe and the fields found in OnInitGUI, so it runs only
        // after both.
        ipfLevelLimit.text = biz.GuildData.GetGuildBaseData().Requirement.level.ToString();
        ipfPowerLimit.text = biz.GuildData.GetGuildBaseData().Requirement.power.ToString();
    }

    private void btnGuildlimitEditOnClick()
    {
        int level = 0;
        int power = 0;
        // Text that does not parse leaves level at 0. The same holds for power below.
        int.TryParse(ipfLevelLimit.text, out level);
        // Values at or above the configured maximum are clamped to it. For example, a maximum of
        // 100 and an input of 150 send 100.
        if (level >= RefGeneral.GetIntValue("GuildJoinLevelLimitMax"))
        {
            level = RefGeneral.GetIntValue("GuildJoinLevelLimitMax");
        }
        int.TryParse(ipfPowerLimit.text, out power);
        if (power >= RefGeneral.GetIntValue("GuildJoinPowerLimitMax"))
        {
            power = RefGeneral.GetIntValue("GuildJoinPowerLimitMax");
        }
        JoinRequirement joinRequirement = new JoinRequirement(level, power);
        biz.ModifyGuildRequirement(joinRequirement, ModifyGuildRequirementCallBack);
    }

    private void ModifyGuildRequirementCallBack(bool _isOk)
    {
        // On failure the window stays open, keeping the entered values.
        if(_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinConditionEditSucceed"), 200f, 1f);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildlimitEditWin", true);
        }
    }

    private void btnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildlimitEditWin", true);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();   //说明:此处 要释放界面上所有的监听事件;
        btnGuildlimitEdit.onClick.RemoveAllListeners();
        // Runs on every close path, so this editor always hands back to the guild management
        // window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz(), null);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = this.windowBiz as GuildOperationBiz;
        InitInfo();
    }
}
