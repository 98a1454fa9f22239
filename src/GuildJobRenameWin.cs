/*
 * Lets the player rename the guild's four jobs and sends the new names through the window's biz.
 * OnInitGUI finds the controls, and AddSubscribe takes the biz and fills each field with the
 * current name. OnAfterOpen and OnPreClose add and remove the button listeners as a pair. Confirm
 * copies the four texts into the biz and asks it to send them, and the window closes itself only
 * when the reply reports success. Every close goes through OnPreClose and so reopens the
 * management window, whether it comes from the close button, Escape or a successful rename.
 */
using UnityEngine.UI;

/// <summary>
/// The names of the guild's four jobs, each typed in its own field; biz checks them all before
/// they are sent.
/// </summary>
public class GuildJobRenameWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnConfirm;
    private InputField ipfLeader;
    private InputField ipfViceLeader;
    private InputField ipfElite;
    private InputField ipfNormal;

    private GuildJobRenameBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildJobRename/Btn_Close");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildJobRename/Btn_Confirm");
        ipfLeader = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobList/Go_Leader/Ipf_Name");
        ipfViceLeader = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobList/Go_ViceLeader/Ipf_Name");
        ipfElite = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobList/Go_Elite/Ipf_Name");
        ipfNormal = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildJobRename/Go_JobList/Go_Normal/Ipf_Name");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // windowBiz must be a GuildJobRenameBiz, or this cast throws. Every later method reads
        // biz.
        biz = (GuildJobRenameBiz)windowBiz;
        // Each field starts with the job's name as it is now.
        ipfLeader.text = biz.PresidentJobNameOld;
        ipfViceLeader.text = biz.VicePresidentJobNameOld;
        ipfElite.text = biz.EliteJobNameOld;
        ipfNormal.text = biz.NormalJobNameOld;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseClick);
        btnConfirm.onClick.AddListener(BtnConfirmClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
        // As the guild's other edits do, closing returns to the management window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());
    }

    /// <summary>
    /// Acts only while the window is fully open. Returning false leaves the Escape press unhandled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnCloseClick();
            return true;
        }
        return false;
    }

    private void BtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildJobRenameWin");
    }

    private void BtnConfirmClick()
    {
        // The fields are copied exactly as typed, with no trimming or checking here. The biz keeps
        // the old and new names side by side.
        biz.PresidentJobNameNew = ipfLeader.text;
        biz.VicePresidentJobNameNew = ipfViceLeader.text;
        biz.EliteJobNameNew = ipfElite.text;
        biz.NormalJobNameNew = ipfNormal.text;
        biz.RequestRenameJob(RenameJobCallBack);
    }

    private void RenameJobCallBack(bool _ok)
    {
        // On failure the window stays open and keeps the typed names, so the player can edit them
        // and try again.
        if (_ok)
        {
            BtnCloseClick();
        }
    }
}
