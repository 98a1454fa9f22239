using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天里点开的玩家信息菜单：私聊、拉黑、加好友，以及菜单摆放的位置。
/// </summary>
public class ChatPlayerInfoWinBiz : CatBizBase
{
    public int playerID;
    public Transform transform;//点击的聊天条目
    public Vector3 offset;
    public float top;//菜单本地Y的上限
    public float bom;//菜单本地Y的下限

    private ChatData chatData;
    private IChatData iChatData;
    private ChatWinBiz chatWinBiz;
    private Action<bool> queryIsOnlineCallBack;

    public ChatPlayerInfoWinBiz(ChatData _chatData, IChatData _iChatData, ChatWinBiz _chatWinBiz, Transform _transform, Vector3 _offset, float _top, float _bom)
    {
        chatData = _chatData;
        playerID = _chatData.PlayerID;
        iChatData = _iChatData;
        chatWinBiz = _chatWinBiz;
        transform = _transform;
        offset = _offset;
        top = _top;
        bom = _bom;
    }

    private FriendModel Friends
    {
        get { return Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>(); }
    }

    /// <summary>
    /// 对方在线才能私聊：在线时把他加进私聊列表并选中。
    /// </summary>
    public void QueryIsOnline(int _playerId, Action<bool> _callBack)
    {
        queryIsOnlineCallBack = _callBack;
        iChatData.QueryPlayerOnline(_playerId, QueryIsOnlineCallBack);
    }

    private void QueryIsOnlineCallBack(bool _online)
    {
        if (_online)
        {
            ChatFriendData data = new ChatFriendData(chatData);
            data.IsOnline = true;
            iChatData.SetAddPrivate(data);
            if (chatWinBiz != null)
                chatWinBiz.SetCurPrivateID(data.PlayerId);
            else
                iChatData.SetPrivateID(data.PlayerId);
        }
        if (queryIsOnlineCallBack != null)
            queryIsOnlineCallBack(_online);
    }

    public void QueryBlacklistList(Action<bool> _callBack)
    {
        iChatData.QueryBlacklistForAdd(_callBack);
    }

    public List<int> ChatGetBlacklist()
    {
        return Friends.BlackListIDList;
    }

    public void SendAddBlack(Action<bool> _callBack)
    {
        Friends.AddToBlackList(playerID, _callBack);
    }

    public void QueryFriendList(Action<bool> _callBack)
    {
        iChatData.QueryFriendForAdd(_callBack);
    }

    public List<Friend> ChatGetFriend()
    {
        return Friends.FriendList;
    }

    public void SendAddFriend(Action<bool> _callBack)
    {
        Friends.AddFriend(playerID, _callBack);
    }
}
