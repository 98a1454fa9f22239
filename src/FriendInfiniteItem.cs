/*
 * A friend row for an InfiniteScrollRect. When the base class recycles it to one end, it asks the
 * owning FriendScrollRect for the next or previous Friend. It then binds and shows that friend, or
 * hides itself when none is left. Init must run before any recycling, since it resolves
 * friendSorllRect.
 */
using UnityEngine;

public class FriendInfiniteItem : InfiniteItem
{

    private FriendItemCtrl friendItemCtrl;
    private FriendScrollRect friendSorllRect;
    private FriendListBiz biz;
    public void Init(FriendListBiz _biz)
    {
        biz = _biz;
        friendSorllRect = scrollRect as FriendScrollRect;

    }

    public void SetContent(Friend _friend)
    {
        if (friendItemCtrl == null)
        {
            // The controller is found on first use and reused afterwards.
            friendItemCtrl = GetComponentInChildren<FriendItemCtrl>();
        }
        friendItemCtrl.InitCtrl(biz, _friend);

    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        Friend _friend = friendSorllRect.GetNext();
        // When GetNext or GetLast has no friend left it returns default(Friend), which fails this
        // PlayerId test and hides the row.
        if (_friend.PlayerId > 0)
        {
            SetContent(_friend);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        Friend _friend = friendSorllRect.GetLast();
        if (_friend.PlayerId > 0)
        {
            SetContent(_friend);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
}
