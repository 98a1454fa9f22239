/*
 * Lists the pending boss raid invitations held by the window's BIInvitationListBiz and acts on the
 * chosen one. AddSubscribe stores the biz and fills the scroll rect, and every button handler
 * later relies on that stored field. Accept and refuse both go through the biz with a callback
 * that acts only on success. Accepting closes every window and opens the prepare window on a fresh
 * teammate biz over the persisted BossInvadeModel; refusing redraws the list from the biz.
 */
using UnityEngine.UI;

/// <summary>
/// The boss raids the player is invited to: each inviter with the boss and its level, the one
/// tapped chosen. Accepting joins the chosen raid's team, whose window opens; refusing turns it
/// down; the close button goes back.
/// </summary>
public class BossInvadeInvitationWin : UIBaseWindow, IEscapeClickHandler
{
    private BIInvitationScrollRect invitationScrollRect;
    private Button btnAccept;
    private Button btnRefuse;
    private Button btnClose;
    private BIInvitationListBiz biz;

    /// <summary>
    /// Always reports the escape as handled, whatever state the window is in, and closes the window
    /// the same way the close button does.
    /// </summary>
    public bool OnEscapeClick()
    {
        BtnClose_OnClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        invitationScrollRect = UGUITool.GetChildControl<BIInvitationScrollRect>(gameObject, "Go_Invitation/Go_ScrollRect");
        btnAccept = UGUITool.GetChildControl<Button>(gameObject, "Go_Invitation/Btn_Accept");
        btnRefuse = UGUITool.GetChildControl<Button>(gameObject, "Go_Invitation/Btn_Refuse");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Invitation/Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The invitation list, acceptance and refusal all come from this biz, so it must be set
        // before the list is drawn or any button is pressed.
        biz = windowBiz as BIInvitationListBiz;
        invitationScrollRect.RefreshContent(biz, biz.InvitationList);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAccept.onClick.AddListener(BtnAccept_OnClick);
        btnRefuse.onClick.AddListener(BtnRefuse_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnAccept.onClick.RemoveAllListeners();
        btnRefuse.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
    }

    private void BtnAccept_OnClick()
    {
        // Nothing changes on a failed acceptance; the window stays open with its list as it was.
        biz.AcceptInvitation(_ok =>
        {
            if (_ok)
            {
                // Every window is closed before the prepare window opens, so the raid team screen
                // replaces this one rather than stacking on it.
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                BITeammateBiz teammateBiz = new BITeammateBiz(Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>());
                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", teammateBiz);
            }
        });
    }

    private void BtnRefuse_OnClick()
    {
        biz.RefuseInvitation(_ok =>
        {
            if (_ok)
            {
                // The list is rebuilt from biz.InvitationList, so the refused invitation
                // disappears only if the biz has already dropped it from that list.
                invitationScrollRect.RefreshContent(biz, biz.InvitationList);
            }
        });
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeInvitationWin", true);
    }
}
