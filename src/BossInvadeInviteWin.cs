/*
 * Shows the players the leader can invite. AddSubscribe hands the window's BossInvadeInviteBiz and
 * its invitee list to the scroll view. The close button and the escape key both close this window
 * by name.
 */
using UnityEngine.UI;

/// <summary>
/// The players the raid's leader may invite, each with an invite button; its close button goes
/// back to the team.
/// </summary>
public class BossInvadeInviteWin : UIBaseWindow, IEscapeClickHandler
{
    private BossInvadeInviteScrollView inviteScrollView;
    private Button btnClose;

    public bool OnEscapeClick()
    {
        BtnClose_OnClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        inviteScrollView = UGUITool.GetChildControl<BossInvadeInviteScrollView>(gameObject, "Go_Invite/Go_ScrollRect");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Invite/Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        BossInvadeInviteBiz biz = windowBiz as BossInvadeInviteBiz;
        inviteScrollView.RefreshContent(biz.InviteeList, biz);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeInviteWin", true);
    }
}
