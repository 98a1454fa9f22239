/*
 * Shows the guild's join-request management screen: the declaration text, the level and power
 * limits, and the list of pending requests. The window's biz is cast from windowBiz in
 * AddSubscribe, supplies the guild data and the request list, and the screen is filled once there.
 * Declaration and requirement changes arrive through two events on biz.GuildOperation, which are
 * subscribed after opening and removed after closing. Refusing all requests goes through biz, and
 * the list is refilled only when the callback reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildJoinRequestManageWin : UIBaseWindow,IEscapeClickHandler
{
    private Text txtDeclaration;
    private InputField txtLimitLevel;
    private InputField txtLimitPower;

  
    private Button btnClose;
    private Button btnRefuseAllApply;
    private GuildJoinRequestScrollRect guildJoinRequestScrollRect;

    private GuildOperationBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtDeclaration = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Announcement/Txt_Declaration");
        txtLimitLevel = UGUITool.GetChildControl<InputField>(gameObject, "Go_Limit/Go_LimitLevel/Ipf_Account");
        txtLimitPower = UGUITool.GetChildControl<InputField>(gameObject, "Go_Limit/Go_LimitPower/Ipf_Account");
        btnClose = UGUITool.GetChildControl<Button>(gameObject,"Btn_Close");
        btnRefuseAllApply = UGUITool.GetChildControl<Button>(gameObject, "Btn_RefuseAll");
        guildJoinRequestScrollRect = UGUITool.GetChildControl<GuildJoinRequestScrollRect>(gameObject, "Go_ApplyList/Go_ApplyList");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be set before RefreshContent reads from it and before OnAfterOpen subscribes to
        // its events.
        biz = (GuildOperationBiz) windowBiz;
        RefreshContent();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseClick);
        btnRefuseAllApply.onClick.AddListener(BtnRefuseAllApplyClick);
        // Each += here is paired with a -= in OnAfterClose; without that pairing, every reopening
        // would add another handler to the same events.
        biz.GuildOperation.GuildDeclarationChanged += RefreshDeclaration;
        biz.GuildOperation.GuildRequirementChanged += RefreshRequirement;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        btnClose.onClick.RemoveAllListeners();
        btnRefuseAllApply.onClick.RemoveAllListeners();
        biz.GuildOperation.GuildDeclarationChanged -= RefreshDeclaration;
        biz.GuildOperation.GuildRequirementChanged -= RefreshRequirement;
    }

    public bool OnEscapeClick()
    {
        // Escape is handled only while the window is opened, closing it like the close button;
        // otherwise it returns false to report the key as not handled.
        if (windowState == WindowState.Opened)
        {
            BtnCloseClick();
            return true;
        }
        return false;
    }

    void BtnCloseClick()
    {
        GuildNavigationWin.CloseGuildInfoWin();
    }

    void BtnRefuseAllApplyClick()
    {
        biz.BatchRefuseJoinRequest(BatchResuseAllCallBack);
    }

    void BatchResuseAllCallBack(bool _ok)
    {
        // On failure the list is left as it was.
        if (_ok)
        {
            guildJoinRequestScrollRect.RefreshContent(biz,biz.GuildOperation.QueryJoinRequestList());
        }
    }

    void RefreshContent()
    {
        // The two handlers ignore their sender and args, so null is passed here to reuse them for
        // the first fill.
        RefreshDeclaration(null,null);
        RefreshRequirement(null,null);
        RefreshJoinRequest();
    }


    void RefreshJoinRequest()
    {
        guildJoinRequestScrollRect.RefreshContent(biz,biz.GuildOperation.QueryJoinRequestList());
    }

    void RefreshDeclaration(object _obj, System.EventArgs e)
    {
        // A null or empty declaration falls back to a localized placeholder text.
        txtDeclaration.text = !string.IsNullOrEmpty(biz.GuildData.GetGuildBaseData().Declaration) ? biz.GuildData.GetGuildBaseData().Declaration : GameMessage.GetLang("$Win_GuildJoinRequestManage_05");
    }

    void RefreshRequirement(object _obj, System.EventArgs e)
    {
        JoinRequirement require = biz.GuildData.GetGuildBaseData().Requirement;
        txtLimitLevel.text = require.level.ToString();
        txtLimitPower.text = require.power.ToString();
    }
}
