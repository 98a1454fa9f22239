/*
 * Static helpers for stage requests: each fills one message type from its arguments and narrows
 * ints with plain casts. It then wraps the message as a Request ProtoSend and hands it, with the
 * caller's handler, to LogicSession.Instance.Send. Most pass LogicSession.DefToken as the third
 * ProtoSend argument; Send_CustomPassBuyTimes passes the literal 122 there instead. Only
 * Send_CustomPassResult does more than copy fields, building a text record from battle data before
 * sending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetClient;
/// <summary>
/// 副本信息
/// </summary>
 public class Stage_ProtoSender
{
    /// <summary>
    /// 开始挑战关卡
    /// </summary>
    /// <param name="_autoMatch">是否为匹配玩家</param>
    /// <param name="_handler">回调</param>
    public static void Send_CustomPassFight(bool _autoMatch, Action<ProtoSend, ProtoRecv> _handler, int _stageID, List<int> heroList)
    {
        // The message carries the stage id as a ushort, so ids above 65535 wrap.
        CustomPassFight customPassFight = new CustomPassFight();
        customPassFight._custom_pass_id = (ushort)_stageID;
        var protoSend = new ProtoSend(OutCodes.CustomPassFight, MessageType.Request, LogicSession.DefToken, customPassFight, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// 战斗结算
    /// 新结算 ：包括关卡星级计算
    /// </summary>
    public static void Send_CustomPassResult(bool _autoMatch, Action<ProtoSend, ProtoRecv> _handler, bool _win, int _star, List<PlayerBattleData> _battleData)
    {
        // _win is copied as is and _star is narrowed to byte, so star counts above 255 wrap.
        CustomPassResult2 customPassResult = new CustomPassResult2();
        customPassResult._win = _win;
        customPassResult._star = (byte)_star;
        // At most the first three entries are recorded. Each appends "ActorId,Damage", with ";"
        // between entries but not after the last; entries (101, 5000) and (102, 3000) append
        // "101,5000;102,3000". An empty list appends nothing, and a null list throws on Count.
        int length = Mathf.Min(_battleData.Count, 3);
        for (int i = 1; i <= length; i++)
        {
            customPassResult._record = customPassResult._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
            if (i != length)
            {
                customPassResult._record += ";";
            }
        }
        CatDebugger.LogWarning("战斗数据 : " + customPassResult._record);
        var protoSend = new ProtoSend(OutCodes.CustomPassResult2, MessageType.Request, LogicSession.DefToken, customPassResult, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// 扫荡
    /// </summary>
    /// <param name="_autoMatch">是否为匹配玩家</param>
    /// <param name="_handler">回调</param>
    /// <param name="_stageID">关卡ID</param>
    /// <param name="_times">扫荡的次数</param>
    public static void Send_CustomPassSweep(bool _autoMatch, Action<ProtoSend, ProtoRecv> _handler, int _stageID, int _times)
    {
        // Both values are narrowed: the stage id to ushort and _times to byte, so a sweep count of
        // 256 is sent as 0.
        CustomPassSweep customPassSweep = new CustomPassSweep();
        customPassSweep._custom_pass_id = (ushort)_stageID;
        customPassSweep._times = (byte)_times;
        var protoSend = new ProtoSend(OutCodes.CustomPassSweep, MessageType.Request, LogicSession.DefToken, customPassSweep, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// 领取章节宝箱
    /// </summary>
    public static void Send_CustomPassReward(bool _autoMatch, Action<ProtoSend, ProtoRecv> _handler, int _chapterID, int _nodeIndex)
    {
        // The chapter id is sent as a ushort and the node index as a byte.
        CustomPassReward customPassReward = new CustomPassReward();
        customPassReward._chapter_id = (ushort)_chapterID;
        customPassReward._node_index = (byte)_nodeIndex;
        var protoSend = new ProtoSend(OutCodes.CustomPassReward, MessageType.Request, LogicSession.DefToken, customPassReward, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// 副本额外掉落
    /// </summary>
    /// <param name="_stageId">关卡ID</param>
    public static void Send_CustomPassExtraDrop(int _stageId, Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassExtraDrop customPassExtraDrop = new CustomPassExtraDrop();
        customPassExtraDrop._custom_pass_id = (ushort)_stageId;
        var protoSend = new ProtoSend(OutCodes.CustomPassExtraDrop, MessageType.Request, LogicSession.DefToken, customPassExtraDrop, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    /// <summary>
    /// 副本里面领取 累积星级奖励
    /// </summary>
    /// <param name="_starid">星级</param>
    /// <param name="_handler">回调</param>
    public static void Send_CustomPassStarReward(int _starid, Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassStarReward customPassStarReward = new CustomPassStarReward();
        // _starid is converted to uint, so a negative value wraps to a large number instead of
        // being rejected.
        customPassStarReward._star = (uint)_starid;
        var protoSend = new ProtoSend(OutCodes.CustomPassStarReward, MessageType.Request, LogicSession.DefToken, customPassStarReward, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }


    /// <summary>
    /// 副本里面领取 章节星级奖励
    /// </summary>
    /// <param name="_chapter_id">章id</param>
    /// <param name="_type">章节种类</param>
    /// <param name="_handler">回调</param>
    public static void Send_ChapterStarReward(int _chapter_id, ChapterLevelType _type, Action<ProtoSend, ProtoRecv> _handler)
    {
        ChapterStarReward chapterStarReward = new ChapterStarReward();
        // Here the chapter id is narrowed to byte, unlike the ushort used in
        // Send_CustomPassReward, and the enum is sent as its underlying value cast to byte.
        chapterStarReward._chapter_id = (byte)_chapter_id;
        chapterStarReward._type = (byte)_type;
        var protoSend = new ProtoSend(OutCodes.ChapterStarReward, MessageType.Request, LogicSession.DefToken, chapterStarReward, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }

    public static void Send_CustomPassBuyTimes(int challengeId, int times, Action<ProtoSend, ProtoRecv> _handler)
    {
        CustomPassBuyTimes msgReq = new CustomPassBuyTimes();
        // challengeId goes out as a ushort and times as a byte, so a times of 256 is sent as 0.
        msgReq._custom_pass_id = (ushort)challengeId;
        msgReq._buy_times = (byte)times;
        var protoSend = new ProtoSend(OutCodes.CustomPassBuyTimes, MessageType.Request, (byte)122, msgReq, true);
        LogicSession.Instance.Send(protoSend, _handler, false);
    }
}
