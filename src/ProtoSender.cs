/*
 * Builds outgoing client requests and hands them to the network sessions. Most methods create one
 * message object, copy their arguments into its fields, and wrap it in a ProtoSend with an
 * OutCodes opcode and MessageType.Request. Where a field is smaller than the parameter, the value
 * is narrowed on the way. Account, lobby, guild and other non-battle requests go through
 * LogicSession.Instance with LogicSession.DefToken; the requests in the PvE region go through
 * FightSession.Instance with LogicSession.DefFightToken. The open-service activity requests all
 * share OutCodes.ActivityQuery and tell each other apart only by a JSON payload written with
 * JsonFx. A few methods wrap the caller's callback in a closure so the response handler also
 * receives values from the request, and the guide-data request reuses one static byte list across
 * calls.
 */
using NetClient;
using System.Collections.Generic;
using UnityEngine;
using System;
using JsonFx.Json;

public class ProtoSender
{
    /// <summary>
    /// Reusable buffer used only by Send_SetGuideData. Each call clears and refills it, then hands
    /// it to the message by reference, so it holds only the latest call's steps.
    /// </summary>
    private static List<byte> guideList = new List<byte>();

    /// <summary> 活动查询
    /// </summary>
    /// <param name="_activity"></param>
    /// <param name="_action"></param>
    /// <param name="_handler"></param>
    public static void Send_OpenServiceActivity(string _activity, string _action, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Generic activity request where the caller picks both the activity and the action. Every
        // activity method in this file sends OutCodes.ActivityQuery, so these two strings inside
        // the JSON are the only thing that separates one activity request from another.
        ActivityQuery query = new ActivityQuery();

        // Both values are text, so a string-valued dictionary is enough here. The other activity
        // methods use object values so that numeric ids are written as JSON numbers rather than
        // strings.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic[ExportKey._activity] = _activity;
        dic[ExportKey._action] = _action;
        // Writer settings are rebuilt on every call. The dictionary is flat (depth 1, no object
        // references), so neither the 256 depth limit nor the cycle setting changes what is
        // written for this payload.
        JsonFx.Serialization.DataWriterSettings settings = new JsonFx.Serialization.DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore;
        JsonWriter jsonWriter = new JsonWriter(settings);
        // The whole dictionary becomes a single JSON object string in _jdata. This method sets no
        // other field on ActivityQuery.
        query._jdata = jsonWriter.Write(dic);

        // Uses the four-argument ProtoSend overload, like the other activity and arena list
        // requests. Most later logic requests pass true as a fifth argument.
        ProtoSend requestSend = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, LogicSession.DefToken, query);
        LogicSession.Instance.Send(requestSend, _handler, false);
    }

    /// <summary> 活动查询
    /// </summary>
    /// <param name="_activity"></param>
    /// <param name="_action"></param>
    /// <param name="_activityId"></param>
    /// <param name="_handler"></param>
    public static void Send_OpenServiceActivityQuery(string _activity, string _action, int _activityId, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Same as Send_OpenServiceActivity plus a numeric activity id. The id is the reason the
        // dictionary values are typed object.
        ActivityQuery query = new ActivityQuery();
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[ExportKey._activity] = _activity;
        dic[ExportKey._action] = _action;
        // The int is boxed and stays a JSON number, e.g. _activityId 3 is written as 3 and not
        // "3".
        dic[ExportKey._a] = _activityId;
        // Identical writer setup to the method above. Each method builds its own settings, so
        // changing them here affects only this request.
        JsonFx.Serialization.DataWriterSettings settings = new JsonFx.Serialization.DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore;
        JsonWriter jsonWriter = new JsonWriter(settings);
        query._jdata = jsonWriter.Write(dic);

        ProtoSend requestSend = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, LogicSession.DefToken, query);
        LogicSession.Instance.Send(requestSend, _handler, false);
    }
    /// <summary>
    /// 开服活动领取
    /// </summary>
    /// <param name="_taskId"></param>
    /// <param name="_handler"></param>
    public static void Send_OpenServiceActivityGain(int _taskId, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Open-service reward claim. The activity and action are fixed literals, so callers supply
        // only the task id.
        ActivityQuery query = new ActivityQuery();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[ExportKey._activity] = "OpenService";
        dic[ExportKey._action] = "Gain";
        // The task id goes under the ExportKey._e key. For example, _taskId 12 gives an object
        // with three members: activity "OpenService", action "Gain" and the number 12.
        dic[ExportKey._e] = _taskId;
        JsonFx.Serialization.DataWriterSettings settings = new JsonFx.Serialization.DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore;
        JsonWriter jsonWriter = new JsonWriter(settings);
        query._jdata = jsonWriter.Write(dic);

        ProtoSend requestSend = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, LogicSession.DefToken, query);
        LogicSession.Instance.Send(requestSend, _handler, false);
    }
    /// <summary>
    /// Sends the "QueryHalf" action for a given day. The payload has the same shape as
    /// Send_OpenServiceActivityBuy; only the action literal differs.
    /// </summary>
    public static void Send_OpenServiceActivityQueryHalf(int _day, Action<ProtoSend, ProtoRecv> _handler)
    {
        ActivityQuery query = new ActivityQuery();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[ExportKey._activity] = "OpenService";
        dic[ExportKey._action] = "QueryHalf";
        // The day number is stored under ExportKey._d, the same key the Buy request uses.
        dic[ExportKey._d] = _day;
        JsonFx.Serialization.DataWriterSettings settings = new JsonFx.Serialization.DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore;
        JsonWriter jsonWriter = new JsonWriter(settings);
        query._jdata = jsonWriter.Write(dic);

        ProtoSend requestSend = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, LogicSession.DefToken, query);
        LogicSession.Instance.Send(requestSend, _handler, false);
    }


    /// <summary>
    /// 1元购
    /// </summary>
    /// <param name="_day">第几版本</param>
    /// <param name="_handler"></param>
    public static void Send_OpenServiceActivityBuy(int _day, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Payload layout: activity "OpenService", action "Buy", and the version number from _day
        // under ExportKey._d.
        ActivityQuery query = new ActivityQuery();

        Dictionary<string, object> dic = new Dictionary<string, object>();

        dic[ExportKey._activity] = "OpenService";
        dic[ExportKey._action] = "Buy";
        dic[ExportKey._d] = _day;
        JsonFx.Serialization.DataWriterSettings settings = new JsonFx.Serialization.DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore;
        JsonWriter jsonWriter = new JsonWriter(settings);
        query._jdata = jsonWriter.Write(dic);

        ProtoSend requestSend = new ProtoSend(OutCodes.ActivityQuery, MessageType.Request, LogicSession.DefToken, query);
        LogicSession.Instance.Send(requestSend, _handler, false);
    }

    /// <summary>
    /// Arena rank list request. The message has no fields to fill, so the opcode alone identifies
    /// it.
    /// </summary>
    public static void Send_AsyPvpRank(Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaRankList rankList = new ArenaRankList();
        // Four-argument ProtoSend overload, the same as the activity requests above.
        ProtoSend requestMapData = new ProtoSend(OutCodes.ArenaRankList2, MessageType.Request, LogicSession.DefToken, rankList);
        LogicSession.Instance.Send(requestMapData, _handler, false);
    }

    /// <summary>
    /// Arena opponent list request, built with the same empty-message pattern as Send_AsyPvpRank.
    /// </summary>
    public static void Send_AsyncPvpOpponentList(Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaMatchList matchList = new ArenaMatchList();
        ProtoSend requestMapData = new ProtoSend(OutCodes.ArenaMatchList2, MessageType.Request, LogicSession.DefToken, matchList);
        LogicSession.Instance.Send(requestMapData, _handler, false);
    }

    /// <summary>
    /// Starts an arena fight against one opponent. The opponent is identified by both player id and
    /// rank, and a group index byte is also sent.
    /// </summary>
    public static void Send_ArenaFightMatch(uint _rank, uint _id, byte _group_idx, Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaFightMatch2 pvpFightMatch = new ArenaFightMatch2();
        pvpFightMatch._target_id = _id;
        pvpFightMatch._target_rank = _rank;
        pvpFightMatch._group_idx = _group_idx;
        // Passes false as the fifth ProtoSend argument; most logic requests in this file pass
        // true.
        ProtoSend proto = new ProtoSend(OutCodes.ArenaFightMatch2, MessageType.Request, LogicSession.DefToken, pvpFightMatch, false);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// Reports an arena fight outcome together with a compact damage record for at most three
    /// participants. A null _battleData list throws NullReferenceException at the Count access,
    /// before anything is sent.
    /// </summary>
    public static void Send_ArenaFightResult(uint _fight_id, bool _win, Action<ProtoSend, ProtoRecv> _handler,List<PlayerBattleData> _battleData)
    {
        ArenaFightResult3 result = new ArenaFightResult3();
        result._fight_id = _fight_id;
        result._win = _win;
        // Caps the record at three entries. A longer list contributes only its first three; a
        // shorter one is used whole. With an empty list n is 0, the loop does not run, and _record
        // keeps the message object's initial value.
        int n= Mathf.Min(_battleData.Count,3);

        // The loop is one-based so that i == n marks the last entry, and it reads element i-1.
        // Trace, starting from an empty record, with entries (101, 500) and (102, 250): n = 2; i =
        // 1 appends "101,500" and then ";"; i = 2 appends "102,250", giving "101,500;102,250".
        for (int i = 1; i <=n; i++)
        {
            // Each entry is ActorId and Damage, each converted with ToString and joined by a
            // comma.
            result._record += _battleData[i-1].ActorId.ToString() + "," + _battleData[i-1].Damage.ToString();
            // A semicolon goes only between entries, never after the last one.
            if(i!=n)
            {
                result._record += ";";
            }
        }
        // Logs the finished record string before the request is built.
        CatDebugger.LogWarning("战斗数据 : " + result._record);
        ProtoSend proto = new ProtoSend(OutCodes.ArenaFightResult3, MessageType.Request, LogicSession.DefToken, result,true);
        LogicSession.Instance.Send(proto, _handler, false);      
    }

    /// <summary>
    /// Arena sweep request. times is a byte, so at most 255 sweeps fit in one request.
    /// </summary>
    public static void Send_ArenaSwipeRequest(uint rank, byte times, Action<ProtoSend, ProtoRecv> _handler)
    {
        ArenaSweepMatch sweep = new ArenaSweepMatch();
        sweep._rank = rank;
        sweep._times = times;
        ProtoSend proto = new ProtoSend(OutCodes.ArenaSweepMatch2, MessageType.Request, LogicSession.DefToken, sweep, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// Arena fight-history request. The message carries no fields.
    /// </summary>
    public static void Send_RequestArenaRecord(Action<ProtoSend, ProtoRecv> handler)
    {
        ArenaQueryFightRecord record = new ArenaQueryFightRecord();
        ProtoSend proto = new ProtoSend(OutCodes.ArenaQueryFightRecord2, MessageType.Request, LogicSession.DefToken, record, true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    //竞技场快速购买
    public static void Send_ArenaBuyFightTimes(ushort _time,Action<ProtoSend, ProtoRecv> handler)
    {
        // _buy_times has the same ushort type as the parameter, so the value is copied without
        // narrowing.
        ArenaBuyFightTimes times = new ArenaBuyFightTimes();
        times._buy_times = _time;
        ProtoSend proto = new ProtoSend(OutCodes.ArenaBuyFightTimes, MessageType.Request, LogicSession.DefToken, times, true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    /// <summary>
    /// _isok picks the path. When true, the request goes through LogicSession.Send with a false
    /// third argument; when false, it goes through InteralSend, which takes only the proto and
    /// handler. _isok defaults to true.
    /// </summary>
    public static void Send_SetGuideData(byte[] _steps, Action<ProtoSend, ProtoRecv> handler,bool _isok=true)
    {
        // Clearing first makes the list hold exactly the bytes of _steps; without it, steps from
        // earlier calls would pile up in the shared buffer.
        guideList.Clear();
        SetGuideData _guide = new SetGuideData();

        // A null _steps array makes AddRange throw ArgumentNullException before anything is sent.
        // An empty array sends an empty list.
        guideList.AddRange(_steps);
        // The message keeps a reference to the shared static list, not a copy. Its contents stay
        // as given only until the next call clears the list.
        _guide._guide = guideList;
        ProtoSend proto = new ProtoSend(OutCodes.SetGuideData, MessageType.Request, LogicSession.DefToken, _guide, true);
        if(_isok)
        {
            LogicSession.Instance.Send(proto, handler, false);
        }else
        {
            LogicSession.Instance.InteralSend(proto, handler);
        }       
    }

    public static void Send_RequireGuideRewards(int _id, Action<ProtoSend, ProtoRecv> handler)
    {
        RequireGuideRewards _send = new RequireGuideRewards();
        // The int id is narrowed to byte, so the usable range is 0..255. In an unchecked context a
        // larger value keeps only its low 8 bits, e.g. 260 becomes 4.
        _send._guide_id = (byte)_id;
        ProtoSend proto = new ProtoSend(OutCodes.RequireGuideRewards, MessageType.Request, LogicSession.DefToken, _send, true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_ArenaClearCD(Action<ProtoSend, ProtoRecv> handler)
    {
        // Clears the arena cooldown with an empty message.
        ArenaClearCD clearCD = new ArenaClearCD();
        ProtoSend proto = new ProtoSend(OutCodes.ArenaClearCD, MessageType.Request, LogicSession.DefToken, clearCD,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    #region 远征

    public static void Send_BossCreateTeam(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Expedition team requests start here. Each builds its message, fills any target player
        // id, and sends through the logic session with true as the fifth ProtoSend argument.
        BossCreateTeam createTeam = new BossCreateTeam();
        ProtoSend proto = new ProtoSend(OutCodes.BossCreateTeam, MessageType.Request, LogicSession.DefToken, createTeam,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossDestroyTeam(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Disbands the player's team. The message has no fields.
        BossDestroyTeam _destroyTeam = new BossDestroyTeam();
        ProtoSend proto = new ProtoSend(OutCodes.BossDestroyTeam, MessageType.Request, LogicSession.DefToken, _destroyTeam,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossQueryInviteeList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Lists players who can be invited, using the versioned BossQueryInviteeList2 message and
        // opcode.
        BossQueryInviteeList2 queryInviteeList = new BossQueryInviteeList2();
        ProtoSend proto = new ProtoSend(OutCodes.BossQueryInviteeList2, MessageType.Request, LogicSession.DefToken, queryInviteeList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossInviteJoin(uint _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Invites one specific player by id.
        BossInviteJoin inviteJoin = new BossInviteJoin();
        inviteJoin._player_id = _playerId;
        ProtoSend proto = new ProtoSend(OutCodes.BossInviteJoin, MessageType.Request, LogicSession.DefToken, inviteJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossGlobalInviteJoin(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Invitation with no target player, unlike Send_BossInviteJoin which names one.
        BossGlobalInviteJoin bgInviteJoin = new BossGlobalInviteJoin();
        ProtoSend proto = new ProtoSend(OutCodes.BossGlobalInviteJoin, MessageType.Request, LogicSession.DefToken, bgInviteJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossKickTeammate(uint _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Removes a teammate, identified by player id.
        BossKickTeammate _kickTeammate = new BossKickTeammate();
        _kickTeammate._player_id = _playerId;
        ProtoSend proto = new ProtoSend(OutCodes.BossKickTeammate, MessageType.Request, LogicSession.DefToken, _kickTeammate, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossBeginFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Starts the team fight. The message has no fields.
        BossBeginFight _beginFight = new BossBeginFight();
        ProtoSend proto = new ProtoSend(OutCodes.BossBeginFight, MessageType.Request, LogicSession.DefToken, _beginFight,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossAcceptJoin(uint _playerId, string _token, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Accepts an invitation. The inviting player's id and the token string supplied by the
        // caller are both sent back.
        BossAcceptJoin bAcceptJoin = new BossAcceptJoin();
        bAcceptJoin._player_id = _playerId;
        bAcceptJoin._token = _token;
        ProtoSend proto = new ProtoSend(OutCodes.BossAcceptJoin, MessageType.Request, LogicSession.DefToken, bAcceptJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossRefuseJoin(uint _playerId, byte _reason, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Declines an invitation, with a one-byte reason code chosen by the caller.
        BossRefuseJoin bRefuseJoin = new BossRefuseJoin();
        bRefuseJoin._player_id = _playerId;
        bRefuseJoin._reason = _reason;
        ProtoSend proto = new ProtoSend(OutCodes.BossRefuseJoin, MessageType.Request, LogicSession.DefToken, bRefuseJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossLeaveTeam(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Leaves the current team. The message has no fields.
        BossLeaveTeam bLeaveTeam = new BossLeaveTeam();
        ProtoSend proto = new ProtoSend(OutCodes.BossLeaveTeam, MessageType.Request, LogicSession.DefToken, bLeaveTeam,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossSetReady(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Ready and cancel-ready are separate opcodes rather than one toggle, so the caller must
        // pick the matching method.
        BossSetReady setReady = new BossSetReady();
        ProtoSend proto = new ProtoSend(OutCodes.BossSetReady, MessageType.Request, LogicSession.DefToken, setReady,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossCancelReady(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Counterpart of Send_BossSetReady, with the same empty-message layout.
        BossCancelReady cancelReady = new BossCancelReady();
        ProtoSend proto = new ProtoSend(OutCodes.BossCancelReady, MessageType.Request, LogicSession.DefToken, cancelReady,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossSetForm(List<ushort> _heroIdSet, byte _comboIdx, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The hero id list is assigned by reference, so changing the caller's list after this call
        // also changes what the message holds.
        BossSetForm setForm = new BossSetForm();
        setForm._hero_id_set = _heroIdSet;
        setForm._combo_idx = _comboIdx;
        ProtoSend proto = new ProtoSend(OutCodes.BossSetForm, MessageType.Request, LogicSession.DefToken, setForm,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_BossQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Boss rank list request. The message has no fields.
        BossQueryRankList queryRankList = new BossQueryRankList();
        ProtoSend proto = new ProtoSend(OutCodes.BossQueryRankList, MessageType.Request, LogicSession.DefToken, queryRankList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossQueryBossProgress(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Boss progress request, sent as an empty message.
        BossQueryBossProgress _queryBossProgress = new BossQueryBossProgress();
        ProtoSend proto = new ProtoSend(OutCodes.BossQueryBossProgress, MessageType.Request, LogicSession.DefToken, _queryBossProgress,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossDestroyAdvancingBoss(Action<ProtoSend, ProtoRecv> _handler)
    {
        //取消挑战
        BossDestroyAdvancingBoss _falseChallenge = new BossDestroyAdvancingBoss();
        // Same empty-message pattern; the opcode alone tells the request apart.
        ProtoSend proto = new ProtoSend(OutCodes.BossDestroyAdvancingBoss, MessageType.Request, LogicSession.DefToken, _falseChallenge,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossSummon(int _bossId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossSummon summon = new BossSummon();
        // The boss id is narrowed from int to ushort. Ids above 65535 wrap in an unchecked
        // context, e.g. 65537 becomes 1.
        summon._boss_id = (ushort)_bossId;
        ProtoSend proto = new ProtoSend(OutCodes.BossSummon, MessageType.Request, LogicSession.DefToken, summon,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_GetServerTime(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Server time through the logic session. Send_FSGetServerTime is the fight-session
        // counterpart with its own message type.
        GetServerTime _getServerTime = new GetServerTime();
        ProtoSend proto = new ProtoSend(OutCodes.GetServerTime, MessageType.Request, LogicSession.DefToken, _getServerTime,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossBuyRewardTimes(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Buys extra reward attempts. The message carries no count, so each call is one request.
        BossBuyRewardTimes _times = new BossBuyRewardTimes();
        ProtoSend proto = new ProtoSend(OutCodes.BossBuyRewardTimes, MessageType.Request, LogicSession.DefToken, _times,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BossDownGrade(int _bossId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BossDowngrade _times = new BossDowngrade();
        // Same int-to-ushort narrowing of the boss id as in Send_BossSummon.
        _times._boss_id = (ushort)_bossId;
        ProtoSend proto = new ProtoSend(OutCodes.BossDowngrade, MessageType.Request, LogicSession.DefToken, _times,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 建筑相关
    public static void Send_BuildingUnLock(ushort _blgd_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The parameter is spelled _blgd_id while the field is _bldg_id; the ushort value is
        // copied unchanged.
        BldgActivate _bldg_identify = new BldgActivate();
        _bldg_identify._bldg_id = _blgd_id;
        ProtoSend proto = new ProtoSend(OutCodes.BldgActivate, MessageType.Request, LogicSession.DefToken, _bldg_identify,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BuildUpgrade(ushort _blgd_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Building upgrade, keyed only by building id.
        BldgUpgrade _bldg_upgrade = new BldgUpgrade();
        _bldg_upgrade._bldg_id = _blgd_id;
        ProtoSend proto = new ProtoSend(OutCodes.BldgUpgrade, MessageType.Request, LogicSession.DefToken, _bldg_upgrade,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_BldgUpgradeQuicken(ushort _blgd_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Speeds up an upgrade already in progress on the same building id.
        BldgUpgradeQuicken _Quicken = new BldgUpgradeQuicken();
        _Quicken._bldg_id = _blgd_id;
        ProtoSend proto = new ProtoSend(OutCodes.BldgUpgradeQuicken, MessageType.Request, LogicSession.DefToken, _Quicken,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BldgGarrison(int _buildingId, int _hero01, int _hero02, int _hero03, int _hero04, int _mode, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Assigns up to four heroes to a building. The hero ids go out as one text field, not as a
        // list.
        BldgGarrison garrison = new BldgGarrison();
        // The building id is narrowed to ushort and the mode to byte. A mode outside 0..255 wraps
        // in an unchecked context.
        garrison._bldg_id = (ushort)_buildingId;
        // All four ids are always included, interleaved with "," separators, and passed to
        // StringUtil.StringBuild to form the single _hero_ids string.
        garrison._hero_ids = StringUtil.StringBuild(_hero01, ",", _hero02, ",", _hero03, ",", _hero04);
        garrison._mode = (byte)_mode;
        ProtoSend proto = new ProtoSend(OutCodes.BldgGarrison, MessageType.Request, LogicSession.DefToken, garrison,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //派遣任务 领取奖励
    public static void Send_BldgGarrisonReward(int _buildingId, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgGarrisonReward reward = new BldgGarrisonReward();
        // The building id is narrowed to ushort; the reward claim carries nothing else.
        reward._bldg_id = (ushort)_buildingId;
        ProtoSend send = new ProtoSend(OutCodes.BldgGarrisonReward, MessageType.Request, LogicSession.DefToken, reward,true);
        LogicSession.Instance.Send(send, _handler, false);
    }

    //撤出英雄
    public static void Send_BldgGarrisonWithdraw(int _bldg_id, int _heroId, int _index, Action<ProtoSend, ProtoRecv> _handler)
    {
        BldgGarrisonWithdraw withdraw = new BldgGarrisonWithdraw();
        // Identifies a single hero by building, hero id and slot. The hero id is narrowed to
        // ushort and the slot index to byte.
        withdraw._bldg_id = (ushort)_bldg_id;
        withdraw._hero_id = (ushort)_heroId;
        withdraw._slot_idx = (byte)_index;
        ProtoSend proto = new ProtoSend(OutCodes.BldgGarrisonWithdraw, MessageType.Request, LogicSession.DefToken, withdraw,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BldgCollect(ushort _bldg_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Collects a building's output, keyed by building id only.
        BldgCollect _bldg_collect = new BldgCollect();
        _bldg_collect._bldg_id = _bldg_id;
        ProtoSend proto = new ProtoSend(OutCodes.BldgCollect, MessageType.Request, LogicSession.DefToken, _bldg_collect,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_BldgCollectQuicken(ushort _bldg_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Quicken variant of Send_BldgCollect with the same single-field layout.
        BldgCollectQuicken _bldg_collect = new BldgCollectQuicken();
        _bldg_collect._bldg_id = _bldg_id;
        ProtoSend proto = new ProtoSend(OutCodes.BldgCollectQuicken, MessageType.Request, LogicSession.DefToken, _bldg_collect,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 英雄相关
    /// <summary>
    /// 招募英雄
    /// </summary>
    /// <param name="_etype"></param>
    /// <param name="_times"></param>
    /// <param name="_free">true-尝试用免费次数 false-尝试用货币</param>
    /// <param name="_handler"></param>
    public static void Send_DrawHero(byte _etype, byte _times, bool _free, Action<ProtoSend, ProtoRecv> _handler)
    {
        DrawHero _hero = new DrawHero();
        // The three draw options are copied as given. _times is a byte, so at most 255 draws fit
        // in one request.
        _hero._etype = _etype;
        _hero._free = _free;
        _hero._times = _times;
        ProtoSend proto = new ProtoSend(OutCodes.DrawHero, MessageType.Request, LogicSession.DefToken, _hero,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //修改名字
    public static void Send_AlterName(string _name, Action<ProtoSend, ProtoRecv> _handler)
    {
        AlterName _al = new AlterName();
        // The new name is sent as the caller passes it; this method does no length or content
        // check.
        _al._name = _name;
        ProtoSend proto = new ProtoSend(OutCodes.AlterName, MessageType.Request, LogicSession.DefToken, _al,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //修改头像
    public static void Send_AlterIcon(byte _icon, Action<ProtoSend, ProtoRecv> _handler)
    {
        AlterIcon al = new AlterIcon();
        // The icon is a byte index chosen by the caller.
        al._icon = _icon;
        ProtoSend proto = new ProtoSend(OutCodes.AlterIcon, MessageType.Request, LogicSession.DefToken, al,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //获取随机名字
    public static void Send_AllocplayerRoleName(byte _sex, Action<ProtoSend, ProtoRecv> _handler)
    {
        AllocPlayerRoleName _name = new AllocPlayerRoleName();
        _name._sex = _sex;
        // Passes a literal byte as the token instead of LogicSession.DefToken. It is the only
        // request in this class built that way.
        ProtoSend proto = new ProtoSend(OutCodes.AllocPlayerRoleName, MessageType.Request, (byte)109, _name,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 爵位相关

    /// <summary>
    /// 爵位 登陆时调用
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_DuelistQueryScene(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryScene _DuelistQueryScene = new DuelistQueryScene();
        // Empty message; sent through the logic session like the other duelist queries.
        ProtoSend proto = new ProtoSend(OutCodes.DuelistQueryScene, MessageType.Request, LogicSession.DefToken, _DuelistQueryScene,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 爵位 点击查看排行榜
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_DuelistQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryRankList _DuelistQueryRankList = new DuelistQueryRankList();
        // Duelist rank list query, sent as an empty message.
        ProtoSend proto = new ProtoSend(OutCodes.DuelistQueryRankList, MessageType.Request, LogicSession.DefToken, _DuelistQueryRankList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 爵位排行榜  每天0点调用一次
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_DuelistQueryOpen(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistQueryOpen _DuelistQueryOpen = new DuelistQueryOpen();
        // Duelist open-state query, sent as an empty message.
        ProtoSend proto = new ProtoSend(OutCodes.DuelistQueryOpen, MessageType.Request, LogicSession.DefToken, _DuelistQueryOpen,true);
        LogicSession.Instance.Send(proto, _handler, false);
    } 
    #endregion

    #region 排行榜相关

    /// <summary>
    /// 查询信天象排行数据
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_TowerQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        TowerQueryRankList _towerRankList = new TowerQueryRankList();
        // Tower rank list request, sent as an empty message.
        ProtoSend proto = new ProtoSend(OutCodes.TowerQueryRankList, MessageType.Request, LogicSession.DefToken, _towerRankList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_PowerQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // The local variable name is reused from the tower method, but the message type and opcode
        // are the power rank list.
        PowerQueryRankList _towerRankList = new PowerQueryRankList();
        ProtoSend proto = new ProtoSend(OutCodes.PowerQueryRankList, MessageType.Request, LogicSession.DefToken, _towerRankList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_CustomPassQueryRankList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Stage-clear rank list request, sent as an empty message.
        CustomPassQueryRankList _list = new CustomPassQueryRankList();
        ProtoSend proto = new ProtoSend(OutCodes.CustomPassQueryRankList, MessageType.Request, LogicSession.DefToken, _list,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    #endregion

    #region 强化、训练相关
    public static void Send_HeroUpgrade(ushort _hero_id, ushort _item_id, ushort _quantity, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroUpgrade _upgrade = new HeroUpgrade();
        _upgrade._hero_id = _hero_id;
        _upgrade._item_id = _item_id;
        _upgrade._quantity = _quantity;
        // All three fields are ushort, the same type as the parameters, so the values go out
        // unchanged.
        ProtoSend proto = new ProtoSend(OutCodes.HeroUpgrade, MessageType.Request, LogicSession.DefToken, _upgrade,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_HeroAddRank(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddRank _AddRank = new HeroAddRank();
        _AddRank._hero_id = _hero_id;
        // Rank-up for one hero, keyed only by hero id.
        ProtoSend proto = new ProtoSend(OutCodes.HeroAddRank, MessageType.Request, LogicSession.DefToken, _AddRank,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_HeroAddRune(ushort _hero_id, ushort _item_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddRune _addrune = new HeroAddRune();
        _addrune._hero_id = _hero_id;
        _addrune._item_id = _item_id;
        _addrune._slot = _slot;
        // The rune item goes into a specific slot byte on the given hero.
        ProtoSend proto = new ProtoSend(OutCodes.HeroAddRune, MessageType.Request, LogicSession.DefToken, _addrune,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_HeroAddStar(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddStar _addstar = new HeroAddStar();
        _addstar._hero_id = _hero_id;
        // Star-up for one hero, keyed only by hero id.
        ProtoSend proto = new ProtoSend(OutCodes.HeroAddStar, MessageType.Request, LogicSession.DefToken, _addstar,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_HeroCompose(ushort _item_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroCompose _compose = new HeroCompose();
        _compose._item_id = _item_id;
        // Composes a hero from an item id; no hero id is sent.
        ProtoSend proto = new ProtoSend(OutCodes.HeroCompose, MessageType.Request, LogicSession.DefToken, _compose,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    public static void Send_HeroRuneCompose(ushort _item_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroRuneCompose _compose = new HeroRuneCompose();
        _compose._item_id = _item_id;
        // Rune compose, built the same way as Send_HeroCompose but with its own message type and
        // opcode.
        ProtoSend proto = new ProtoSend(OutCodes.HeroRuneCompose, MessageType.Request, LogicSession.DefToken, _compose,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_HeroOnekeyInlay(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroAddRuneOnekey _addrune = new HeroAddRuneOnekey();
        _addrune._hero_id = _hero_id;
        // One-key rune inlay for a single hero, with no slot or item ids.
        ProtoSend proto = new ProtoSend(OutCodes.HeroAddRuneOnekey, MessageType.Request, LogicSession.DefToken, _addrune,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //英雄训练刷新
    public static void Send_HeroTrainRefresh(ushort _hero_id, byte _times, byte _type, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroTrainRefresh _refresh = new HeroTrainRefresh();
        _refresh._hero_id = _hero_id;
        _refresh._times = _times;
        // The parameter named _type is stored in the message's _mode field.
        _refresh._mode = _type;
        ProtoSend proto = new ProtoSend(OutCodes.HeroTrainRefresh, MessageType.Request, LogicSession.DefToken, _refresh,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_HeroTrainSave(ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroTrainSave _save = new HeroTrainSave();
        _save._hero_id = _hero_id;
        // Saves the current training result for the hero.
        ProtoSend proto = new ProtoSend(OutCodes.HeroTrainSave, MessageType.Request, LogicSession.DefToken, _save,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_HeroSkillLevelUp(ushort _hero_id, byte _skillIndex, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroSkillLevelUp _levelUp = new HeroSkillLevelUp();
        _levelUp._hero_id = _hero_id;
        // The skill index goes into skill_idx, the one field in these hero messages without a
        // leading underscore.
        _levelUp.skill_idx = _skillIndex;
        ProtoSend proto = new ProtoSend(OutCodes.HeroSkillLevelUp, MessageType.Request, LogicSession.DefToken, _levelUp, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_HeroBreak(ushort _heroId, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroBreach _break = new HeroBreach();
        _break._hero_id = _heroId;
        // The method name says Break, but it sends the HeroBreach message and opcode.
        ProtoSend proto = new ProtoSend(OutCodes.HeroBreach, MessageType.Request, LogicSession.DefToken, _break, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 装备相关
    public static void Send_EquipWearFree(uint _inst_id, ushort _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipWearFree _wear = new EquipWearFree();
        _wear._inst_id = _inst_id;
        // Equipment instance ids are uint, while hero ids are ushort.
        _wear._hero_id = _hero_id;
        ProtoSend proto = new ProtoSend(OutCodes.EquipWearFree, MessageType.Request, LogicSession.DefToken, _wear,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_EquipWearOccupied(ushort _old_hero_id, ushort _new_hero_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipWearOccupied _occupied = new EquipWearOccupied();
        _occupied._old_hero_id = _old_hero_id;
        _occupied._new_hero_id = _new_hero_id;
        _occupied._slot = _slot;
        // Moves equipment already worn in a slot from one hero to another, using both hero ids and
        // the slot.
        ProtoSend proto = new ProtoSend(OutCodes.EquipWearOccupied, MessageType.Request, LogicSession.DefToken, _occupied,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    public static void Send_EquipUnfix(ushort _hero_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipUnfix unfix = new EquipUnfix();
        unfix._hero_id = _hero_id;
        unfix._slot = _slot;
        // Removes the item in the given slot from the hero.
        ProtoSend proto = new ProtoSend(OutCodes.EquipUnfix, MessageType.Request, LogicSession.DefToken, unfix,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipUpgrade(uint _inst_id, byte _times, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipUpgrade _upgrade = new EquipUpgrade();
        _upgrade._inst_id = _inst_id;
        // times is a byte, so at most 255 upgrades fit in one request.
        _upgrade._times = _times;
        ProtoSend proto = new ProtoSend(OutCodes.EquipUpgrade, MessageType.Request, LogicSession.DefToken, _upgrade,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipAddStar(uint _inst_id, List<ushort> _star_stone, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipAddStar _addstar = new EquipAddStar();
        _addstar._inst_id = _inst_id;
        // The star-stone list is assigned by reference, not copied.
        _addstar._star_stone = _star_stone;
        ProtoSend proto = new ProtoSend(OutCodes.EquipAddStar, MessageType.Request, LogicSession.DefToken, _addstar,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipRefine(uint _inst_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipRefine _refine = new EquipRefine();
        _refine._inst_id = (ushort)_inst_id;
        // Single refine request for one equipment instance.
        ProtoSend proto = new ProtoSend(OutCodes.EquipRefine, MessageType.Request, LogicSession.DefToken, _refine,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipRefineOnekey(uint _inst_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipRefineOnekey _refine = new EquipRefineOnekey();
        _refine._inst_id = (ushort)_inst_id;
        // One-key variant of the refine request, built the same way apart from its message type
        // and opcode.
        ProtoSend proto = new ProtoSend(OutCodes.EquipRefineOnekey, MessageType.Request, LogicSession.DefToken, _refine,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_EquipGlyphsSlotUnlock(uint _inst_id, byte _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsSlotUnlock _glyphsSlotUnlock = new EquipGlyphsSlotUnlock();
        _glyphsSlotUnlock._inst_id = _inst_id;
        // Unlocks a glyph slot on one equipment instance.
        _glyphsSlotUnlock._slot = _slot;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsSlotUnlock, MessageType.Request, LogicSession.DefToken, _glyphsSlotUnlock,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsRandom(uint _inst_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsRandom _glyphsRandom = new EquipGlyphsRandom();
        // Random glyph roll. Only the instance id is sent.
        _glyphsRandom._inst_id = _inst_id;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsRandom, MessageType.Request, LogicSession.DefToken, _glyphsRandom,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsQuickRandom(uint _inst_id, byte _times, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsQuickRandom _glyphsQuickRandom = new EquipGlyphsQuickRandom();
        _glyphsQuickRandom._inst_id = _inst_id;
        // times is a byte and bounds the batch size of the quick roll.
        _glyphsQuickRandom._times = _times;

        ProtoSend proto = new ProtoSend
            (OutCodes.EquipGlyphsQuickRandom, MessageType.Request, LogicSession.DefToken, _glyphsQuickRandom,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsDelete(uint _inst_id, byte _slot, ushort _glyphs_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsDelete _glyphsDelete = new EquipGlyphsDelete();
        _glyphsDelete._inst_id = _inst_id;
        // A glyph is identified by equipment instance, slot and glyph id.
        _glyphsDelete._glyphs_id = _glyphs_id;
        _glyphsDelete._slot = _slot;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsDelete, MessageType.Request, LogicSession.DefToken, _glyphsDelete,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsInlay(uint _inst_id, byte _on_slot, byte _off_slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsInlay _glyphsInlay = new EquipGlyphsInlay();
        // Callers pass the on-slot before the off-slot here, the reverse of the parameter order in
        // Send_EquipGlyphsReplace. The assignment order inside has no effect.
        _glyphsInlay._inst_id = _inst_id;
        _glyphsInlay._off_slot = _off_slot;
        _glyphsInlay._on_slot = _on_slot;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsInlay, MessageType.Request, LogicSession.DefToken, _glyphsInlay,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsTemporary(uint _inst_id, byte _slot, ushort _glyphs_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsTemporary _glyphsTemporary = new EquipGlyphsTemporary();
        _glyphsTemporary._inst_id = _inst_id;
        // Same instance, slot and glyph id triple as Send_EquipGlyphsDelete.
        _glyphsTemporary._slot = _slot;
        _glyphsTemporary._glyphs_id = _glyphs_id;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsTemporary, MessageType.Request, LogicSession.DefToken, _glyphsTemporary,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsUp(uint _inst_id, byte _slot, ushort _glyphs_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsUp _glyphsUp = new EquipGlyphsUp();
        _glyphsUp._inst_id = _inst_id;
        // Same field layout as the temporary glyph request, with a different message type.
        _glyphsUp._slot = _slot;
        _glyphsUp._glyphs_id = _glyphs_id;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsUp, MessageType.Request, LogicSession.DefToken, _glyphsUp,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsReplace(uint _inst_id, byte _off_slot, byte _on_slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsReplace _glyphsReplace = new EquipGlyphsReplace();
        _glyphsReplace._inst_id = _inst_id;
        // Takes the off-slot before the on-slot, opposite to Send_EquipGlyphsInlay.
        _glyphsReplace._off_slot = _off_slot;
        _glyphsReplace._on_slot = _on_slot;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsReplace, MessageType.Request, LogicSession.DefToken, _glyphsReplace,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_PyxStrengthening(uint _inst_id, List<uint> _cost_stone_ids, List<uint> _cost_inst_ids, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The method name says Pyx, but it sends EquipHallowsUp. Both cost lists are assigned by
        // reference.
        EquipHallowsUp _hallowsUp = new EquipHallowsUp();
        _hallowsUp._inst_id = _inst_id;
        _hallowsUp._cost_stone_ids = _cost_stone_ids;
        _hallowsUp._cost_inst_ids = _cost_inst_ids;
        ProtoSend proto = new ProtoSend(OutCodes.EquipHallowsUp, MessageType.Request, LogicSession.DefToken, _hallowsUp,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }


    public static void Send_PyxBreak(uint _inst_id, List<uint> _cost_inst_ids, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Break request under the EquipHallowsBreak opcode. The consumed instance list is assigned
        // by reference.
        EquipHallowsBreak _hallowsBreak = new EquipHallowsBreak();
        _hallowsBreak._inst_id = _inst_id;
        _hallowsBreak._cost_inst_ids = _cost_inst_ids;
        ProtoSend proto = new ProtoSend(OutCodes.EquipHallowsBreak, MessageType.Request, LogicSession.DefToken, _hallowsBreak,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipGlyphsTakeout(uint _inst_id, byte _off_slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipGlyphsTakeout _glyphsTakeout = new EquipGlyphsTakeout();
        _glyphsTakeout._inst_id = _inst_id;
        // The _off_slot parameter fills the message's _slot field.
        _glyphsTakeout._slot = _off_slot;
        ProtoSend proto = new ProtoSend(OutCodes.EquipGlyphsTakeout, MessageType.Request, LogicSession.DefToken, _glyphsTakeout,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    #endregion

    #region 天神技

    public static void Send_HeroWeaponUp(ushort _hero_id, ushort _level, Action<ProtoSend, ProtoRecv> _handler)
    {
        HeroWeaponUp _upgrade = new HeroWeaponUp();
        _upgrade._hero_id = _hero_id;
        // Both the hero id and the target level are ushort and copied unchanged.
        _upgrade._level = _level;
        ProtoSend proto = new ProtoSend(OutCodes.HeroWeaponUp, MessageType.Request, LogicSession.DefToken, _upgrade,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    #endregion


    #region 物品相关

    public static void Send_BuyExpBook(int _itemId, int _count, Action<ProtoSend, ProtoRecv> _handler)
    {
        BuyExpBook _expBook = new BuyExpBook();
        // The item id and count are narrowed to ushort. A count above 65535 wraps in an unchecked
        // context.
        _expBook._item_id = (ushort)_itemId;
        _expBook._count = (ushort)_count;
        ProtoSend proto = new ProtoSend(OutCodes.BuyExpBook, MessageType.Request, LogicSession.DefToken, _expBook,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_EquipSmelt(List<int> _equipsList, Action<ProtoSend, ProtoRecv> _handler)
    {
        EquipSmelt _equip = new EquipSmelt();
        // Converts each int id to uint and appends it to the _equips list, which the code expects
        // to exist on a new EquipSmelt. A negative id becomes a large uint, e.g. -1 becomes
        // 4294967295. An empty input sends no ids.
        for (int i = 0; i < _equipsList.Count; i++)
        {
            _equip._equips.Add((uint)_equipsList[i]);
        }
        ProtoSend proto = new ProtoSend(OutCodes.EquipSmelt, MessageType.Request, LogicSession.DefToken, _equip,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    #endregion

    #region VIP

    public static void Send_VipBuyGift(int _level, Action<ProtoSend, ProtoRecv> _handler)
    {
        VipBuyGift _vip = new VipBuyGift();
        // The VIP level is narrowed from int to ushort.
        _vip._vip_level = (ushort)_level;

        ProtoSend requestVipData = new ProtoSend(OutCodes.VipBuyGift, MessageType.Request, LogicSession.DefToken, _vip,true);
        LogicSession.Instance.Send(requestVipData, _handler, false);
    }

    #endregion


    #region 邮件
    public static void Send_QueryMailBox(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Mailbox query, sent as an empty message.
        QueryMailBox queryMail = new QueryMailBox();
        ProtoSend requestMailQuery = new ProtoSend(OutCodes.QueryMailBox, MessageType.Request, LogicSession.DefToken, queryMail,true);
        LogicSession.Instance.Send(requestMailQuery, _handler, false);
    }

    public static void Send_ObtainMailItemAndDelete(string _mail_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        ObtainMailItemAndDelete queryMail = new ObtainMailItemAndDelete();
        // Mail ids are strings here, not numbers.
        queryMail._mail_id = _mail_id;
        ProtoSend requestMailQuery = new ProtoSend(OutCodes.ObtainMailItemAndDelete, MessageType.Request, LogicSession.DefToken, queryMail,true);
        LogicSession.Instance.Send(requestMailQuery, _handler, false);
    }

    public static void Send_ObtainMailItemAndDeleteBatch(List<string> _mailIDstr, Action<ProtoSend, ProtoRecv> _handler)
    {
        ObtainMailItemAndDeleteBatch queryMail = new ObtainMailItemAndDeleteBatch();
        // The id list is assigned by reference, so the caller should not change it before the
        // message goes out.
        queryMail._mail_ids = _mailIDstr;
        ProtoSend proto = new ProtoSend(OutCodes.ObtainMailItemAndDeleteBatch, MessageType.Request, LogicSession.DefToken, queryMail,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 删除,阅读
    /// </summary>
    public static void Send_ReadMail(string _mail_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        ReadMail readMail = new ReadMail();
        // The mail id is the only field sent.
        readMail._mail_id = _mail_id;
        ProtoSend requestMailData = new ProtoSend(OutCodes.ReadMail, MessageType.Request, LogicSession.DefToken, readMail,true);
        LogicSession.Instance.Send(requestMailData, _handler, false);
    }

    #endregion

    #region PvE
    public static void Send_FSSetLoadingProgress(byte _progress, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Battle requests from here to the end of the region go through FightSession.Instance with
        // LogicSession.DefFightToken and the four-argument ProtoSend overload.
        FSSetLoadingProgress _Loading = new FSSetLoadingProgress();
        // The progress value is a byte, so it must fit in 0..255.
        _Loading._progress = _progress;
        ProtoSend proto = new ProtoSend(OutCodes.FSSetLoadingProgress, MessageType.Request, LogicSession.DefFightToken, _Loading);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSGetServerTime(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Fight-session clock query, separate from the logic-session Send_GetServerTime.
        FSGetServerTime _getServerTime = new FSGetServerTime();
        ProtoSend proto = new ProtoSend(OutCodes.FSGetServerTime, MessageType.Request, LogicSession.DefFightToken, _getServerTime);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSetReady2(Action<ProtoSend, ProtoRecv> _handler)
    {
        // The opcode is FSSetReady2, but the message type is FSSetReady with no fields set.
        FSSetReady _setReady = new FSSetReady();

        ProtoSend proto = new ProtoSend(OutCodes.FSSetReady2, MessageType.Request, LogicSession.DefFightToken, _setReady);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSetMoveIntention(ushort _heroInstId, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSetMoveIntention _setMoveIntention = new FSSetMoveIntention();
        // Movement intention carries only the hero instance and the client timestamp, with no
        // position.
        _setMoveIntention._hero_inst_id = _heroInstId;
        _setMoveIntention._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSetMoveIntention, MessageType.Request, LogicSession.DefFightToken, _setMoveIntention);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSetStopIntention(ushort _heroInstId, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSetStopIntention _stopIntention = new FSSetStopIntention();
        // Stop intention, the counterpart of the move intention, with the same two fields.
        _stopIntention._hero_inst_id = _heroInstId;
        _stopIntention._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSetStopIntention, MessageType.Request, LogicSession.DefFightToken, _stopIntention);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSMove(ushort _heroInstId,
        float _x, float _z, float _rot, float _dir, float _speed, byte _dragBackSn, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Full movement sample: x-z position, rotation, direction, speed, the _dragBackSn byte and
        // a timestamp. All values are copied unchanged.
        FSMove _fsMove = new FSMove();
        _fsMove._hero_inst_id = _heroInstId;
        _fsMove._x = _x;
        _fsMove._z = _z;
        _fsMove._rot = _rot;
        _fsMove._dir = _dir;
        _fsMove._speed = _speed;
        _fsMove._drag_back_sn = _dragBackSn;
        _fsMove._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSMove, MessageType.Request, LogicSession.DefFightToken, _fsMove);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSStop(ushort _heroInstId, float _x, float _z, byte _dragBackSn, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSStop _fsStop = new FSStop();
        // The stop carries the final x-z position and the same _dragBackSn and timestamp fields as
        // FSMove.
        _fsStop._hero_inst_id = _heroInstId;
        _fsStop._x = _x;
        _fsStop._z = _z;
        _fsStop._drag_back_sn = _dragBackSn;
        _fsStop._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSStop, MessageType.Request, LogicSession.DefFightToken, _fsStop);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSCastSkill(ushort _heroInstId, bool _withTarget, ushort _targetInstId, float _x, float _z, float _rot, uint _skillId, uint _timestamp, Action<ProtoSend, ProtoRecv, float, float, float, uint, ushort, bool> _handler)
    {
        // Unlike most senders, the handler here takes six extra values after the proto pair.
        FSCastSkill _castSkill = new FSCastSkill();
        _castSkill._hero_inst_id = _heroInstId;
        _castSkill._with_target_hero = _withTarget;
        _castSkill._target_hero_inst_id = _targetInstId;
        _castSkill._x = _x;
        _castSkill._z = _z;
        _castSkill._rot = _rot;
        _castSkill._skill_id = _skillId;
        _castSkill._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSCastSkill, MessageType.Request, LogicSession.DefFightToken, _castSkill);
        // The closure captures the request's position, rotation, skill id, target id and target
        // flag. When the reply arrives, _handler receives exactly the values that were sent.
        Action<ProtoSend, ProtoRecv> _delegateHandler = delegate (ProtoSend _ps, ProtoRecv _pr)
        {
            _handler(_ps, _pr, _x, _z, _rot, _skillId, _targetInstId, _withTarget);
        };
        // The wrapper, not _handler, is registered with the fight session.
        FightSession.Instance.Send(proto, _delegateHandler, false);
    }

    public static void Send_FSSkillHit(ushort _heroInstId, float _x, float _z, float _rot, uint _skillId, byte _hitId, List<FSSkillHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillHit _hit = new FSSkillHit();
        _hit._hero_inst_id = _heroInstId;
        _hit._hit_id = _hitId;
        _hit._x = _x;
        _hit._z = _z;
        _hit._rot = _rot;
        // The skill id and hit id are also packed into _client_data as floats, skill id first. A
        // float holds every integer up to 16777216 exactly; a uint skill id above that is rounded
        // when converted, e.g. 16777217 becomes 16777216.
        _hit._client_data.Add((float)_skillId);
        _hit._client_data.Add((float)_hitId);
        // AddRange appends the caller's target entries to the message's own list, so later changes
        // to the caller's list do not alter it. A null _targets throws ArgumentNullException.
        _hit._targets.AddRange(_targets);
        _hit._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSkillHit, MessageType.Request, LogicSession.DefFightToken, _hit);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSShadowSkillHit(ushort _heroInstId, byte _shadowIdx, float _x, float _z, float _rot, byte _hitId, List<FSSkillHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSShadowSkillHit _hit = new FSShadowSkillHit();
        _hit._hero_inst_id = _heroInstId;
        // Shadow hits add a shadow index and, unlike FSSkillHit, fill no _client_data.
        _hit._shadow_idx = _shadowIdx;
        _hit._hit_id = _hitId;
        _hit._x = _x;
        _hit._z = _z;
        _hit._rot = _rot;
        _hit._targets.AddRange(_targets);
        _hit._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSShadowSkillHit, MessageType.Request, LogicSession.DefFightToken, _hit);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSBulletHit(uint _skillId, uint _skillInstId, byte _hitId, byte _emitId, float _bulletPosX, float _bulletPosZ, List<FSBulletHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSBulletHit _hit = new FSBulletHit();
        // No hero id is sent; the bullet is identified by its skill instance and emit id. The hit
        // id appears only inside _client_data, after the skill id.
        _hit._skill_inst_id = _skillInstId;
        _hit._emit_id = _emitId;
        _hit._x = _bulletPosX;
        _hit._z = _bulletPosZ;
        _hit._client_data.Add((float)_skillId);
        _hit._client_data.Add((float)_hitId);
        _hit._targets.AddRange(_targets);
        _hit._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSBulletHit, MessageType.Request, LogicSession.DefFightToken, _hit);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSBulletSummon(uint _skillInstId, byte _emitId, byte _summonId, float _bulletPosX, float _bulletPosZ, float _bulletRot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSBulletSummon _summon = new FSBulletSummon();
        // A summon spawned by a bullet, placed at the bullet's position and rotation.
        _summon._skill_inst_id = _skillInstId;
        _summon._emit_id = _emitId;
        _summon._summon_id = _summonId;
        _summon._x = _bulletPosX;
        _summon._z = _bulletPosZ;
        _summon._rot = _bulletRot;
        _summon._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSBulletSummon, MessageType.Request, LogicSession.DefFightToken, _summon);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSCreateBulletGroundTrap(uint _skillInstId, byte _emitId, float _x, float _z, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSCreateBulletGroundTrap _trap = new FSCreateBulletGroundTrap();
        // Creates a ground trap at the given position and rotation for a skill instance and emit
        // id.
        _trap._skill_inst_id = _skillInstId;
        _trap._emit_id = _emitId;
        _trap._x = _x;
        _trap._z = _z;
        _trap._rot = _rot;
        _trap._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSCreateBulletGroundTrap, MessageType.Request, LogicSession.DefFightToken, _trap);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSTrapHit(uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, float _rot, List<FSTrapHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSTrapHit _hit = new FSTrapHit();
        // A trap hit carries rotation and hit index but no x-z position. Compare
        // Send_FSCasterTrapHit, which adds them.
        _hit._skill_inst_id = _skillInstId;
        _hit._hit_id = _hitId;
        _hit._rot = _rot;
        _hit._hit_idx = _hitIdx;
        _hit._client_data.Add((float)_skillId);
        _hit._client_data.Add((float)_hitId);
        _hit._targets.AddRange(_targets);
        _hit._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSTrapHit, MessageType.Request, LogicSession.DefFightToken, _hit);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSCasterTrapHit(uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, float _x, float _z, float _rot, List<FSTrapHitTarget> _targets, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSCasterTrapHit _hit = new FSCasterTrapHit();
        // Same layout as Send_FSTrapHit plus x and z, with _client_data again holding the skill id
        // then the hit id.
        _hit._skill_inst_id = _skillInstId;
        _hit._hit_id = _hitId;
        _hit._x = _x;
        _hit._z = _z;
        _hit._rot = _rot;
        _hit._hit_idx = _hitIdx;
        _hit._client_data.Add((float)_skillId);
        _hit._client_data.Add((float)_hitId);
        _hit._targets.AddRange(_targets);
        _hit._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSCasterTrapHit, MessageType.Request, LogicSession.DefFightToken, _hit);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSkillFin(ushort _heroInstId, uint _skillInstId, float _x, float _z, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillFin _fin = new FSSkillFin();
        // Marks the end of a skill instance, with the hero's final position and rotation.
        _fin._hero_inst_id = _heroInstId;
        _fin._skill_inst_id = _skillInstId;
        _fin._x = _x;
        _fin._z = _z;
        _fin._rot = _rot;
        _fin._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSkillFin, MessageType.Request, LogicSession.DefFightToken, _fin);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSkillHitStop(ushort _heroInstId, byte _hitStopId, float _x, float _z, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillHitStop _stop = new FSSkillHitStop();
        // Hit-stop event, identified by a byte id with the hero's position at that moment.
        _stop._hero_inst_id = _heroInstId;
        _stop._x = _x;
        _stop._z = _z;
        _stop._rot = _rot;
        _stop._hit_stop_id = _hitStopId;
        _stop._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSkillHitStop, MessageType.Request, LogicSession.DefFightToken, _stop);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSkillMove(ushort _heroInstId, uint _skillInstId, float _x, float _z, float _rot, float _dir, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillMove _fsSkillMove = new FSSkillMove();
        // Skill-driven movement: position, rotation and direction tied to one skill instance.
        _fsSkillMove._hero_inst_id = _heroInstId;
        _fsSkillMove._skill_inst_id = _skillInstId;
        _fsSkillMove._x = _x;
        _fsSkillMove._z = _z;
        _fsSkillMove._rot = _rot;
        _fsSkillMove._dir = _dir;
        _fsSkillMove._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSkillMove, MessageType.Request, LogicSession.DefFightToken, _fsSkillMove);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSkillRotateTo(ushort _heroInstId, uint _skillInstId, float _toRot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillRotateTo _fsSkillRotateTo = new FSSkillRotateTo();
        // Sends the target rotation a skill is turning toward.
        _fsSkillRotateTo._hero_inst_id = _heroInstId;
        _fsSkillRotateTo._skill_inst_id = _skillInstId;
        _fsSkillRotateTo._to_rot = _toRot;
        _fsSkillRotateTo._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSkillRotateTo, MessageType.Request, LogicSession.DefFightToken, _fsSkillRotateTo);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSkillRotateStop(ushort _heroInstId, uint _skillInstId, float _rot, uint _timestamp, Action<ProtoSend, ProtoRecv> _handler)
    {
        FSSkillRotateStop _fsSkillRotateStop = new FSSkillRotateStop();
        // Sends the rotation at which the skill's turning stopped.
        _fsSkillRotateStop._hero_inst_id = _heroInstId;
        _fsSkillRotateStop._skill_inst_id = _skillInstId;
        _fsSkillRotateStop._rot = _rot;
        _fsSkillRotateStop._timestamp = _timestamp;

        ProtoSend proto = new ProtoSend(OutCodes.FSSkillRotateStop, MessageType.Request, LogicSession.DefFightToken, _fsSkillRotateStop);
        FightSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_FSSwitchLeader(ushort _heroInstId, uint _timestamp, Action _onSwitch,
        Action<ProtoSend, ProtoRecv, ushort, Action> _handler)
    {
        // _heroInstId and _timestamp are the only fields sent; _onSwitch never goes to the server.
        FSSwitchLeader _swap = new FSSwitchLeader();
        _swap._hero_inst_id = _heroInstId;
        _swap._timestamp = _timestamp;

        // Wraps _handler so the reply also supplies the requested hero instance id and the
        // caller's _onSwitch callback. This method never calls _onSwitch itself; that is left to
        // _handler.
        Action<ProtoSend, ProtoRecv> _internalHandler = delegate (ProtoSend _ps, ProtoRecv _pr)
        {
            _handler(_ps, _pr, _heroInstId, _onSwitch);
        };

        ProtoSend proto = new ProtoSend(OutCodes.FSSwitchLeader, MessageType.Request, LogicSession.DefFightToken, _swap);
        FightSession.Instance.Send(proto, _internalHandler, false);
    }
    #endregion

    #region 战斗结束
    public static void Send_GetFightResult(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Fight result request. Although it concerns a fight, it goes through the logic session
        // with the normal token.
        GetFightResult _getFightResult = new GetFightResult();
        ProtoSend proto = new ProtoSend(OutCodes.GetFightResult, MessageType.Request, LogicSession.DefToken, _getFightResult,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 编队
    //不适用于“其他战斗”
    public static void Send_SetDungeonTeam(EDungeonType _type, EDungeonTeamType _teamType, byte _dungeonTeamId, List<ushort> _heroIdSet, Action<ProtoSend, ProtoRecv, EDungeonType, EDungeonTeamType, int, List<ushort>> _handler)
    {
        // Only the byte team id and the hero list are sent. _type and _teamType reach only the
        // wrapped handler, and the team id is written into the message's _dungeon_type field.
        DungeonTeam _dungeonTeam = new DungeonTeam();
        _dungeonTeam._dungeon_type = _dungeonTeamId;
        // The hero list is assigned by reference and the same list object is later handed to the
        // handler.
        _dungeonTeam._hero_id_set = _heroIdSet;

        SetDungeonTeam _setDungeonTeam = new SetDungeonTeam();
        _setDungeonTeam._dungeon_team = _dungeonTeam;
        ProtoSend proto = new ProtoSend(OutCodes.SetDungeonTeam, MessageType.Request, LogicSession.DefToken, _setDungeonTeam,true);
        Action<ProtoSend, ProtoRecv> _delegateHandler = delegate (ProtoSend _ps, ProtoRecv _pr)
        {
            // The byte team id is widened to int for the handler, so a callback sees the same
            // value it passed, e.g. 3 stays 3.
            _handler(_ps, _pr, _type, _teamType, _dungeonTeamId, _heroIdSet);
        };
        LogicSession.Instance.Send(proto, _delegateHandler, false);
    }
    #endregion

    #region 爵位

    public static void Send_DuelistCancelFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Cancels the pending duelist fight with an empty message.
        DuelistCancelFight _cancelFight = new DuelistCancelFight();
        ProtoSend proto = new ProtoSend(OutCodes.DuelistCancelFight, MessageType.Request, LogicSession.DefToken, _cancelFight,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_DuelistBeginFight(Action<ProtoSend, ProtoRecv> _handler)
    {
        DuelistBeginFight _beginFight = new DuelistBeginFight();
        // The formation id is looked up from DungeonTeamIds for (Duelist, Attacker) at send time,
        // so any change to that mapping takes effect on the next request.
        _beginFight._form_usage = DungeonTeamIds.Get(EDungeonType.Duelist, EDungeonTeamType.Attacker);
        ProtoSend proto = new ProtoSend(OutCodes.DuelistBeginFight, MessageType.Request, LogicSession.DefToken, _beginFight,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion


    #region 任务
    public static void Send_RequestQuestComplete(int _questId, Action<ProtoSend, ProtoRecv> _handler)
    {
        TaskQueryComplete queryComplete = new TaskQueryComplete();
        // The quest id is converted from int to uint. A negative id wraps to a large value in an
        // unchecked context.
        queryComplete._task_id = (uint)_questId;
        ProtoSend requestQuestData = new ProtoSend(OutCodes.TaskQueryComplete, MessageType.Request, LogicSession.DefToken, queryComplete,true);
        LogicSession.Instance.Send(requestQuestData, _handler, false);
    }

    public static void Send_RequestMainLineQuest(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Main-line quest list request, sent as an empty message.
        TaskQueryMainLine queryMainline = new TaskQueryMainLine();
        ProtoSend requestQuestData = new ProtoSend(OutCodes.TaskQueryMainLine, MessageType.Request, LogicSession.DefToken, queryMainline,true);
        LogicSession.Instance.Send(requestQuestData, _handler, false);
    }

    public static void Send_RequestAchievement(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Achievement list request, sent as an empty message.
        TaskQueryAchievement queryAchievement = new TaskQueryAchievement();
        ProtoSend requestQuestData = new ProtoSend(OutCodes.TaskQueryAchievement, MessageType.Request, LogicSession.DefToken, queryAchievement,true);
        LogicSession.Instance.Send(requestQuestData, _handler, false);
    }

    public static void Send_RequestDailyQuest(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Daily quest list request, sent as an empty message.
        TaskQueryDaily queryDaily = new TaskQueryDaily();
        ProtoSend requestQuestData = new ProtoSend(OutCodes.TaskQueryDaily, MessageType.Request, LogicSession.DefToken, queryDaily,true);
        LogicSession.Instance.Send(requestQuestData, _handler, false);
    }

    public static void Send_RequestAchievementPandect(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Achievement overview request, sent as an empty message.
        TaskQueryAchievementPandect queryAchievementPandect = new TaskQueryAchievementPandect();
        ProtoSend requestQuestData = new ProtoSend(OutCodes.TaskQueryAchievementPandect, MessageType.Request, LogicSession.DefToken, queryAchievementPandect,true);
        LogicSession.Instance.Send(requestQuestData, _handler, false);
    }

    public static void Send_RequestAchievementPointAward(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Uses the versioned ...ScoreRewards2 message and opcode.
        TaskQueryAchievementScoreRewards2 queryAchievementScoreRewards = new TaskQueryAchievementScoreRewards2();
        ProtoSend requestQuestData = new ProtoSend(OutCodes.TaskQueryAchievementScoreRewards2, MessageType.Request, LogicSession.DefToken, queryAchievementScoreRewards,true);
        LogicSession.Instance.Send(requestQuestData, _handler, false);
    }

    public static void Send_StoreAhievementShow(string _str, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The display string is stored in _show_info as the caller builds it.
        TaskQueryStoreAchievementShow show = new TaskQueryStoreAchievementShow();
        show._show_info = _str;
        ProtoSend proto = new ProtoSend(OutCodes.TaskQueryStoreAchievementShow, MessageType.Request, LogicSession.DefToken, show,true);
        LogicSession.Instance.Send(proto, (ProtoSend, ProtoRecv) => { }, false);
    }

    public static void Send_RequestTaskQueryDailyVitalityRewards(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Daily vitality rewards through the versioned ...Rewards2 message and opcode.
        TaskQueryDailyVitalityRewards2 _TaskQueryDailyVitalityRewards = new TaskQueryDailyVitalityRewards2();
        ProtoSend proto = new ProtoSend(OutCodes.TaskQueryDailyVitalityRewards2, MessageType.Request, 
                                            LogicSession.DefToken, _TaskQueryDailyVitalityRewards, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    #endregion

    #region 阵营相关
    public static void Send_QueryCampInfo(bool self, uint playerId, Action<ProtoSend, ProtoRecv> handler)
    {
        // Both _self and _player_id are sent as given. The code does not clear the id when self is
        // true.
        EmbattleQueueQuery _query = new EmbattleQueueQuery();
        _query._self = self;
        _query._player_id = playerId;
        ProtoSend request = new ProtoSend(OutCodes.EmbattleQueueQuery, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(request, handler, false);
    }

    public static void Send_SaveCampInfo(List<EmbattleInfo> queue, Action<ProtoSend, ProtoRecv> handler)
    {
        // The formation queue list is assigned by reference, not copied.
        EmbattleQueueSave save = new EmbattleQueueSave();
        save._queue = queue;
        ProtoSend request = new ProtoSend(OutCodes.EmbattleQueueSave, MessageType.Request, LogicSession.DefToken, save,true);
        LogicSession.Instance.Send(request, handler, false);
    }
    #endregion

    #region 聊天相关

    public static void Send_ChatSendWorld(string _content, Action<ProtoSend, ProtoRecv> _handler)
    {
        // World chat text is sent as the caller passes it.
        ChatSendWorld _msg = new ChatSendWorld();
        _msg._content = _content;
        ProtoSend proto = new ProtoSend(OutCodes.ChatSendWorld, MessageType.Request, LogicSession.DefToken,_msg,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_ChatReadWorld(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Reads world chat with an empty request.
        ChatReadWorld _msg = new ChatReadWorld();
        ProtoSend proto = new ProtoSend(OutCodes.ChatReadWorld, MessageType.Request, LogicSession.DefToken, _msg,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //查询私聊消息 
    public static void Send_ChatReadPrivate(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Private chat read, sent as an empty message.
        ChatReadPrivate _read = new ChatReadPrivate();       
        ProtoSend proto = new ProtoSend(OutCodes.ChatReadPrivate, MessageType.Request, LogicSession.DefToken, _read,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //发送私聊消息 
    public static void Send_ChatSendPrivate(string _content, uint _rid, Action<ProtoSend, ProtoRecv> _handler)
    {
        ChatSendPrivate _send = new ChatSendPrivate();
        // _rid is the recipient id that goes with the content.
        _send._content = _content;
        _send._rid = _rid;
        ProtoSend proto = new ProtoSend(OutCodes.ChatSendPrivate, MessageType.Request, LogicSession.DefToken,_send,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //最近联系人列表
    public static void Send_ChatRecentContacts(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Recent-contacts request, sent as an empty message.
        ChatRecentContacts _recent = new ChatRecentContacts();
        ProtoSend proto = new ProtoSend(OutCodes.ChatRecentContacts, MessageType.Request, LogicSession.DefToken, _recent ,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 用户在线查询
    public static void Send_QueryOtherOnline(uint _player_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Online-status query for one player id.
        QueryOtherOnline _query = new QueryOtherOnline();
        _query._player_id = _player_id;
        ProtoSend proto = new ProtoSend(OutCodes.QueryOtherOnline, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 军团频道
    public static void Send_GuildQueryChatList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Guild chat list request, sent as an empty message.
        GuildQueryChatList _queryChatList = new GuildQueryChatList();
        ProtoSend proto =new ProtoSend(OutCodes.GuildQueryChatList,MessageType.Request,LogicSession.DefToken,_queryChatList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_GuildAddChat(string _content, Action<ProtoSend, ProtoRecv> _handler)
    {
        // Guild chat text is sent as given.
        GuildAddChat _addChat = new GuildAddChat();
        _addChat._content = _content;
        ProtoSend proto = new ProtoSend(OutCodes.GuildAddChat, MessageType.Request, LogicSession.DefToken, _addChat,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 获取当前玩家军团情况：--已有军团; --军团信息; --是否已经提交了加入军团申请
    /// </summary>
    /// <param name="_handler"></param>
    public static void Send_GuildQueryMyGuildInfo(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Empty request; the returned guild state arrives in the handler's ProtoRecv.
        GuildQueryMyGuildInfo _queryMyGuildInfo = new GuildQueryMyGuildInfo();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryMyGuildInfo, MessageType.Request, LogicSession.DefToken, _queryMyGuildInfo,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_GuildQueryEnableJoinDelay(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Join-delay query, sent as an empty message.
        GuildQueryEnableJoinDelay _queryEnableJoinDelay = new GuildQueryEnableJoinDelay();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryEnableJoinDelay, MessageType.Request, LogicSession.DefToken, _queryEnableJoinDelay, true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 创建军团：随后进入“玩家正常在线逻辑”
    /// </summary>
    public static void Send_GuildCreate(string _name, byte _icon, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The guild name and icon byte are the only creation fields.
        GuildCreate _create = new GuildCreate();
        _create._name = _name;
        _create._icon = _icon;
        ProtoSend proto = new ProtoSend(OutCodes.GuildCreate, MessageType.Request, LogicSession.DefToken, _create,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 退出军团：随后进入“玩家正常在线逻辑”
    /// </summary>
    public static void Send_GuildLeave(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Leave-guild request, sent as an empty message.
        GuildLeave _guildLeave = new GuildLeave();
        ProtoSend proto = new ProtoSend(OutCodes.GuildLeave, MessageType.Request, LogicSession.DefToken, _guildLeave,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 搜索军团
    /// </summary>
    /// <param name="_nameOrId">军团名或ID</param>
    public static void Send_GuildSearchByNameOrId(string _nameOrId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSearchByNameOrId _guildSearch = new GuildSearchByNameOrId();
        // The search text is sent unchanged; names and ids share one string field.
        _guildSearch._name_or_id = _nameOrId;
        ProtoSend proto = new ProtoSend(OutCodes.GuildSearchByNameOrId, MessageType.Request, LogicSession.DefToken, _guildSearch,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 请求军团推荐列表：set manager_name、construct_level、member_num
    /// </summary>
    public static void Send_GuildQueryRecommendList(int _pageIndex, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryRecommendList _guildRecommend = new GuildQueryRecommendList();
        // The page index is narrowed to ushort; values above 65535 wrap in an unchecked context.
        _guildRecommend._page_idx = (ushort)_pageIndex;
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryRecommendList, MessageType.Request, LogicSession.DefToken, _guildRecommend,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 玩家请求已申请加入的军团列表：set my_join_request_list
    /// </summary>
    public static void Send_GuildQueryMyJoinRequestList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Own join-request list, sent as an empty message.
        GuildQueryMyJoinRequestList _guildMyRequestList = new GuildQueryMyJoinRequestList();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryMyJoinRequestList, MessageType.Request, LogicSession.DefToken, _guildMyRequestList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 申请加入军团
    /// </summary>
    /// <param name="_guildId">目标军团的Id</param>
    public static void Send_GuildRequestJoin(int _guildId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRequestJoin _guildApplyJoin = new GuildRequestJoin();
        // The guild id is converted from int to uint. A negative id wraps, e.g. -1 becomes
        // 4294967295.
        _guildApplyJoin._guild_id = (uint)_guildId;
        ProtoSend proto = new ProtoSend(OutCodes.GuildRequestJoin, MessageType.Request, LogicSession.DefToken, _guildApplyJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 玩家在未被审核时候取消加入军团的申请
    /// </summary>
    /// <param name="_guildId">目标军团的Id</param>
    public static void Send_GuildCancelJoinRequest(int _guildId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildCancelJoinRequest _guildCancelJoinRequest = new GuildCancelJoinRequest();
        // Same int-to-uint conversion of the guild id as in Send_GuildRequestJoin.
        _guildCancelJoinRequest._guild_id = (uint)_guildId;
        ProtoSend proto = new ProtoSend(OutCodes.GuildCancelJoinRequest, MessageType.Request, LogicSession.DefToken, _guildCancelJoinRequest,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 获取等待审核的玩家列表：set join_request_list
    /// </summary>
    public static void Send_GuildQueryJoinRequestList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Pending join requests, sent as an empty message. Send_QueryGuildJoinApplyList sends the
        // same message type and opcode.
        GuildQueryJoinRequestList _guildRequestList = new GuildQueryJoinRequestList();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryJoinRequestList, MessageType.Request, LogicSession.DefToken, _guildRequestList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 拒绝某个玩家申请加入军团
    /// </summary>
    /// <param name="_playerId">目标玩家的Id</param>
    public static void Send_GuildRefuseJoin(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRefuseJoin _guildRefuseJoin = new GuildRefuseJoin();
        // The player id is converted from int to uint.
        _guildRefuseJoin._player_id = (uint)_playerId;
        ProtoSend proto = new ProtoSend(OutCodes.GuildRefuseJoin, MessageType.Request, LogicSession.DefToken, _guildRefuseJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 拒绝所有玩家申请加入军团
    /// </summary>
    public static void Send_GuildRefuseJoinAll(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Refuse-all request; it carries no player ids.
        GuildRefuseJoinAll _guildRefuseJoinAll = new GuildRefuseJoinAll();
        ProtoSend proto = new ProtoSend(OutCodes.GuildRefuseJoinAll, MessageType.Request, LogicSession.DefToken, _guildRefuseJoinAll,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 接受某个玩家申请加入军团
    /// </summary>
    /// <param name="_playerId">目标玩家的Id</param>
    public static void Send_GuildAcceptJoin(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildAcceptJoin _guildAcceptJoin = new GuildAcceptJoin();
        // Same int-to-uint conversion of the player id as in the refuse request.
        _guildAcceptJoin._player_id = (uint)_playerId;
        ProtoSend proto = new ProtoSend(OutCodes.GuildAcceptJoin, MessageType.Request, LogicSession.DefToken, _guildAcceptJoin,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 踢走某个玩家
    /// </summary>
    /// <param name="_playerId">目标玩家的Id</param>
    public static void Send_GuildKickMember(int _playerId, Action<ProtoSend, ProtoRecv> _handler)
    {
        // The method name says KickMember, but the message type and opcode are GuildKick.
        GuildKick _guildKick = new GuildKick();
        _guildKick._player_id = (uint)_playerId;
        ProtoSend proto = new ProtoSend(OutCodes.GuildKick, MessageType.Request, LogicSession.DefToken, _guildKick,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 调整某个团员的职务
    /// </summary>
    /// <param name="_playerId">目标玩家的Id</param>
    /// <param name="_job">要调整为的职务</param>
    public static void Send_GuildChangeJob(int _playerId, GuildJob _job, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildChangeJob _guildChangeJob = new GuildChangeJob();
        _guildChangeJob._player_id = (uint)_playerId;

        // The GuildJob enum value is cast to byte, so the underlying value must fit in 0..255.
        _guildChangeJob._job = (byte)_job;
        ProtoSend proto = new ProtoSend(OutCodes.GuildChangeJob, MessageType.Request, LogicSession.DefToken, _guildChangeJob,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_GuildSetJobName(string _leaderName, string _viceLeaderName, string _eliteName, string _normalName, Action<ProtoSend, ProtoRecv> _handler)
    {
        // All four job titles are sent in one request, so callers must supply every one, even
        // unchanged titles.
        GuildSetJobName _guildSetJobName = new GuildSetJobName();
        _guildSetJobName._leader_name = _leaderName;
        _guildSetJobName._vice_leader_name = _viceLeaderName;
        _guildSetJobName._elite_name = _eliteName;
        _guildSetJobName._normal_name = _normalName;
        ProtoSend proto = new ProtoSend(OutCodes.GuildSetJobName, MessageType.Request, LogicSession.DefToken, _guildSetJobName,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    /// <summary>
    /// 设置军团公告信息：set construct_notice_time; set notice_info; set construct_level
    /// </summary>
    /// <param name="_notice">公告信息</param>
    public static void Send_GuildSetNotice(string _notice, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetNotice _guildSetNotice = new GuildSetNotice();
        // The notice text is sent as given.
        _guildSetNotice._notice = _notice;
        ProtoSend proto = new ProtoSend(OutCodes.GuildSetNotice, MessageType.Request, LogicSession.DefToken, _guildSetNotice,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_GuildSetDeclaration(string _declaration, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetDeclaration _guildSetDeclaration = new GuildSetDeclaration();
        // The declaration text is sent as given.
        _guildSetDeclaration._declaration = _declaration;
        ProtoSend proto = new ProtoSend(OutCodes.GuildSetDeclaration, MessageType.Request, LogicSession.DefToken, _guildSetDeclaration,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    public static void Send_GuildSetJoinCondition(int _level_require, int _power_require, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildSetJoinCondition _guildSetJoinCondition = new GuildSetJoinCondition();
        // The level requirement is narrowed to byte (0..255), and the power requirement is
        // converted to uint, where a negative value wraps.
        _guildSetJoinCondition._level_require = (byte)_level_require;
        _guildSetJoinCondition._power_require = (uint)_power_require;
        ProtoSend proto = new ProtoSend(OutCodes.GuildSetJoinCondition, MessageType.Request, LogicSession.DefToken, _guildSetJoinCondition,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 查询军团日志：set guild_log
    /// </summary>
    public static void Send_QueryGuildLogList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Guild log request, sent as an empty message.
        GuildQueryLogList _queryLog = new GuildQueryLogList();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryLogList, MessageType.Request, LogicSession.DefToken, _queryLog,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    
    public static void Send_GuildQueryManageInfo(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Manage-info request, sent as an empty message.
        GuildQueryManageInfo _queryManageInfo = new GuildQueryManageInfo();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryManageInfo, MessageType.Request, LogicSession.DefToken, _queryManageInfo,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }
    
    public static void Send_QueryGuildJoinApplyList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Builds the same message and opcode as Send_GuildQueryJoinRequestList.
        GuildQueryJoinRequestList _queryJoinRequestList = new GuildQueryJoinRequestList();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryJoinRequestList, MessageType.Request, LogicSession.DefToken, _queryJoinRequestList,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 请求查询军团碎片求助列表：set hero_shard_help_list = []
    /// </summary>
    public static void Send_GuildQueryHeroShardHelpList(Action<ProtoSend, ProtoRecv> _handler)
    {
        // Shard help list request, sent as an empty message.
        GuildQueryHeroShardHelpList _query = new GuildQueryHeroShardHelpList();
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryHeroShardHelpList, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 请求发起一个求助
    /// </summary>
    /// <param name="_hero_id"></param>
    /// <param name="_handler"></param>
    public static void Send_GuildRequestHeroShardHelp(int _hero_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRequestHeroShardHelp _request = new GuildRequestHeroShardHelp();
        // The hero id is narrowed to ushort.
        _request._hero_id = (ushort)_hero_id;
        ProtoSend proto = new ProtoSend(OutCodes.GuildRequestHeroShardHelp, MessageType.Request, LogicSession.DefToken, _request,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 向指定求助捐赠
    /// </summary>
    /// <param name="_help_id"></param>
    /// <param name="_handler"></param>
    public static void Send_GuildDonateHeroShard(int _help_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildDonateHeroShard _donate = new GuildDonateHeroShard();
        // The help id is converted from int to uint.
        _donate._help_id = (uint)_help_id;
        ProtoSend proto = new ProtoSend(OutCodes.GuildDonateHeroShard, MessageType.Request, LogicSession.DefToken, _donate,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    /// <summary>
    /// 领取指定求助
    /// </summary>
    /// <param name="_help_id"></param>
    /// <param name="_handler"></param>
    public static void Send_GuildObtainHeroShard(int _help_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildObtainHeroShard _obtain = new GuildObtainHeroShard();
        // Same help-id conversion as Send_GuildDonateHeroShard.
        _obtain._help_id = (uint)_help_id;
        ProtoSend proto = new ProtoSend(OutCodes.GuildObtainHeroShard, MessageType.Request, LogicSession.DefToken, _obtain,true);
        LogicSession.Instance.Send(proto, _handler, false);
    }

    #endregion


    #region 宝箱求助相关

    //请求查询军团宝箱求助列表
    public static void Send_GuildQueryUgcBoxHelpList(Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildQueryUgcBoxHelpList query = new GuildQueryUgcBoxHelpList();
        // The parentheses around true do not change the argument.
        ProtoSend proto = new ProtoSend(OutCodes.GuildQueryUgcBoxHelpList, MessageType.Request, LogicSession.DefToken, query,(true));
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //请求发起一个宝箱求助
    public static void Send_GuildRequestUgcBoxHelp(int _slot, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildRequestUgcBoxHelp slot = new GuildRequestUgcBoxHelp();
        // The chest slot is narrowed to byte.
        slot._slot = (byte)_slot;
        ProtoSend proto = new ProtoSend(OutCodes.GuildRequestUgcBoxHelp, MessageType.Request, LogicSession.DefToken, slot, (true));
        LogicSession.Instance.Send(proto, _handler, false);
    }

    //帮助他人开箱
    public static void Send_GuildHelpUgcBox(int _help_id, Action<ProtoSend, ProtoRecv> _handler)
    {
        GuildHelpUgcBox box = new GuildHelpUgcBox();
        // The help id is converted from int to uint.
        box._help_id = (uint)_help_id;
        ProtoSend proto = new ProtoSend(OutCodes.GuildHelpUgcBox, MessageType.Request, LogicSession.DefToken, box, (true));
        LogicSession.Instance.Send(proto, _handler, false);
    }
    #endregion

    #region 商店相关

    public static void Send_ShopBuyGoods(ushort goodsId, ushort times, Action<ProtoSend, ProtoRecv> handler)
    {
        ShopBuy _shopBuy = new ShopBuy();
        // The goods id and purchase count are both ushort and copied unchanged.
        _shopBuy._goods_id = goodsId;
        _shopBuy._times = times;
        ProtoSend proto = new  ProtoSend(OutCodes.ShopBuy, MessageType.Request, LogicSession.DefToken, _shopBuy,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    /// <summary>
    /// 使用人物背包物品
    /// </summary>
    public static void Send_UseItem(int itemId, int quantity, Action<ProtoSend, ProtoRecv> handler)
    {
        UseItem _useItem = new UseItem();
        // The item id and quantity are narrowed from int to ushort.
        _useItem._item_id = (ushort)itemId;
        _useItem._quantity = (ushort)quantity;
        ProtoSend proto = new ProtoSend(OutCodes.UseItem, MessageType.Request, LogicSession.DefToken, _useItem, true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    //查询商店信息
    public static void Send_RequestShopInfo(ushort shopId, Action<ProtoSend, ProtoRecv> handler)
    {
        QueryShopInfo _query = new QueryShopInfo();
        // Shop info request, keyed by shop id.
        _query._shop_id = shopId;
        ProtoSend proto = new ProtoSend(OutCodes.QueryShopInfo, MessageType.Request, LogicSession.DefToken, _query, true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_RefreshShop(ushort shopId, Action<ProtoSend, ProtoRecv> handler)
    {
        ShopRefresh _shopRefresh = new ShopRefresh();
        // Shop refresh, keyed by shop id.
        _shopRefresh._shop_id = shopId;
        ProtoSend proto = new ProtoSend(OutCodes.ShopRefresh, MessageType.Request, LogicSession.DefToken, _shopRefresh, true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_RefreshShopByRefreshBrand(ushort shopId, Action<ProtoSend, ProtoRecv> handler)
    {

    }

    //查询商店信息
    public static void Send_RequestConvenientShopInfo(ushort shopId, Action<ProtoSend, ProtoRecv> handler)
    {
        // Builds the same QueryShopInfo request as Send_RequestShopInfo.
        QueryShopInfo _query = new QueryShopInfo();
        _query._shop_id = shopId;
        ProtoSend proto = new ProtoSend(OutCodes.QueryShopInfo, MessageType.Request, LogicSession.DefToken, _query, true);
        LogicSession.Instance.Send(proto, handler, false);
    }
    #endregion

    #region 卡牌据点
    public static void Send_UGCQueryScene(Action<ProtoSend, ProtoRecv> handler)
    {
        // Scene query, sent as an empty message.
        UgcQueryScene _query = new UgcQueryScene();
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryScene, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UGCQueryOpponentDetail(ushort posId, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcQueryOpponentDetail _query = new UgcQueryOpponentDetail();
        // The opponent is selected by position id.
        _query._pos_id = posId;
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryOpponentDetail, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UGCQueryFightRecords()
    {

    }

    public static void Send_UGCSetAttackerForm(string attackerForm, Action<ProtoSend, ProtoRecv> handler)
    {

    }

    public static void Send_UGCSetDefenderForm(string defenderForm, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcSetDefenderForm _UgcSetDF = new UgcSetDefenderForm();
        // The defender formation is sent as one string field.
        _UgcSetDF._defender_form = defenderForm;
        ProtoSend proto = new ProtoSend(OutCodes.UgcSetDefenderForm, MessageType.Request, LogicSession.DefToken, _UgcSetDF,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UgcBroadcastDefenderForm()
    {
        UgcBroadcastDefenderForm _UgcSetDF = new UgcBroadcastDefenderForm();
        ProtoSend proto = new ProtoSend(OutCodes.UgcBroadcastDefenderForm, MessageType.Request, LogicSession.DefToken, _UgcSetDF,true);
        // Passes an inline no-op callback, so nothing runs when the reply arrives.
        LogicSession.Instance.Send(proto, (ProtoSend protoSend, ProtoRecv protoRecv) => { },false);
    }

    public static void Send_UGCRefreshOpponent(ushort posId, Action<ProtoSend, ProtoRecv> handler)
    {
    }

    public static void Send_UGCAttackOpponent(ushort posId, string attackerForm, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcAttackOpponent ugcAttackOpponent = new UgcAttackOpponent();
        // The attack carries both the target position and the attacker formation string.
        ugcAttackOpponent._pos_id = posId;
        ugcAttackOpponent._attacker_form = attackerForm;

        ProtoSend proto = new ProtoSend(OutCodes.UgcAttackOpponent, MessageType.Request, LogicSession.DefToken, ugcAttackOpponent,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UGCAttackOpponentWin(string fightRecord, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcAttackOpponentWin ugcAttackOpponentWin = new UgcAttackOpponentWin();
        // The fight record string is sent as given on a win.
        ugcAttackOpponentWin._fight_record = fightRecord;
        ProtoSend proto = new ProtoSend(OutCodes.UgcAttackOpponentWin, MessageType.Request, LogicSession.DefToken, ugcAttackOpponentWin,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UGCAttackOpponentLose(string fightRecord, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcAttackOpponentLose ugcAttackOpponentLose = new UgcAttackOpponentLose();
        // Loss counterpart of Send_UGCAttackOpponentWin, with the same single field.
        ugcAttackOpponentLose._fight_record = fightRecord;
        ProtoSend proto = new ProtoSend(OutCodes.UgcAttackOpponentLose, MessageType.Request, LogicSession.DefToken, ugcAttackOpponentLose,true);
        LogicSession.Instance.Send(proto, handler, false);

    }

    public static void Send_UGCCardUpgrade(byte cardId, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcQueryUpgradeMobCard _query = new UgcQueryUpgradeMobCard();
        // Logs the card id before assigning it.
        CatDebugger.Log("客户端发送的卡牌ID" + cardId);
        _query._id = cardId;
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryUpgradeMobCard, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UGCGlobalSkillUpgrade(byte globalSkill, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcQueryUpgradeMapSkill _query = new UgcQueryUpgradeMapSkill();
        // The global skill byte goes into the _id field.
        _query._id = globalSkill;
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryUpgradeMapSkill, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UGCGlobalUpgradeTrap(byte trapId, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcQueryUpgradeTrap _query = new UgcQueryUpgradeTrap();
        // The trap byte goes into the same _id field name as the skill and card requests.
        _query._id = trapId;
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryUpgradeTrap, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    #endregion

    #region 军团宝箱
    public static void Send_GuildLoadTBSet(Action<ProtoSend, ProtoRecv> handler)
    {
        // Chest set load, sent as an empty message.
        GuildLoadTBSet _box = new GuildLoadTBSet();
        ProtoSend proto = new  ProtoSend(OutCodes.GuildLoadTBSet,MessageType.Request,LogicSession.DefToken,_box,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_GuildLoadOthers(Action<ProtoSend, ProtoRecv> handler)
    {
        // Other members' chests request, sent as an empty message.
        GuildLoadOthers _box = new GuildLoadOthers();
        ProtoSend proto = new ProtoSend(OutCodes.GuildLoadOthers, MessageType.Request, LogicSession.DefToken, _box ,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_GuildSetTBCountdown(ushort _id, byte _slot, Action<ProtoSend, ProtoRecv> handler)
    {
        // The method name says SetTBCountdown, but it sends GuildStartTBCD.
        GuildStartTBCD _countDown = new GuildStartTBCD();
        _countDown._id = _id;
        _countDown._slot = _slot;
        ProtoSend proto = new ProtoSend(OutCodes.GuildStartTBCD, MessageType.Request, LogicSession.DefToken, _countDown,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_GuildTurnOnTB(ushort _id, byte _slot, Action<ProtoSend, ProtoRecv> handler)
    {
        GuildTurnOnTB _on = new GuildTurnOnTB();
        _on._id = _id;
        _on._slot = _slot;
        ProtoSend proto = new ProtoSend(OutCodes.GuildTurnOnTB, MessageType.Request, LogicSession.DefToken, _on,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_GuildQuickenTBCountdown(uint _recive_id, uint _id, byte _slot, Action<ProtoSend, ProtoRecv> handler)
    {
        // Takes a uint box id, unlike the ushort id in the sibling chest methods, and stores it as
        // _box_id with the slot as _box_slot.
        GuildQuickenTBCD _quicken = new GuildQuickenTBCD();
        _quicken._recive_id = _recive_id;
        _quicken._box_id = _id;
        _quicken._box_slot = _slot;
        ProtoSend proto = new ProtoSend(OutCodes.GuildQuickenTBCD, MessageType.Request, LogicSession.DefToken, _quicken,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_GuildTBTurnOnRN(ushort _id, byte _slot, Action<ProtoSend, ProtoRecv> handler)
    {
        // Same id and slot fields as Send_GuildTurnOnTB, with its own message type and opcode.
        GuildTBTurnOnRN _on = new GuildTBTurnOnRN();
        _on._id = _id;
        _on._slot = _slot;
        ProtoSend proto = new ProtoSend(OutCodes.GuildTBTurnOnRN, MessageType.Request, LogicSession.DefToken, _on,true);
        LogicSession.Instance.Send(proto, handler,false);
    }
    #endregion

    #region 天梯战力提升

    public static void Send_UgcUpgradeCardScoreLevel(Action<ProtoSend, ProtoRecv> handler)
    {
        // Card score level upgrade, sent as an empty message.
        UgcQueryUpgradeCardScore _query = new UgcQueryUpgradeCardScore();
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryUpgradeCardScore, MessageType.Request, LogicSession.DefToken, _query,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    public static void Send_UgcUpgradeTrapScoreLevel(Action<ProtoSend, ProtoRecv> handler)
    {
        // Trap score level upgrade, sent as an empty message.
        UgcQueryUpgradeTrapScore _query = new UgcQueryUpgradeTrapScore();
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryUpgradeTrapScore, MessageType.Request, LogicSession.DefToken, _query, true);
        LogicSession.Instance.Send(proto, handler, false);
    }
    #endregion

    #region 军团来袭
    //军团相关
    public static void Send_UgcQueryFightRecords(Action<ProtoSend, ProtoRecv> handler)
    {
        // Fight records through the versioned UgcQueryFightRecords2 message and opcode.
        UgcQueryFightRecords2 queryFightRecords = new UgcQueryFightRecords2();
        ProtoSend proto = new ProtoSend(OutCodes.UgcQueryFightRecords2, MessageType.Request, LogicSession.DefToken, queryFightRecords,true);
        LogicSession.Instance.Send(proto, handler, false);
    }

    //新手引导副本
    public static void Send_UgcSetGuideIslandWin(byte _island_no, Action<ProtoSend, ProtoRecv> handler)
    {
        UgcSetGuideIslandWin _Island = new UgcSetGuideIslandWin();
        // The island number byte goes into _island_number.
        _Island._island_number = _island_no;
        ProtoSend proto = new ProtoSend(OutCodes.UgcSetGuideIslandWin, MessageType.Request, LogicSession.DefToken, _Island,true);
        LogicSession.Instance.Send(proto, handler, false);
    }
    #endregion
}
