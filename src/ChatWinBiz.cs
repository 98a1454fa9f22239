/*
 * Sits between the chat window and IChatData. When the data is a ChatModel, the constructor
 * registers this biz on it. The selected private partner id lives in the chat data. The events
 * tell the window to switch channel, redraw the current conversation, or mark a friend with a red
 * point.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 聊天窗口的业务：当前私聊对象、好友列表，以及私聊消息到达时刷新当前会话或给对应好友标红点
/// </summary>
public class ChatWinBiz : CatBizBase
{
    IChatData chatData;

    /// <summary>
    /// 当前私聊对象改变
    /// </summary>
    public event Action ChatFreindChannel;
    /// <summary>
    /// 非当前私聊对象来了新消息，参数为对方ID
    /// </summary>
    public event Action<int> FreindRedPoint;
    /// <summary>
    /// 当前私聊会话内容改变
    /// </summary>
    public event Action<List<ChatData>> PrivateContentChange;

    public ChatWinBiz(IChatData _chatData)
    {
        chatData = _chatData;
        ChatModel model = _chatData as ChatModel;
        if (model != null)
        {
            model.SetChatWinBiz(this);
        }
    }

    public int GetSelectedPrivateID()
    {
        return chatData.GetPrivateID();
    }

    public void SetCurPrivateID(int _playerID)
    {
        chatData.SetPrivateID(_playerID);
        if (ChatFreindChannel != null)
        {
            ChatFreindChannel();
        }
    }

    public List<ChatData> GetCurDataList()
    {
        return chatData.GetCurList(GetSelectedPrivateID());
    }

    public void QueryFriendList(Action<bool> _callBack)
    {
        chatData.QueryFriendList(_callBack);
    }

    public List<ChatFriendData> GetFriendList()
    {
        return chatData.GetFriendList();
    }

    /// <summary>
    /// 刷新私聊面板，只有当前私聊对象的会话才显示
    /// </summary>
    public void RefreshPanelContent(int _playerID, List<ChatData> _list)
    {
        // Messages for anyone but the selected partner are ignored here, and nothing happens
        // without a subscriber.
        if (_playerID == GetSelectedPrivateID() && PrivateContentChange != null)
        {
            PrivateContentChange(_list);
        }
    }

    /// <summary>
    /// 当前私聊对象没有会话记录，清空面板
    /// </summary>
    public void ResetList()
    {
        if (PrivateContentChange != null)
        {
            PrivateContentChange(new List<ChatData>());
        }
    }

    /// <summary>
    /// 私聊消息发出或收到：当前会话直接刷新；别人的会话来了消息则标红点
    /// </summary>
    public void SendPrivate(int _playerID, List<ChatData> _list, bool _isSelf)
    {
        // Example: with partner 7 selected, a message for 7 redraws the panel. A received message
        // for 9 sets the red point and raises FreindRedPoint(9). The player's own message to 9
        // does nothing.
        if (_playerID == GetSelectedPrivateID())
        {
            RefreshPanelContent(_playerID, _list);
        }
        else if (!_isSelf)
        {
            chatData.SetPrivateRedpoint(true);
            if (FreindRedPoint != null)
            {
                FreindRedPoint(_playerID);
            }
        }
    }
}
