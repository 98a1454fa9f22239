/*
 * Shows one guild's details from the GuildInfoBiz given to the window, filled once in
 * AddSubscribe. The apply and cancel buttons call the biz. On a successful reply the window swaps
 * which button shows and passes the new state to biz.CurGuildGroup.ApplyChange. Listeners are
 * added on open and removed before close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A guild of the join list in detail: its icon, name, level, members, limits for joining and
/// declaration, with the button that asks to join it or takes the request back.
/// </summary>
public class GuildInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Image imgGuildIcon;
    private Text txtGuildName;
    private Text txtGuildLevel;
    private Text txtMemberCount;
    private Text txtLevelLimit;
    private Text txtPowerLimit;
    private Text txtDeclaration;

    private Button btnApply;
    private Button btnCancel;
    private Button btnClose;

    private GuildInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgGuildIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildInfo/Go_GuildIcon/Img_Icon");
        txtGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name");
        txtGuildLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Level/Txt_Level");
        txtMemberCount = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_Number");
        txtLevelLimit = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Limit/Txt_LevelLimit");
        txtPowerLimit = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Limit/Txt_PowerLimit");
        txtDeclaration = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Announcement/Txt_Declaration");

        btnApply = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_Apply");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_Cancel");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast and InitInfo run together, so the window must be opened with a GuildInfoBiz
        // whose SpecificInfo is set.
        biz = (GuildInfoBiz)windowBiz;
        InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnApply.onClick.AddListener(BtnApply_OnClick);
        btnCancel.onClick.AddListener(BtnCancel_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnApply.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    private void InitInfo()
    {
        GuildSpecificInfo info = biz.SpecificInfo;
        // The biz turns the stored icon id into a sprite name.
        RefIcon.SetSprite(imgGuildIcon, biz.GetCurGuildIcon(info.icon));
        txtGuildName.text = info.name;
        // The level is filled into the GuildLevel text.
        txtGuildLevel.text = GameMessage.GetLang("GuildLevel", info.level);
        // Shown as current/max, for example 18/30.
        txtMemberCount.text = StringUtil.StringBuild(info.memberNum, "/", info.maxmemberNum);
        // Both limits show as plain numbers.
        txtLevelLimit.text = info.levelLimit.ToString();
        txtPowerLimit.text = info.powerLimit.ToString();
        // An empty declaration shows the same placeholder as the guild's own requests window.
        txtDeclaration.text = !string.IsNullOrEmpty(info.declaration) ? info.declaration : GameMessage.GetLang("$Win_GuildJoinRequestManage_05");
        // isCompleteApply from the server decides which button shows when the window opens.
        SetApplied(info.isCompleteApply);
    }

    // Only one of the two buttons shows: the request is asked for, or it can be taken back.
    private void SetApplied(bool _applied)
    {
        btnApply.gameObject.SetActive(!_applied);
        btnCancel.gameObject.SetActive(_applied);
    }

    private void BtnApply_OnClick()
    {
        // The buttons stay as they are until the reply, so a failed request leaves apply showing.
        biz.ApplyJoinGuild(ApplyJoinGuildCallBack);
    }

    private void ApplyJoinGuildCallBack(bool _isOk)
    {
        if (_isOk)
        {
            SetApplied(true);
            // The same state goes to biz.CurGuildGroup, keeping it in step with these buttons.
            biz.CurGuildGroup.ApplyChange(true);
        }
    }

    private void BtnCancel_OnClick()
    {
        // The cancel path mirrors the apply path: only a successful reply swaps the buttons back
        // and updates the group.
        biz.CancelJoinGuild(CancelJoinGuildCallBack);
    }

    private void CancelJoinGuildCallBack(bool _isOk)
    {
        if (_isOk)
        {
            SetApplied(false);
            biz.CurGuildGroup.ApplyChange(false);
        }
    }

    private void BtnClose_OnClick()
    {
        // Closes by the window's name; OnPreClose then removes the three listeners.
        Singleton<UIWindowController>.Instance.CloseWindow("GuildInfoWin");
    }
}
