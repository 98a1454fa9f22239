/*
 * Keeps the client-side chat state for the world, team, guild and private channels, fills it from
 * server replies and pushes, and hands it to the chat window. Requests go out through ProtoSender
 * with a reply handler, and any request that takes a callback stores it in a single field, so each
 * reply reaches whichever caller was stored last. Before messages are read or added, the blacklist
 * is loaded from FriendModel if it is missing, and messages from blacklisted senders are dropped.
 * Incoming messages go to the open WorldChatWin through WinMsg; when that window is closed they
 * are queued and shown one at a time, two seconds apart. System notices are queued separately for
 * the marquee window. Init must run first, because it registers the guild push handler and fetches
 * the FriendModel that every blacklist check uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using UniRx;
using LitJson;
public class ChatModel : IChatData, IPersistent
{
    /// <summary>
    /// Private history, keyed by the other party's player ID; each list holds the messages
    /// exchanged with that player, in the order they were added.
    /// </summary>
    Dictionary<int, List<ChatData>> PrivateChannel = new Dictionary<int, List<ChatData>>();
    List<ChatData> GuildChannel = new List<ChatData>();
    /// <summary>
    /// Observable flag for the private-chat red dot; its subscribers see each change that
    /// SetPrivateRedpoint makes to Value.
    /// </summary>
    ReactiveProperty<bool> privateRedpoint = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Must run before any path that checks the blacklist, because those paths dereference
    /// friendData, which is set only here.
    /// </summary>
    public void Init()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddChatNotify, AddGuildChatNotify);
        friendData = PersistentMgr.Instance.GetInterface<FriendModel>();
    }
    public ReactiveProperty<bool> GetPrivateRedpoint()
    {
        return privateRedpoint;
    }
    public void SetPrivateRedpoint(bool _isOK)
    {
        privateRedpoint.Value = _isOK;
    }
    /// <summary>
    /// Builds a ChatData from a pushed guild message and routes it through ReceiveGuild. A message
    /// whose sender ID equals the local player's is dropped, because OnRecv_GuildAddChat already
    /// appends the local player's own guild sends.
    /// </summary>
    void AddGuildChatNotify(ProtoRecv _protoRecv)
    {
        GuildAddChatNotify chatData = new GuildAddChatNotify();
        _protoRecv.UnPack<GuildAddChatNotify>(chatData);
        ChatData data = new ChatData();
        data.PlayerID = (int)chatData._player_id;
        if (data.PlayerID == CharacterMgr.Instance.PlayerId.Value)
            return;
        data.PlayerName = chatData._name;
        data.ChatIcon = chatData._icon;
        data.PlayerLevel = chatData._level;
        data.ChatContent = chatData._content;
        data.SendTime = TimeUtil.GetDataTime((int)chatData._ts);
        data.IsSelf = CharacterMgr.Instance.TeamName.Value == data.PlayerName;
        data.chattype = ChatType.GuildChat;
        ReceiveGuild(data);
    }
    bool IsInitOp;
    public bool GetIsFreindOp()
    {
        return IsInitOp;
    }
    public void SetIsFreindOp(bool _isOpen)
    {
        IsInitOp = _isOpen;
    }


    /// <summary>
    /// Player ID of the selected private conversation; 0 means none is selected, in which case
    /// OnRecv_ChatRecentContacts picks the first contact.
    /// </summary>
    int CurPrivateID;
    public void SetPrivateID(int _ID)
    {
        CurPrivateID = _ID;
    }
    public int GetPrivateID()
    {
        return CurPrivateID;
    }
    #region 好友列表数据
    FriendModel friendData;
    Friend friendInfo;
    /// <summary>
    /// Opens a private chat with a friend from the friend list. The blacklist and world channel are
    /// loaded first, and the window opens only in the callback, so the friend is held in friendInfo
    /// until then.
    /// </summary>
    public void FriendListToChat(Friend _data)
    {
        friendInfo = _data;
        IChatData iData = PersistentMgr.Instance.GetInterface<IChatData>();
        iData.ChatReadWorldChannel(FriendListToChatCallBack);
    }
    /// <summary>
    /// On success this replaces biz with a new ChatWinBiz for the opened window, adds the friend as
    /// a local contact, selects it and tells the window to show private messages. On failure
    /// nothing happens.
    /// </summary>
    void FriendListToChatCallBack(bool _isOk)
    {
        if (_isOk)
        {
            IChatData iData = PersistentMgr.Instance.GetInterface<IChatData>();
            biz = new ChatWinBiz(iData);
            UIWindowController.Instance.OpenWindow("WorldChatWin", biz);
            ChatFriendData data = new ChatFriendData(friendInfo);
            SetAddPrivate(data);
            biz.SetCurPrivateID(data.PlayerId);
            WinMsg.SendMsg(WinMsgType.SetPrivateMessage);
        }
    }
    System.Action<bool> queryPlayerOnlineCallBack;
    /// <summary>
    /// The handler reads the stored callback when the reply arrives, so if two queries overlap,
    /// both replies go to the second caller.
    /// </summary>
    public void QueryPlayerOnline(int _PlayID, System.Action<bool> _callBack)
    {
        queryPlayerOnlineCallBack = _callBack;
        ProtoSender.Send_QueryOtherOnline((uint)_PlayID, OnRecv_QueryPlayerOnline);
    }
    /// <summary>
    /// On OpNg only a log line is written and the callback is not invoked, so callers receive no
    /// failure notice.
    /// </summary>
    void OnRecv_QueryPlayerOnline(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.QueryOtherOnlineOk:
                QueryOtherOnlineOk notify = new QueryOtherOnlineOk();
                _protoRecv.UnPack<QueryOtherOnlineOk>(notify);
                if (queryPlayerOnlineCallBack != null)
                    queryPlayerOnlineCallBack(notify._online);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询在线失败");
                break;
        }
    }
    /// <summary>
    /// Does nothing when the player is already in chatFriendDataList, the list last built from the
    /// server. Otherwise the entry goes to LocalityFriendDataList, which OnRecv_ChatRecentContacts
    /// merges into the next rebuilt list.
    /// </summary>
    public void SetAddPrivate(ChatFriendData _data)
    {
        for (int i = 0; i < chatFriendDataList.Count; i++)
        {
            if (chatFriendDataList[i].PlayerId == _data.PlayerId)
                return;
        }
        LocalityFriendDataList.Add(_data);
    }

    System.Action<bool> queryFriendListAddCallBack;
    /// <summary>
    /// Refreshes the friend list through FriendModel and passes on only success; a failed refresh
    /// never reaches _callBack.
    /// </summary>
    public void QueryFriendForAdd(System.Action<bool> _callBack)
    {
        queryFriendListAddCallBack = _callBack;
        friendData.QueryFriendList(QueryFriendForAddCallBack);
    }
    void QueryFriendForAddCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (queryFriendListAddCallBack != null)
                queryFriendListAddCallBack(true);
        }
    }
    System.Action<bool> queryBlacklistAddCallBack;
    /// <summary>
    /// Follows the same pattern as QueryFriendForAdd, applied to the blacklist.
    /// </summary>
    public void QueryBlacklistForAdd(System.Action<bool> _callBack)
    {
        queryBlacklistAddCallBack = _callBack;
        friendData.QueryBlackList(QueryBlacklistForAddCallBack);
    }
    void QueryBlacklistForAddCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (queryBlacklistAddCallBack != null)
                queryBlacklistAddCallBack(true);
        }
    }
    //得到当前右边列表的数据
    List<ChatFriendData> chatFriendDataList = new List<ChatFriendData>();
    /// <summary>
    /// Contacts added on the client that the server's recent-contact list may not include; they are
    /// kept across refreshes and merged in by name.
    /// </summary>
    List<ChatFriendData> LocalityFriendDataList = new List<ChatFriendData>();
    /// <summary>
    /// Returns the live list, which OnRecv_ChatRecentContacts clears and refills in place.
    /// </summary>
    public List<ChatFriendData> GetFriendList()
    {
        return chatFriendDataList;
    }
    System.Action<bool> queryFriendListCallBack;
    //得到当前右边列表的数据
    public void QueryFriendList(System.Action<bool> _callBack)
    {
        queryFriendListCallBack = _callBack;
        ProtoSender.Send_ChatRecentContacts(OnRecv_ChatRecentContacts);
    }
    /// <summary>
    /// Rebuilds the contact list from the server, adds local-only contacts, sorts the result,
    /// reports success and then refreshes the window if one is registered.
    /// </summary>
    void OnRecv_ChatRecentContacts(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ChatRecentContactsOk:
                ChatRecentContactsOk notify = new ChatRecentContactsOk();
                _protoRecv.UnPack<ChatRecentContactsOk>(notify);
                chatFriendDataList.Clear();
                for (int i = 0; i < notify._contact.Count; i++)
                {
                    ChatFriendData chat = new ChatFriendData();
                    chat.PlayerId = (int)notify._contact[i]._player_id;
                    chat.PlayName = notify._contact[i]._name;
                    // A contact counts as online when its last logout time is 0.
                    chat.IsOnline = notify._contact[i]._last_logout_tm == 0;
                    chat.PlayIcon = notify._contact[i]._icon;
                    chatFriendDataList.Add(chat);
                }
                // A local contact is added only when no server contact has the same PlayName;
                // matching is by name, not by ID.
                for (int i = 0; i < LocalityFriendDataList.Count; i++)
                {
                    bool isIn = false;
                    for (int j = 0; j < chatFriendDataList.Count; j++)
                    {
                        ChatFriendData pData = chatFriendDataList[j];
                        if (pData.PlayName.Equals(LocalityFriendDataList[i].PlayName))
                        {
                            isIn = true;
                            break;
                        }
                    }
                    if (!isIn)
                        chatFriendDataList.Add(LocalityFriendDataList[i]);
                }

                if (chatFriendDataList.Count > 0)
                {
                    // Online contacts come first. List.Sort is unstable, so the order inside each
                    // group may differ from the server's. Example: [A offline, B online, C
                    // offline] sorts to B first, then A and C in either order.
                    chatFriendDataList.Sort((left, right) =>
                    {
                        if (left.IsOnline && !right.IsOnline)
                            return -1;
                        if (!left.IsOnline && right.IsOnline)
                            return 1;
                        return 0;
                    });

                    // CurPrivateID is only given a default here and never replaced, so an existing
                    // selection survives a refresh.
                    if (CurPrivateID == 0)
                        CurPrivateID = chatFriendDataList[0].PlayerId;
                }
                if (queryFriendListCallBack != null)
                    queryFriendListCallBack(true);

                // A registered window gets the stored history of the selected contact, or an empty
                // list when there is none.
                if (biz != null)
                {
                    if (PrivateChannel.ContainsKey(CurPrivateID))
                        biz.RefreshPanelContent(CurPrivateID, PrivateChannel[CurPrivateID]);
                    else
                        biz.ResetList();
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询最新联系人失败");
                break;
        }
    }
    #endregion

    #region 世界频道数据
    /// <summary>
    /// Both lists stay null until the first successful world read, and null is the sign that they
    /// still need fetching.
    /// </summary>
    List<ChatData> WorldChannel;
    List<ChatData> TeamChannel;
    public List<ChatData> GetWorldChannel()
    {
        return WorldChannel;
    }
    System.Action<bool> chatSendWorldChannelCallBack;
    ChatData sendWorldData;
    /// <summary>
    /// The message is kept in sendWorldData and appended to WorldChannel only on OpOk, so
    /// WorldChannel must already be loaded by then.
    /// </summary>
    public void ChatSendWorldChannel(ChatData _data, System.Action<bool> _callBack)
    {
        chatSendWorldChannelCallBack = _callBack;

        sendWorldData = _data;
        ProtoSender.Send_ChatSendWorld(_data.ChatContent, OnRecv_ChatSendWorld);
    }
    void OnRecv_ChatSendWorld(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                WorldChannel.Add(sendWorldData);
                if (chatSendWorldChannelCallBack != null)
                    chatSendWorldChannelCallBack(true);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("发送失败");
                break;
        }
    }

    ChatWinBiz biz;
    public void SetChatWinBiz(ChatWinBiz _biz)
    {
        biz = _biz;
    }
    System.Action<bool> chatReadWorldCallBack;
    /// <summary>
    /// Fetches the world channel from the server only while WorldChannel is null; later calls
    /// answer at once from the cached lists.
    /// </summary>
    void ChatReadWorldCallBack(bool _Ok)
    {
        if (_Ok)
        {
            if (WorldChannel == null)
            {
                ProtoSender.Send_ChatReadWorld(OnRecv_ChatReadWorld);

            }
            else
            {
                if (chatReadWorldCallBack != null)
                    chatReadWorldCallBack(true);
            }
        }
    }
    /// <summary>
    /// Loads the blacklist first when FriendModel has none yet, so the world read can filter
    /// senders. _callBack may be null.
    /// </summary>
    public void ChatReadWorldChannel(System.Action<bool> _callBack = null)
    {
        chatReadWorldCallBack = _callBack;
        
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ChatReadWorldCallBack);
        }
        else
        {
            ChatReadWorldCallBack(true);
        }
    }
    
    /// <summary>
    /// Replaces both lists with the server's history and skips blacklisted senders. Messages with a
    /// non-null BossAsk go to TeamChannel and the rest to WorldChannel.
    /// </summary>
    void OnRecv_ChatReadWorld(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ChatReadWorldOk:
                ChatReadWorldOk notify = new ChatReadWorldOk();
                _protoRecv.UnPack<ChatReadWorldOk>(notify);
                WorldChannel = new List<ChatData>();
                TeamChannel = new List<ChatData>();
                for (int i = 0; i < notify._data.Count; i++)
                {
                    if (!IsInBlackLis((int)notify._data[i]._sid))
                    {
                        ChatData data = new ChatData(notify._data[i]);
                        if (data.BossAsk == null)
                            WorldChannel.Add(data);
                        else
                            TeamChannel.Add(data);
                    }
                }
                
                if (chatReadWorldCallBack != null)
                    chatReadWorldCallBack(true);

                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询世界频道失败");
                break;
        }
    }
    #endregion

    #region 公会频道数据
    public List<ChatData> GetGuildChannel()
    {
        return GuildChannel;
    }
    System.Action<bool> quildQueryChatListCallBack;
    /// <summary>
    /// Unlike the world channel, the guild list is requested from the server on every call once the
    /// blacklist is present.
    /// </summary>
    public void ChatReadGuildChannel(System.Action<bool> _callBack)
    {
        quildQueryChatListCallBack = _callBack;

        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(chatReadGuildChannelCallBack);
        }
        else
        {
            chatReadGuildChannelCallBack(true);
        }
    }
    void chatReadGuildChannelCallBack(bool _isok)
    {
        if (_isok)
        {
            ProtoSender.Send_GuildQueryChatList(OnRecv_GuildQueryChatList);
        }
    }
    public List<ChatData> GetTeamChannel()
    {
        return TeamChannel;
    }
    /// <summary>
    /// Clears GuildChannel, refills it without blacklisted senders and then reports success.
    /// </summary>
    void OnRecv_GuildQueryChatList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryChatListOk:
                GuildQueryChatListOk notify = new GuildQueryChatListOk();
                _protoRecv.UnPack<GuildQueryChatListOk>(notify);
                GuildChannel.Clear();

                for (int i = 0; i < notify._chats.Count; i++)
                {
                    if (!IsInBlackLis((int)notify._chats[i]._player_id))
                    {
                        ChatData data = new ChatData(notify._chats[i]);
                        GuildChannel.Add(data);
                    }
                }
                if (quildQueryChatListCallBack != null)
                    quildQueryChatListCallBack(true);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询工会频道失败");
                break;
        }
    }

    System.Action<bool> guildAddChatCallBack;
    string guildSendContent;
    /// <summary>
    /// The text is stored so that, on OpOk, the message is built locally from it with the local
    /// player's details, not from the reply.
    /// </summary>
    public void GuildAddChat(string _content, System.Action<bool> _callBack)
    {
        guildAddChatCallBack = _callBack;
        guildSendContent = _content;
        ProtoSender.Send_GuildAddChat(_content, OnRecv_GuildAddChat);
    }
    void OnRecv_GuildAddChat(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                // This constructor sets chattype to PrivateChat and ReceiveID to 0; the entry
                // counts as a guild message only because it is placed in GuildChannel.
                ChatData data = new ChatData(guildSendContent);
                GuildChannel.Add(data);
                if (guildAddChatCallBack != null)
                    guildAddChatCallBack(true);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("发送工会频道失败");
                break;
        }
    }
    #endregion

    #region 私聊频道数据
    /// <summary>
    /// No callback is taken; the result appears only later, through GetCurList or a window refresh.
    /// </summary>
    public void ChatReadPrivateChannel()
    {
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ChatReadPrivateChannelCallBack);
        }
        else
        {
            ChatReadPrivateChannelCallBack(true);
        }
    }
    void ChatReadPrivateChannelCallBack(bool _isok)
    {
        if (_isok)
        {
            ProtoSender.Send_ChatReadPrivate(OnRecv_ChatReadPrivate);
        }
    }
    List<ChatData> Temp = new List<ChatData>();
    /// <summary>
    /// Returns a copy of one conversation in the shared Temp list. The next call clears and reuses
    /// that same list, so a caller that keeps the result must copy it. An unknown ID gives an empty
    /// list.
    /// </summary>
    public List<ChatData> GetCurList(int _keyID)
    {
        Temp.Clear();
        if (PrivateChannel.ContainsKey(_keyID))
        {
            Temp.AddRange(PrivateChannel[_keyID]);
            return Temp;
        }
        return Temp;
    }
    /// <summary>
    /// Each message is filed under the sender when the sender is not the local player, and under
    /// the receiver when the receiver is not the local player. Example with local ID 5: a message
    /// from 9 to 5 and a message from 5 to 9 both go under key 9, so both sides of the conversation
    /// share one list.
    /// </summary>
    void OnRecv_ChatReadPrivate(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ChatReadPrivateOk:
                ChatReadPrivateOk notify = new ChatReadPrivateOk();
                _protoRecv.UnPack<ChatReadPrivateOk>(notify);
                int _myID = CharacterMgr.Instance.PlayerId.Value;
                PrivateChannel.Clear();
                for (int i = 0; i < notify._data.Count; i++)
                {
                    ChatData data = new ChatData(notify._data[i]);

                    if (data.PlayerID != _myID)
                    {
                        if (IsInBlackLis(data.PlayerID))
                            continue;
                        if (!PrivateChannel.ContainsKey(data.PlayerID))
                        {
                            List<ChatData> tarList = new List<ChatData>();
                            PrivateChannel.Add(data.PlayerID, tarList);
                        }
                        // ChatData does not override Equals, so Contains compares references. It
                        // only stops the same instance from being added twice under one key, as
                        // happens when the sender and receiver IDs are equal.
                        if (!PrivateChannel[data.PlayerID].Contains(data))
                        {
                            PrivateChannel[data.PlayerID].Add(data);
                        }

                    }
                    if (data.ReceiveID != _myID)
                    {
                        if (IsInBlackLis(data.PlayerID))
                            continue;
                        if (!PrivateChannel.ContainsKey(data.ReceiveID))
                        {
                            List<ChatData> tarList = new List<ChatData>();
                            PrivateChannel.Add(data.ReceiveID, tarList);
                        }

                        if (!PrivateChannel[data.ReceiveID].Contains(data))
                        {
                            PrivateChannel[data.ReceiveID].Add(data);
                        }
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询私有频道失败");
                break;
        }
    }
    ChatData sendPrivateData;
    /// <summary>
    /// The message must already carry ReceiveID; it is added to that receiver's history only after
    /// OpOk.
    /// </summary>
    public void ChatSendPrivateChannel(ChatData _chat)
    {
        sendPrivateData = _chat;
        ProtoSender.Send_ChatSendPrivate(_chat.ChatContent, (uint)_chat.ReceiveID, OnRecv_ChatSendPrivate);
    }
    void OnRecv_ChatSendPrivate(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                int _myID = CharacterMgr.Instance.PlayerId.Value;
                // A message sent to oneself is not stored, which matches the way
                // OnRecv_ChatReadPrivate files messages.
                if (sendPrivateData.ReceiveID != _myID)
                {
                    if (!PrivateChannel.ContainsKey(sendPrivateData.ReceiveID))
                    {
                        List<ChatData> tarList = new List<ChatData>();
                        PrivateChannel.Add(sendPrivateData.ReceiveID, tarList);
                    }
                    if (!PrivateChannel[sendPrivateData.ReceiveID].Contains(sendPrivateData))
                    {
                        PrivateChannel[sendPrivateData.ReceiveID].Add(sendPrivateData);
                    }
                }

                if (biz != null)
                {
                    biz.SendPrivate(sendPrivateData.ReceiveID, PrivateChannel[sendPrivateData.ReceiveID], true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("私聊发送失败");
                break;
        }
    }
    #endregion

    #region 接收数据处理
    /// <summary>
    /// Holds the most recent message passed to ReceiveWorld while the blacklist or world history it
    /// needs is loading.
    /// </summary>
    ChatData ReceiveWorldData;
    void ReceiveWorldCallBackToAdd(bool _isOk)
    {
        if (_isOk)
        {
            if (IsInBlackLis(ReceiveWorldData.PlayerID))
                return;
            // Messages with a BossAsk go to TeamChannel, but the open window is notified with
            // ChatType.WorldChat in both cases.
            if (ReceiveWorldData.BossAsk == null)
                WorldChannel.Add(ReceiveWorldData);
            else
            {
                TeamChannel.Add(ReceiveWorldData);
            }

            // When the chat window is open, it is told to refresh. Otherwise the message is queued
            // for a popup, and ShowInfo starts only if it is not already draining the queue.
            bool IsWorldChatOpen = UIWindowController.Instance.IsWindowOpened("WorldChatWin");
            if (IsWorldChatOpen)
            {
                WinMsg.SendMsg(WinMsgType.AddChatMessage, ChatType.WorldChat);
            }
            else
            {
                generalList.Enqueue(ReceiveWorldData);
                if (!IsBegin)
                {
                    CoDelegator.Coroutine(ShowInfo());
                }
            }
        }
    }
    /// <summary>
    /// If WorldChannel has not been loaded, the full history is read first and the new message is
    /// appended afterwards, so the lists that OnRecv_ChatReadWorld creates do not replace it.
    /// </summary>
    void ReceiveWorldCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (WorldChannel == null)
            {
                ChatReadWorldChannel(ReceiveWorldCallBackToAdd);
            }
            else
            {
                ReceiveWorldCallBackToAdd(true);
            }
        }
    }
    public void ReceiveWorld(ChatData _data)
    {
        ReceiveWorldData = _data;

        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ReceiveWorldCallBack);
        }
        else
        {
            ReceiveWorldCallBack(true);
        }

    }

    ChatData ReceiveGuildData;
    /// <summary>
    /// AddGuildChatNotify routes pushed guild messages here. Unlike ReceiveWorld, this path only
    /// ensures that the blacklist is loaded; it does not load the guild list.
    /// </summary>
    public void ReceiveGuild(ChatData _data)
    {
        ReceiveGuildData = _data;

        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ReceiveGuildCallBack);
        }
        else
        {
            ReceiveGuildCallBack(true);
        }
    }
    void ReceiveGuildCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (IsInBlackLis(ReceiveGuildData.PlayerID))
                return;
            // The message is appended to GuildChannel in every case, but the open window is
            // notified only when a biz is registered.
            bool IsWorldChatOpen = UIWindowController.Instance.IsWindowOpened("WorldChatWin");
            GuildChannel.Add(ReceiveGuildData);

            if (IsWorldChatOpen)
            {
                if (biz != null)
                {
                    WinMsg.SendMsg(WinMsgType.AddChatMessage, ChatType.GuildChat);
                }
            }
            else
            {
                generalList.Enqueue(ReceiveGuildData);
                if (!IsBegin)
                {
                    CoDelegator.Coroutine(ShowInfo());
                }
            }
        }
    }
    /// <summary>
    /// Linear scan of the blacklist IDs. BlackListIDList must be non-null, and callers reach this
    /// only after checking or requesting the blacklist.
    /// </summary>
    bool IsInBlackLis(int _playID)
    {
        for (int i = 0; i < friendData.BlackListIDList.Count; i++)
        {
            if (_playID == friendData.BlackListIDList[i])
            {
                return true;
            }
        }
        return false;
    }
    ChatData ReceivePrivateData;
    /// <summary>
    /// Messages from the local player are not stored here, because OnRecv_ChatSendPrivate stores
    /// the local player's own sends.
    /// </summary>
    void ReceivePrivateCallBack(bool _isok)
    {
        if (_isok)
        {
            if (IsInBlackLis(ReceivePrivateData.PlayerID))
                return;
            bool IsWorldChatOpen = UIWindowController.Instance.IsWindowOpened("WorldChatWin");

            int _myID = CharacterMgr.Instance.PlayerId.Value;
            if (ReceivePrivateData.PlayerID != _myID)
            {
                if (!PrivateChannel.ContainsKey(ReceivePrivateData.PlayerID))
                {
                    List<ChatData> tarList = new List<ChatData>();
                    PrivateChannel.Add(ReceivePrivateData.PlayerID, tarList);
                }

                if (!PrivateChannel[ReceivePrivateData.PlayerID].Contains(ReceivePrivateData))
                {
                    PrivateChannel[ReceivePrivateData.PlayerID].Add(ReceivePrivateData);
                }
            }

            if (IsWorldChatOpen)
            {
                if (biz != null && PrivateChannel.ContainsKey(ReceivePrivateData.PlayerID))
                {
                    // If the sender is the local player, no list exists for that key, so the view
                    // is not refreshed.
                    biz.SendPrivate(ReceivePrivateData.PlayerID, PrivateChannel[ReceivePrivateData.PlayerID], false);
                }
            }
            else
            {
                generalList.Enqueue(ReceivePrivateData);
                if (!IsBegin)
                {
                    CoDelegator.Coroutine(ShowInfo());
                }
            }
        }
    }
    public void ReceivePrivate(ChatData _data)
    {
        ReceivePrivateData = _data;
        if (friendData.BlackListIDList == null)
        {
            friendData.QueryBlackList(ReceivePrivateCallBack);
        }
        else
        {
            ReceivePrivateCallBack(true);
        }
    }

    /// <summary>
    /// True while a ShowInfo coroutine is running; it keeps a second coroutine from starting on the
    /// same queue.
    /// </summary>
    bool IsBegin;
    Queue<ChatData> generalList = new Queue<ChatData>();
    /// <summary>
    /// Shows queued messages one at a time, two seconds apart. Example: three messages queued at
    /// once are shown at 0 s, 2 s and 4 s, and IsBegin resets at 6 s after the last wait. A message
    /// queued during that time joins the same run.
    /// </summary>
    IEnumerator ShowInfo()
    {
        IsBegin = true;
        while (generalList.Count > 0)
        {
            WinMsg.SendMsg(WinMsgType.ReceiveShowChat, generalList.Dequeue());
            yield return new WaitForSeconds(2f);
        }
        IsBegin = false;
    }

    Queue<ChatData> sysList = new Queue<ChatData>();
    /// <summary>
    /// A notice with empty content is dropped; the language-keyed constructor produces empty
    /// content when the current language is missing. Other notices are queued in sysList, and the
    /// marquee window is opened if it is not already showing; when it is open, nothing more happens
    /// here.
    /// </summary>
    public void ReceiveSysChat(ChatData _data)
    {
        if (_data.ChatContent == string.Empty)
        {
            return;
        }
        sysList.Enqueue(_data);
        bool IsShow = UIWindowController.Instance.IsWindowOpened("MarqueeWin");
        if (IsShow)
        {
        }
        else
        {
            IChatData iData = PersistentMgr.Instance.GetInterface<IChatData>();
            MarqueeWinBiz marqueeBiz = new MarqueeWinBiz(iData);
            UIWindowController.Instance.OpenWindow("MarqueeWin", marqueeBiz);

        }
    }

    public Queue<ChatData> GetSysList()
    {
        return sysList;
    }
    /// <summary>
    /// Returns null rather than throwing when no notice is waiting.
    /// </summary>
    public ChatData GetNextSysChat()
    {
        if (sysList.Count > 0)
        {
            return sysList.Dequeue();
        }
        return null;
    }
    #endregion
}
/// <summary>
/// Contact entry for the right-hand list. Because it is a struct, changing a copy read from a list
/// leaves the list's element unchanged, although FriendChat still points to the same list.
/// </summary>
public struct ChatFriendData
{
    public int PlayIcon;
    public string PlayName;
    public int PlayerId;
    public bool IsOnline;
    public List<ChatData> FriendChat;
    /// <summary>
    /// Describes the other party of a message: the receiver when the local player sent it,
    /// otherwise the sender.
    /// </summary>
    public ChatFriendData(ChatData _data)
    {
        PlayName = _data.IsSelf ? _data.ReceiveName : _data.PlayerName;
        PlayerId = _data.IsSelf ? _data.ReceiveID : _data.PlayerID;
        PlayIcon = _data.IsSelf ? _data.ReceiveIcon : _data.ChatIcon;
        IsOnline = false;
        FriendChat = new List<ChatData>();
    }
    public ChatFriendData(Friend _data)
    {
        PlayName = _data.Name;
        PlayIcon = _data.Icon;
        // A friend counts as online when LastOnlineTime is 0, the same rule used for server
        // contacts.
        IsOnline = _data.LastOnlineTime == 0;
        PlayerId = _data.PlayerId;
        FriendChat = new List<ChatData>();
    }
}
/// <summary>
/// One chat message. The sender fields describe the author; the receiver fields are filled only by
/// the locally built and the private-message constructors.
/// </summary>
public class ChatData
{
    public int PlayerID;
    public string PlayerName;
    public int ChatIcon;
    public int PlayerLevel;
    public string ChatContent;
    public System.DateTime SendTime;
    public bool IsSelf;
	/// <summary>
	/// Non-null when CheckChatFormat recognises the content as a special format; world history and
	/// world pushes with this set go to the team list.
	/// </summary>
	public string[] BossAsk;
    public int ReceiveID;
    public string ReceiveName;
    public int ReceiveIcon;
    public int ReceiveLevel;
    public ChatType chattype;
    public ChatData() { }

    /// <summary>
    /// Builds a message typed by the local player. Blocked words are replaced first, and the
    /// filtered text is then checked for the special format; on a match, ChatDecode rebuilds the
    /// shown text from the player's name and the parsed parts.
    /// </summary>
    public ChatData(string __content, int _receiveID = 0, string _curPrivateName = null)
    {
        PlayerID = CharacterMgr.Instance.PlayerId.Value;
        PlayerName = CharacterMgr.Instance.TeamName.Value;
        PlayerLevel = CharacterMgr.Instance.TeamLevel.Value;
        ChatContent = StringUtil.ChatReplaceBlockedWords(__content);  //过滤方法
		BossAsk = StringUtil.CheckChatFormat(ChatContent);
        ChatContent = BossAsk == null ? ChatContent : StringUtil.ChatDecode(PlayerName, BossAsk);
        SendTime = TimeUtil.GetCurrentTimeByClient();
        IsSelf = true;
        ReceiveID = _receiveID;
        ReceiveName = _curPrivateName;
        // chattype is set to PrivateChat whatever _receiveID is.
        chattype = ChatType.PrivateChat;
        ChatIcon = CharacterMgr.Instance.TeamHeadIconId.Value;
    }
    /// <summary>
    /// Applies the same filtering and format check as the local constructor to server world
    /// messages; IsSelf is decided by matching names.
    /// </summary>
    public ChatData(NetClient.ChatWorldInfo _data)
    {
        PlayerID = (int)_data._sid;
        PlayerName = _data._sname;
        ChatIcon = _data._sicon;
        PlayerLevel = _data._slevel;
        ChatContent = StringUtil.ChatReplaceBlockedWords(_data._content);  //过滤方法
        BossAsk = StringUtil.CheckChatFormat(ChatContent);
        ChatContent = BossAsk == null ? ChatContent : StringUtil.ChatDecode(PlayerName, BossAsk);
        SendTime = TimeUtil.GetDataTime((int)_data._ts);
        IsSelf = CharacterMgr.Instance.TeamName.Value == PlayerName;
        chattype = ChatType.WorldChat;
	}
    /// <summary>
    /// Private and guild messages from the server are filtered but not format-checked, so BossAsk
    /// stays null for them.
    /// </summary>
    public ChatData(NetClient.ChatPrivateInfo _data)
    {
        PlayerID = (int)_data._sid;
        PlayerName = _data._sname;
        ChatIcon = _data._sicon;
        PlayerLevel = _data._slevel;
        ChatContent = StringUtil.ChatReplaceBlockedWords(_data._content);  //过滤方法
        SendTime = TimeUtil.GetDataTime((int)_data._ts);
        IsSelf = CharacterMgr.Instance.TeamName.Value == PlayerName;

        ReceiveID = (int)_data._rid;
        ReceiveName = _data._rname;
        ReceiveIcon = _data._ricon;
        ReceiveLevel = _data._rlevel;
        chattype = ChatType.PrivateChat;
    }
    public ChatData(NetClient.GuildChat _data)
    {
        PlayerID = (int)_data._player_id;
        PlayerName = _data._name;
        ChatIcon = _data._icon;
        PlayerLevel = _data._level;
        ChatContent = StringUtil.ChatReplaceBlockedWords(_data._content);  //过滤方法
        SendTime = TimeUtil.GetDataTime((int)_data._ts);
        IsSelf = CharacterMgr.Instance.TeamName.Value == PlayerName;
        chattype = ChatType.GuildChat;
    }
    /// <summary>
    /// Builds a system notice from a JSON object keyed by language ID. The entry for the current
    /// language becomes the content, and the content is empty when that language is missing; all
    /// other fields keep their defaults.
    /// </summary>
    public ChatData(string __content,ChatType _tyoe)
    {
        JsonData SysContentID = JsonMapper.ToObject<JsonData>(__content);
        RefLanguageType language = RefLanguageType.GetRefData(LanguageSelectedWin.currentLanguageType);
        string languageTypeID = language.phpId;
        if (SysContentID.Keys.Contains(languageTypeID))
        {
            ChatContent = SysContentID[languageTypeID].ToString();
        }
        else
        {
            ChatContent =string.Empty;     
        }   
    }
}
