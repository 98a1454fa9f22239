/*
 * Recycled row of the invitation scroll list that hands each notify to its child
 * BIInvitationInfoCtrl. Init must run first to find that child and bind biz. On scroll the next or
 * previous notify is fetched, and the content is hidden when the notify carries no positive
 * PlayerId.
 */
using UnityEngine;

public class BIInvitationInfiniteItem : InfiniteItem {
    private BIInvitationScrollRect biInvitationScrollRect;

    private BIInvitationInfoCtrl invaitionInfoCtrl;

    private BIInvitationListBiz biz;

    public void Init(BIInvitationListBiz _biz) {
        biz = _biz;
        biInvitationScrollRect = (BIInvitationScrollRect)this.scrollRect;
        invaitionInfoCtrl = transform.Find("InvitationContent").GetComponent<BIInvitationInfoCtrl>();
    }

    public void SetContent(BIInviteJoinNotify _notify) {
        invaitionInfoCtrl.Init(biz, _notify);
    }

    public override void DoFirstToLast() {
        base.DoFirstToLast();

        BIInviteJoinNotify notify = biInvitationScrollRect.GetNext();

        // GetNext returns a newly constructed notify when nothing is left after the window; a
        // non-positive PlayerId is treated as "no data" and hides the content.
        if (notify.PlayerId > 0) {
            invaitionInfoCtrl.gameObject.SetActive(true);
            invaitionInfoCtrl.Init(biz, notify);
        } else {
            invaitionInfoCtrl.gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst() {
        base.DoLastToFirst();

        BIInviteJoinNotify notify = biInvitationScrollRect.GetLast();

        if (notify.PlayerId > 0) {
            invaitionInfoCtrl.gameObject.SetActive(true);
            invaitionInfoCtrl.Init(biz, notify);
        } else {
            invaitionInfoCtrl.gameObject.SetActive(false);
        }
    }
}
