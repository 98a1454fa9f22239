using System;
using System.Collections.Generic;

/// <summary>
/// The players the raid leader may invite, and which of them were invited already.
/// </summary>
public class BossInvadeInviteBiz : CatBizBase
{
    private readonly BossInvadeModel model;
    private readonly HashSet<int> invitedIds = new HashSet<int>();

    public List<BIInviteeData> InviteeList { get; private set; }

    public BossInvadeInviteBiz(List<BIInviteeData> _inviteeList)
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        InviteeList = _inviteeList != null ? _inviteeList : new List<BIInviteeData>();
    }

    public bool IsAlreadyInviteed(int _playerId)
    {
        return invitedIds.Contains(_playerId);
    }

    /// <summary>
    /// Invites the player; once the server takes it, the player counts as invited.
    /// </summary>
    public void RequestInviteJoin(int _playerId, Action<bool> _callBack)
    {
        model.RequestInviteJoin(_playerId, _ok =>
        {
            if (_ok)
            {
                invitedIds.Add(_playerId);
            }
            if (_callBack != null)
            {
                _callBack(_ok);
            }
        });
    }
}
