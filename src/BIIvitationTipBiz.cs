/*
 * Backs the invitation tips, keeping a snapshot of at most three latest invitations from
 * BossInvadeModel. The constructor subscribes to the model's invite event, and each invite
 * rebuilds the snapshot and raises InviteJoinEvent. Accept and refuse address invitations by their
 * index in the snapshot. A successful reply rebuilds the snapshot before the UI callback runs.
 * UnRegNotify detaches from the model.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 世界boss挑战邀请业务处理
/// </summary>
public class BIIvitationTipBiz : CatBizBase
{
    /// <summary>
    /// 最多显示的tip数量
    /// </summary>
    private const int MAX_TIP_COUNT = 3;

    /// <summary>
    /// 返回用户是否同意加入
    /// </summary>
    public event BIGlobalHandler InviteJoinEvent;

    private BossInvadeModel model;
    /// <summary>
    /// Snapshot replaced on each invite and after a successful reply, so an index is valid only for
    /// the snapshot the UI last read.
    /// </summary>
    private List<BIInviteJoinNotify> notifyList;

    private Action<bool> acceptJoinCallBack_UI;
    private Action<bool> refuseJoinCallBack_UI;

    public BIIvitationTipBiz(BossInvadeModel _model)
    {
        this.model = _model;
        // Fetches at most MAX_TIP_COUNT entries, so NotifyCount is 3 or fewer.
        this.notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);

        RegNotify();
    }

    public int NotifyCount
    {
        get { return notifyList.Count; }
    }

    public void RegNotify()
    {
        // C# events keep duplicates, so each extra call after the constructor makes
        // InviteJoinNotify run once more per invite.
        model.BossInvadeInviteJoinEvent += InviteJoinNotify;
    }

    public void UnRegNotify()
    {
        model.BossInvadeInviteJoinEvent -= InviteJoinNotify;
    }

    public void AcceptInvitation(int _index, Action<bool> _callBack)
    {
        int inviterId;
        string tokenStr;
        // _index must be below NotifyCount, or the list indexer throws.
        BIInviteJoinNotify target = notifyList[_index];

        inviterId = target.PlayerId;
        tokenStr = notifyList[_index].Token;

        this.acceptJoinCallBack_UI = _callBack;
        // true is passed here, while the invitation list screen passes false.
        model.RequestAcceptJoin(inviterId, tokenStr, true, AcceptInvitationCallBack);
    }

    public void RefuseInvitation(int _index, Action<bool> _callBack)
    {
        int inviterId = notifyList[_index].PlayerId;
        this.refuseJoinCallBack_UI = _callBack;
        model.RequestRefuseJoin(inviterId, 0, RefuseInvitationCallBack);
    }

    private void AcceptInvitationCallBack(bool _isOk)
    {
        if (_isOk)
        {
            notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        }
        if (acceptJoinCallBack_UI != null)
        {
            acceptJoinCallBack_UI(_isOk);
        }
    }

    private void RefuseInvitationCallBack(bool _isOk)
    {
        // On failure the snapshot is kept as it was, and the UI still gets false.
        if (_isOk)
        {
            notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        }
        if (refuseJoinCallBack_UI != null)
        {
            refuseJoinCallBack_UI(_isOk);
        }
    }

    private void InviteJoinNotify()
    {
        notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        if (InviteJoinEvent != null)
        {
            InviteJoinEvent();
        }
    }
}
