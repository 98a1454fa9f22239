/*
 * Chat model contract for world, private and system messages. World sends and reads, friend-list
 * and blacklist queries, and online checks report through Action<bool> callbacks, while private
 * reads and sends return nothing. Receive methods take incoming messages by channel, system
 * messages are exposed as a Queue, and the private red point is a ReactiveProperty<bool> with its
 * own setter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public interface IChatData
{
    ReactiveProperty<bool> GetPrivateRedpoint();
    void SetPrivateRedpoint( bool _isOK );

    void ChatSendWorldChannel( ChatData _data, System.Action<bool> _callBack );
    void ChatReadWorldChannel(System.Action<bool> _callBack);

    void ChatReadPrivateChannel();
    void ChatSendPrivateChannel( ChatData _data);

    List<ChatData> GetCurList(int _keyID);

    void ReceiveWorld( ChatData _data );
    void ReceivePrivate( ChatData _data );
    void ReceiveSysChat(ChatData _data);

    bool GetIsFreindOp();
    void SetIsFreindOp(bool _isOpen);

    List<ChatData> GetWorldChannel();
    List<ChatFriendData> GetFriendList();
    void QueryFriendList( System.Action<bool> _callBack );

    void QueryFriendForAdd( System.Action<bool> _callBack );
    void QueryBlacklistForAdd( System.Action<bool> _callBack );

    void SetAddPrivate( ChatFriendData _data );
    void SetPrivateID( int _ID );
    int GetPrivateID();

    void QueryPlayerOnline(int _PlayID, System.Action<bool> _callBack );

    ChatData GetNextSysChat();

    System.Collections.Generic.Queue<ChatData> GetSysList();
}
