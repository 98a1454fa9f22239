/*
 * Each public method fills a request body from its arguments, or passes null when the request has
 * no fields. It then hands the body to the private Send with its outgoing code. Send wraps the
 * body as a request with LogicSession.DefToken and sends it on the logic session's instance. The
 * handler is passed through unchanged, so each caller handles its own reply.
 */
using System;
using NetClient;

/// <summary>
/// 好友: builds each friend request and sends it on the logic session with the caller's handler.
/// The list and one-key energy requests carry no fields.
/// </summary>
public class ProtoSenderFriend
{
    public static void Send_RequestApplyForFriendList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // A null body: the outgoing code alone identifies the request.
        ProtoSenderFriend.Send(OutCodes.FriendGetAllReq, null, _handler);
    }

    public static void Send_RequestBlackList(Action<ProtoSend, ProtoRecv> _handler)
    {
        ProtoSenderFriend.Send(OutCodes.FriendGetForbidList, null, _handler);
    }

    public static void Send_RequestMyFriendList(Action<ProtoSend, ProtoRecv> _handler)
    {
        ProtoSenderFriend.Send(OutCodes.FriendQueryList, null, _handler);
    }

    public static void Send_RequestRecommendList(Action<ProtoSend, ProtoRecv> _handler)
    {
        ProtoSenderFriend.Send(OutCodes.FriendQueryRecdList, null, _handler);
    }

    /// <summary>
    /// Accepts (true) or rejects (false) the request of the player _id.
    /// </summary>
    public static void Send_FriendApplyOper(uint _id, bool _accept, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendMangerAdd manage = new FriendMangerAdd();
        // The player id goes in _sid and the choice in _result.
        manage._sid = _id;
        manage._result = _accept;
        ProtoSenderFriend.Send(OutCodes.FriendMangerAdd, manage, _handler);
    }

    public static void Send_OneKeyFriendApplyOper(bool _accept, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendManagerAddOnekey manage = new FriendManagerAddOnekey();
        // No id is sent here, only the accept flag.
        manage._result = _accept;
        ProtoSenderFriend.Send(OutCodes.FriendManagerAddOnekey, manage, _handler);
    }

    public static void Send_AddToBlackList(uint _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendAddForbid forbid = new FriendAddForbid();
        // Adding to and deleting from the black list both send only the player id in _id.
        forbid._id = _id;
        ProtoSenderFriend.Send(OutCodes.FriendAddForbid, forbid, _handler);
    }

    public static void Send_DeleteFromBlackList(uint _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendDeleteForbid forbid = new FriendDeleteForbid();
        forbid._id = _id;
        ProtoSenderFriend.Send(OutCodes.FriendDeleteForbid, forbid, _handler);
    }

    public static void Send_SearchFriendByName(string _name, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendSearchName search = new FriendSearchName();
        // The name is passed as given, with no trimming or checks here.
        search._name = _name;
        ProtoSenderFriend.Send(OutCodes.FriendSearchName, search, _handler);
    }

    public static void Send_ApplyAddFriend(uint _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendApplyAdd apply = new FriendApplyAdd();
        // The target player's id goes in _rid.
        apply._rid = _id;
        ProtoSenderFriend.Send(OutCodes.FriendApplyAdd, apply, _handler);
    }

    public static void Send_DeleteFriend(uint _id, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendDelete delete = new FriendDelete();
        delete._id = _id;
        ProtoSenderFriend.Send(OutCodes.FriendDelete, delete, _handler);
    }

    public static void Send_FriendReceiveEnergy(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendReceiveEnergy receive = new FriendReceiveEnergy();
        // The int is cast to uint without a check, so a negative id wraps: -1 becomes 4294967295.
        receive._sender_id = (uint)_playerId;
        ProtoSenderFriend.Send(OutCodes.FriendReceiveEnergy, receive, _handler);
    }

    public static void Send_FriendSendEnergy(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        FriendSendEnergy send = new FriendSendEnergy();
        // The same unchecked cast as above, here into _receive_id.
        send._receive_id = (uint)_playerId;
        ProtoSenderFriend.Send(OutCodes.FriendSendEnergy, send, _handler);
    }

    public static void Send_FriendReceiveEnergyOnekey(Action<ProtoSend, ProtoRecv> _handler)
    {
        ProtoSenderFriend.Send(OutCodes.FriendReceiveEnergyOnekey, null, _handler);
    }

    public static void Send_FriendSendEnergyOnekey(Action<ProtoSend, ProtoRecv> _handler)
    {
        ProtoSenderFriend.Send(OutCodes.FriendSendEnergyOnekey, null, _handler);
    }

    private static void Send(OutCodes _code, object _body, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Every friend request is built the same way: MessageType.Request, the default token and
        // true as the last argument, then sent with false.
        ProtoSend proto = new ProtoSend(_code, MessageType.Request, LogicSession.DefToken, _body, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
}
