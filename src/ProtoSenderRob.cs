/*
 * Static helpers that each build one shard request message, copy the caller's arguments into its
 * fields, and wrap it in a ProtoSend as a Request with LogicSession.DefToken. Each then passes it
 * with the caller's handler to LogicSession.Instance.Send. They keep no state and check no
 * arguments: every int is narrowed by a plain cast, so out-of-range values wrap rather than fail.
 */
using System;
using UnityEngine;
using NetClient;



/// <summary>
/// 打劫
/// </summary>
 public class ProtoSenderRob
{

    /// <summary>
    /// The list request carries no fields; only the request code and the handler matter.
    /// </summary>
    public static void SendShardOwnerList(Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardOwnerList reqMsg = new ShardOwnerList();
        var protoSend = new ProtoSend(OutCodes.ShardOwnerList, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// The ushort and byte casts keep only the low bits, so a fragmentIndex of 300 is sent as 44
    /// and an itemId of 65536 as 0.
    /// </summary>
    public static void SendShardOpponentList(int itemId, int fragmentIndex, int fragmentId, Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardOpponentList reqMsg = new ShardOpponentList();
        reqMsg._hallows_id = (ushort)itemId;
        reqMsg._shard_idx = (byte)fragmentIndex;
        reqMsg._shard_id = (ushort)fragmentId;
        var protoSend = new ProtoSend(OutCodes.ShardOpponentList, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    public static void SendShardRobQuick(int playerId, int itemId, int fragmentIndex, int fragmentId, Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardRobQuick reqMsg = new ShardRobQuick();
        reqMsg._id = (uint)playerId;
        reqMsg._hallows_id = (ushort)itemId;
        reqMsg._shard_idx = (byte)fragmentIndex;
        reqMsg._shard_id = (ushort)fragmentId;
        var protoSend = new ProtoSend(OutCodes.ShardRobQuick, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// Same fields as SendShardRobQuick, but _times is always 5 and callers cannot choose the
    /// count.
    /// </summary>
    public static void SendShardRobRepeat(int playerId, int itemId, int fragmentIndex, int fragmentId, Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardRobRepeat reqMsg = new ShardRobRepeat();
        reqMsg._id = (uint)playerId;
        reqMsg._hallows_id = (ushort)itemId;
        reqMsg._shard_idx = (byte)fragmentIndex;
        reqMsg._shard_id = (ushort)fragmentId;
        reqMsg._times = 5;
        var protoSend = new ProtoSend(OutCodes.ShardRobRepeat, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    public static void SendShardQueryRobbedRecord(Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardQueryRobbedRecord reqMsg = new ShardQueryRobbedRecord();
        var protoSend = new ProtoSend(OutCodes.ShardQueryRobbedRecord, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }


    /// <summary>
    /// The hallows id goes out as a ushort, and isUseEneryItem is copied unchanged into
    /// _use_vigour_dan.
    /// </summary>
    public static void SendShardRobOnekey(int itemID, bool isUseEneryItem, Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardRobOnekey reqMsg = new ShardRobOnekey();
        reqMsg._hallows_id = (ushort)itemID;
        reqMsg._use_vigour_dan = isUseEneryItem;
        var protoSend = new ProtoSend(OutCodes.ShardRobOnekey, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }


    /// <summary>
    /// Unlike the other helpers here, the item id is narrowed to byte, so ids above 255 wrap;
    /// quantity is narrowed to byte as well.
    /// </summary>
    public static void SendShardFreeWar(int itemId, int quantity, Action<ProtoSend, ProtoRecv> _handler)
    {
        ShardFreeWar reqMsg = new ShardFreeWar();
        reqMsg._item_id = (byte)itemId;
        reqMsg._quantity = (byte)quantity;
        var protoSend = new ProtoSend(OutCodes.ShardFreeWar, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// 合成
    /// </summary>
    public static void SendShardCompose(int id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The id is sent as a ushort _item_id, so ids above 65535 wrap.
        ShardCompose reqMsg = new ShardCompose();
        reqMsg._item_id = (ushort)id;
        var protoSend = new ProtoSend(OutCodes.ShardCompose, MessageType.Request, LogicSession.DefToken, reqMsg, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }




}
