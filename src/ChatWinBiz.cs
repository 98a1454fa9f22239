using System;
using System.Collections.Generic;

/// <summary>
/// 聊天窗口的业务：私聊对象的选择、好友列表和当前私聊内容都取自聊天数据。
/// </summary>
public class ChatWinBiz : CatBizBase
{
    private IChatData iChatData;

    /// <summary>
    /// 选中的私聊好友变了
    /// </summary>
    public event Action ChatFreindChannel;

    /// <summary>
    /// 没有选中的好友发来了私聊（参数是他的PlayerId）
    /// </summary>
    public event Action<int> FreindRedPoint;

    public ChatWinBiz(IChatData _iChatData)
    {
        iChatData = _iChatData;
    }

    public void SetCurPrivateID(int _playerId)
    {
        iChatData.SetPrivateID(_playerId);
        if (ChatFreindChannel != null)
            ChatFreindChannel();
    }

    public int GetSelectedPrivateID()
    {
        return iChatData.GetPrivateID();
    }

    /// <summary>
    /// 当前私聊对象的聊天记录
    /// </summary>
    public List<ChatData> GetCurDataList()
    {
        return iChatData.GetCurList(iChatData.GetPrivateID());
    }

    public void QueryFriendList(Action<bool> _callBack)
    {
        iChatData.QueryFriendList(_callBack);
    }

    public List<ChatFriendData> GetFriendList()
    {
        return iChatData.GetFriendList();
    }

    /// <summary>
    /// 好友列表刷新后，显示这个好友的私聊内容
    /// </summary>
    public void RefreshPanelContent(int _playerId, List<ChatData> _chatList)
    {
        SetCurPrivateID(_playerId);
        WinMsg.SendMsg(WinMsgType.AddChatMessage, ChatType.PrivateChat);
    }

    /// <summary>
    /// 当前私聊对象没有记录：清空私聊内容
    /// </summary>
    public void ResetList()
    {
        if (ChatFreindChannel != null)
            ChatFreindChannel();
        WinMsg.SendMsg(WinMsgType.AddChatMessage, ChatType.PrivateChat);
    }

    /// <summary>
    /// 发出或收到一条私聊：正在和他私聊就刷新内容，否则收到的私聊给他亮红点。
    /// </summary>
    public void SendPrivate(int _playerId, List<ChatData> _chatList, bool _isSelf)
    {
        if (_playerId == GetSelectedPrivateID())
        {
            WinMsg.SendMsg(WinMsgType.AddChatMessage, ChatType.PrivateChat);
        }
        else if (!_isSelf && FreindRedPoint != null)
        {
            FreindRedPoint(_playerId);
        }
    }
}
