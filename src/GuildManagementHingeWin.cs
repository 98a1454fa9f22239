/*
 * Shows the guild management hub, with edit buttons for name, icon, job names, join limits,
 * announcement and declaration, plus a close button. Each edit button is visible only when the
 * matching permission check on GuildManagementHingeBiz passes, and this is decided once in
 * InitInfo when the window subscribes. A click checks the same permission again and, if it still
 * holds, opens the matching editor through a static GuildOperationBiz method. Listeners are added
 * after opening and all removed before closing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会
/// </summary>
public class GuildManagementHingeWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnRename;
    private Button btnIconChange;
    private Button btnJobRename;
    private Button btnLimitEdit;
    private Button btnAnnoEidt;
    private Button btnDeclarationEdit;
    private Button btnClose;

    private GuildManagementHingeBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnRename = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildRename");
        btnIconChange = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildIconChange");
        btnJobRename = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildJobRename");
        btnLimitEdit = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildLimitEdit");
        btnAnnoEidt = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildAnnouncementEdit");
        btnDeclarationEdit = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_GuildDeclarationEdit");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz has to be assigned before InitInfo, which reads every permission from it.
        biz = (GuildManagementHingeBiz) windowBiz;
        InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnRename.onClick.AddListener(BtnGuildNameEdit_OnClick);
        btnIconChange.onClick.AddListener(BtnGuildIconEidt_OnClick);
        btnJobRename.onClick.AddListener(BtnRenameJob_OnClick);
        btnLimitEdit.onClick.AddListener(BtnApplyLimitEdit_OnClick);
        btnAnnoEidt.onClick.AddListener(BtnAnnoEdit_OnClick);
        btnDeclarationEdit.onClick.AddListener(BtnDeclaration_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        // Removing the listeners here undoes OnAfterOpen, so reopening the window does not attach
        // a second handler to each button.
        btnRename.onClick.RemoveAllListeners();
        btnIconChange.onClick.RemoveAllListeners();
        btnJobRename.onClick.RemoveAllListeners();
        btnLimitEdit.onClick.RemoveAllListeners();
        btnAnnoEidt.onClick.RemoveAllListeners();
        btnDeclarationEdit.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

    }

    void BtnGuildNameEdit_OnClick()
    {
        // The permission is checked again at click time, so if it no longer holds, the click does
        // nothing even though the button is still shown.
        if (biz.CanChangeBaseInfo())
        {
            GuildOperationBiz.OpenWinModifyGuildName();
        }
    }

    void BtnGuildIconEidt_OnClick()
    {
        if (biz.CanChangeBaseInfo())
        {
            GuildOperationBiz.OpenWinModifyGuildIcon();
        }
    }

    void BtnAnnoEdit_OnClick()
    {
        if (biz.CanEditGuildAnno())
        {
            GuildOperationBiz.OpenWinModifyGuildNotice();
        }
    }

    void BtnRenameJob_OnClick()
    {
        if (biz.CanRenameGuildJob())
        {
            GuildOperationBiz.OpenWinModifyGuildJobName();
        }
    }

    void BtnApplyLimitEdit_OnClick()
    {
        if (biz.CanEidtApplyLimit())
        {
            GuildOperationBiz.OpenWinJoinRequirement();
        }
    }

    void BtnDeclaration_OnClick()
    {
        if (biz.CanEditGuildDeclaration())
        {
            GuildOperationBiz.OpenWinGuildDecleration();
        }
    }

    void BtnClose_OnClick()
    {
        // GetType().Name is the runtime class name, which here is GuildManagementHingeWin, and it
        // is passed as the window to close.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }
    /// <summary>
    /// 根据权限开启属性设置按钮
    /// </summary>
    void InitInfo()
    {
        // Rename and icon change share CanChangeBaseInfo, so these two buttons are always shown or
        // hidden together.
        btnRename.gameObject.SetActiveEx(biz.CanChangeBaseInfo());
        btnIconChange.gameObject.SetActiveEx(biz.CanChangeBaseInfo());
        btnJobRename.gameObject.SetActiveEx(biz.CanRenameGuildJob());
        btnLimitEdit.gameObject.SetActiveEx(biz.CanEidtApplyLimit());
        btnAnnoEidt.gameObject.SetActiveEx(biz.CanEditGuildAnno());
        btnDeclarationEdit.gameObject.SetActiveEx(biz.CanEditGuildDeclaration());
    }
    public bool OnEscapeClick()
    {
        // Escape closes the window only while it is opened and then reports the key as handled.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
