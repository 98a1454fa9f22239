/*
 * Backs the menu opened from a player in chat. The constructor captures the clicked message's
 * player id and the placement values. The methods forward friend, blacklist and online queries to
 * IChatData or FriendModel. QueryIsOnline also opens a private chat with that player when the
 * reply says they are online. It does this through the open chat window's biz if there is one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天中点开玩家头像的菜单：私聊、拉黑、加好友，以及菜单的位置
/// </summary>
public class ChatPlayerInfoWinBiz : CatBizBase
{
    ChatData chatData;
    IChatData iChatData;
    ChatWinBiz chatWinBiz;
    FriendModel friendModel;

    public int playerID { get; private set; }
    public Transform transform { get; private set; }
    public Vector3 offset { get; private set; }
    public float top { get; private set; }
    public float bom { get; private set; }

    public ChatPlayerInfoWinBiz(ChatData _chatData, IChatData _iChatData, ChatWinBiz _chatWinBiz, Transform _transform, Vector3 _offset, float _top, float _bom)
    {
        chatData = _chatData;
        iChatData = _iChatData;
        chatWinBiz = _chatWinBiz;
        // The target player comes from the message, and both Send methods act on this id.
        playerID = _chatData.PlayerID;
        transform = _transform;
        offset = _offset;
        top = _top;
        bom = _bom;
        friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
    }

    /// <summary>
    /// 对方在线时加入私聊列表并设为当前私聊对象，回调参数为是否在线
    /// </summary>
    public void QueryIsOnline(int _playerID, Action<bool> _callBack)
    {
        iChatData.QueryPlayerOnline(_playerID, (_online) =>
        {
            if (_online)
            {
                // The private entry is built from the stored message, not from _playerID.
                iChatData.SetAddPrivate(new ChatFriendData(chatData));
                // With a chat window biz, selecting through it also raises that biz's channel
                // event. Without one, the id is only stored in the chat data.
                if (chatWinBiz != null)
                {
                    chatWinBiz.SetCurPrivateID(_playerID);
                }
                else
                {
                    iChatData.SetPrivateID(_playerID);
                }
            }
            if (_callBack != null)
            {
                _callBack(_online);
            }
        });
    }

    public void QueryBlacklistList(Action<bool> _callBack)
    {
        iChatData.QueryBlacklistForAdd(_callBack);
    }

    public List<int> ChatGetBlacklist()
    {
        return friendModel.BlackListIDList;
    }

    public void QueryFriendList(Action<bool> _callBack)
    {
        iChatData.QueryFriendForAdd(_callBack);
    }

    public List<Friend> ChatGetFriend()
    {
        return friendModel.FriendList;
    }

    public void SendAddBlack(Action<bool> _callBack)
    {
        friendModel.AddToBlackList(playerID, _callBack);
    }

    public void SendAddFriend(Action<bool> _callBack)
    {
        friendModel.AddFriend(playerID, _callBack);
    }
}
