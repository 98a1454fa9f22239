/*
 * Drives the client side of one networked dungeon fight, from session setup through loading,
 * readiness, live combat and teardown. EnterBattleField hooks the fight session's bind, finish and
 * built events and then builds the session. The bind data fills the player table and the hero ids
 * that PreLoad turns into pooled actors. Once both the server-side and the client-side ready flags
 * are set, SetReady's reply buffers the heroes and their states, and Load creates a NetHero for
 * each, indexed by instance id, group and summon parent. DoFrameUpdate starts the game when the
 * countdown ends, resyncs the clock during play, and tears down UI when the fight finishes. Init
 * and Clear reset the same shared fields, and server notifications are routed to NetHero methods
 * by instance id.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// All fight state lives in instance fields of this one object. The ordered stage field decides
/// whether incoming heroes are created at once or queued for Load.
/// </summary>
public class NetBattleMgr : Singleton<NetBattleMgr>
{
    /// <summary>
    /// Compared against the full round-trip time of a time reply. A slower reply is discarded and
    /// resent without counting as a sample.
    /// </summary>
    const float f_minSynIntervalNetWorkInterval = 2000.0f; // 最大可接受的网络延时时间(ms)
    string s_battleUuid; // FightSessionId
    bool b_firstSynIntervalOk;  // 是否第一次对时成功
    /// <summary>
    /// Number of accepted samples a sync round needs before it ends: 10 for the initial
    /// FSGetServerTime coroutine and 1 for each periodic resync.
    /// </summary>
    int i_synIntervalTimes; // 对时次数
    /// <summary>
    /// Set just before every time request. JudgeAndFSGetServerTime measures its resync spacing from
    /// this value, using unsigned subtraction so the gap stays correct across a tick-counter wrap.
    /// </summary>
    uint i_lastSendFsGetServerTimeTickCountMs; // 上次发送时间
    bool b_isSynNetInterval; // 是否已经开始对时
    /// <summary>
    /// Best one-way latency seen so far, which is half of a round trip. It starts at uint.MaxValue
    /// so the first accepted sample always replaces it, and afterwards it only decreases.
    /// </summary>
    uint i_netWorkInterval; // 最低网络延时
    /// <summary>
    /// Server fight time reported with the best-latency sample. It is always updated together with
    /// the local tick below, so the pair stays consistent.
    /// </summary>
    uint i_fsDuration; // FightSession耗时
    /// <summary>
    /// Local tick taken when i_fsDuration was accepted. DungeonDurationMs adds the local time
    /// elapsed since then.
    /// </summary>
    uint i_fsDurationClientTickCountMs; // 对时时刻
    int i_curSynIntervalTimes; // 当前对时次数

    /// <summary>
    /// Hero ids to instantiate ahead of time. The bind data and dungeon config fill it; PreLoad
    /// consumes it. An id that appears twice produces two pooled actors.
    /// </summary>
    public List<ushort> l_heroIds2PreLoad = new List<ushort>();
    bool b_init; // 是否已经初始化
    int i_dungeonId;
    uint i_dungeonFinTickCount; // 副本结束时刻
    /// <summary>
    /// Estimated current server fight time: server time at the best sample, plus one-way latency,
    /// plus local ms elapsed since. For example, server time 5000, latency 40, sample taken at tick
    /// 100000, now 100600 gives 5000+40+600 = 5640. It is meaningful only after a sample has been
    /// accepted. Move, stop and leader-switch requests are stamped with it.
    /// </summary>
    public uint DungeonDurationMs { get { return i_fsDuration + i_netWorkInterval + (LocalTimeMs - i_fsDurationClientTickCountMs); } } // 战斗时刻
    /// <summary>
    /// Environment.TickCount counts ms since system start and turns negative after about 24.9 days.
    /// The uint cast keeps it increasing until it wraps at 2^32, and differences between two
    /// readings stay correct across that wrap.
    /// </summary>
    public uint LocalTimeMs { get { return (uint)Environment.TickCount; } } // 本地无关时刻
    public uint DungeonFinTimeMs { get { return i_dungeonFinTickCount; } } // 副本结束时刻
    byte b_fsPlayerId; // FightSession的玩家Id
    /// <summary>
    /// Taken from the bind data. When it is true, loading progress is uploaded and server readiness
    /// waits for FSEnableSetReadyNotify. When it is false, server readiness is granted at bind
    /// time.
    /// </summary>
    bool i_loadingSync; // 是否同步加载
    /// <summary>
    /// Set when the local scene load ends, via OnLoadingEnd or a 100 progress report. SetReady
    /// needs both this flag and b_enableSetReady.
    /// </summary>
    bool b_enableSetReadyClient; // 客户端，可以Ready了
    bool b_enableSetReady; // 服务器，可以Ready了
    /// <summary>
    /// Set before the ready request is sent, so further SetReady calls return at once while the
    /// request is in flight and after it has been answered.
    /// </summary>
    bool b_setReadySent; // 已发送Ready
    /// <summary>
    /// Local tick at which play starts, taken from the SetReady reply. Zero means no reply has
    /// arrived yet, and DoFrameUpdate checks for that.
    /// </summary>
    uint i_readyTime; // 战斗开始时刻
    /// <summary>
    /// Receives the win flag and the fight-result reply once the finished fight has been torn down.
    /// </summary>
    Action<bool, NetClient.ProtoRecv> a_onFightResEvent; // 战斗结束回调
    bool b_isFinlish;
    bool b_isWin;
    uint i_stateTime2Load; // Ready时刻
    /// <summary>
    /// Holds the local player's data from the SetReady reply until Load creates its heroes. Load
    /// then nulls it.
    /// </summary>
    NetClient.FSPlayerInfo f_myPlayer2Load;
    List<NetClient.FSPlayerInfo> l_otherPlayers2Load = new List<NetClient.FSPlayerInfo>();
    /// <summary>
    /// NPC heroes from the SetReady reply, plus any heroes added by notify before the stage reaches
    /// DungeonReady. Load creates them and then clears the list.
    /// </summary>
    List<NetClient.FSHero> l_npcs2Load = new List<NetClient.FSHero>();
    /// <summary>
    /// Initial per-hero states, keyed by instance id. CreateNetHero takes and removes the entry for
    /// the hero it builds, and Load drops whatever is left.
    /// </summary>
    Dictionary<ushort, NetClient.FSStopState> d_stopStates = new Dictionary<ushort, NetClient.FSStopState>();
    Dictionary<ushort, NetClient.FSMoveAlongState> d_moveAlongStates = new Dictionary<ushort, NetClient.FSMoveAlongState>();
    Dictionary<ushort, NetClient.FSMoveState> d_moveStates = new Dictionary<ushort, NetClient.FSMoveState>();
    /// <summary>
    /// Keyed by fight-session player id, built from the bind data. Dictionary.Add throws if the
    /// bind data repeats a player id.
    /// </summary>
    Dictionary<byte, NetPlayerInfo> d_allNetPlayerInfos = new Dictionary<byte, NetPlayerInfo>(); // 所有玩家
    /// <summary>
    /// Pool of ready-made ActorInfo objects per hero id, filled by PreLoad. CreateActorInfo takes
    /// the first entry before it falls back to creating a new actor.
    /// </summary>
    Dictionary<ushort, List<ActorInfo>> d_actorInfosPreLoad = new Dictionary<ushort, List<ActorInfo>>();
    /// <summary>
    /// Instance id of the local player's current leader. The finger handlers send move and stop
    /// intentions for this hero.
    /// </summary>
    ushort i_myLeaderInstId;
    /// <summary>
    /// Zero until Load creates the local player's heroes. Enemy filters and FighterType compare
    /// against it.
    /// </summary>
    int i_myGroupId;
    /// <summary>
    /// Instance ids of the local player's heroes. OnDead does not remove ids from this list, so a
    /// re-added hero whose id is here is treated as a resuscitation in OnRecv_FSAddHerosNotify.
    /// </summary>
    List<ushort> l_myNetHeroInstId = new List<ushort>();
    Dictionary<ushort, NetHero> d_allNetHero = new Dictionary<ushort, NetHero>();
    /// <summary>
    /// Live local heroes only. OnDead removes a dying hero, and an empty list triggers the camera
    /// fallback to another group member.
    /// </summary>
    List<NetHero> l_myNetHero = new List<NetHero>();
    /// <summary>
    /// Heroes by group id. Each list is created the first time a hero of that group appears.
    /// </summary>
    Dictionary<int, List<NetHero>> d_allGroupNetHero = new Dictionary<int, List<NetHero>>();
    Dictionary<ushort, NetHero> d_allSummonNetHero = new Dictionary<ushort, NetHero>();
    /// <summary>
    /// Maps a summoned hero's instance id to its caster's instance id. GetSummonParentNetHero reads
    /// it and OnDead removes entries.
    /// </summary>
    Dictionary<ushort, ushort> d_allSummonInstId2ParentInstId = new Dictionary<ushort, ushort>();
    /// <summary>
    /// Animator tag hashes are computed once, so callers compare state tags without hashing strings
    /// every frame.
    /// </summary>
    int i_moveTagHash = Animator.StringToHash("Move");
    int i_idleTagHash = Animator.StringToHash("Idle");
    /// <summary>
    /// Config looked up by dungeon id. It is null when the dungeon has no entry, so every camera
    /// step checks it first.
    /// </summary>
    RefNetBattleSeting r_refNetBattleSeting;
    /// <summary>
    /// The enum is ordered, so the "&lt; DungeonReady" checks in the player and actor queries rely
    /// on the declared order of the stages.
    /// </summary>
    EDungeonStage e_dungeonStage;
    public bool IsStage_Default { get { return e_dungeonStage == EDungeonStage.None; } }
    public bool IsStage_EnterPvEBattleField { get { return e_dungeonStage == EDungeonStage.EnterPvEBattleField; } }
    public bool IsStage_FightSessionBulid { get { return e_dungeonStage == EDungeonStage.FightSessionBulid; } }
    public bool IsStage_DungeonReady { get { return e_dungeonStage == EDungeonStage.DungeonReady; } }
    public bool IsStage_GameBegin { get { return e_dungeonStage == EDungeonStage.GameBegin; } }
    public bool IsStage_Finish { get { return e_dungeonStage == EDungeonStage.Finish; } }
    public bool IsStage_End { get { return e_dungeonStage == EDungeonStage.End; } }
    public int MoveTagHash { get { return i_moveTagHash; } }
    public int IdleTagHash { get { return i_idleTagHash; } }
    /// <summary>
    /// Appends every hero's ActorInfo to the caller's list without clearing it first, and returns
    /// that same list.
    /// </summary>
    public List<ActorInfo> GetAllActorList(List<ActorInfo> allActorList)
    {
        foreach (KeyValuePair<ushort, NetHero> kv in d_allNetHero)
        {
            allActorList.Add(kv.Value.ActorInfo);
        }
        return allActorList;
    }
    /// <summary>
    /// A stage earlier than DungeonReady only logs an error. The query still runs, and i_myGroupId
    /// may still be 0 at that point.
    /// </summary>
    public List<NetPlayerInfo> EnemyNetPlayers()
    {
        if (e_dungeonStage < EDungeonStage.DungeonReady)
        {
            CatDebugger.LogError("get EnemyNetPlayers err");
        }
        List<NetPlayerInfo> enemyNetPlayerInfos = new List<NetPlayerInfo>();
        IEnumerator<NetPlayerInfo> itr = d_allNetPlayerInfos.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            // An enemy here is any player whose group differs from the local group.
            if (itr.Current.GroupId != i_myGroupId)
            {
                enemyNetPlayerInfos.Add(itr.Current);
            }
        }
        return enemyNetPlayerInfos;
    }
    public NetPlayerInfo MyNetPlayers()
    {
        if (e_dungeonStage < EDungeonStage.DungeonReady)
        {
            CatDebugger.LogError("get MyNetPlayers err");
        }
        // The indexer throws KeyNotFoundException if the local player id was not present in the
        // bind data.
        return d_allNetPlayerInfos[b_fsPlayerId];
    }
    public List<NetPlayerInfo> MyGroupNetPlayers()
    {
        if (e_dungeonStage < EDungeonStage.DungeonReady)
        {
            CatDebugger.LogError("get MyGroupNetPlayers err");
        }
        List<NetPlayerInfo> myGroupNetPlayerInfos = new List<NetPlayerInfo>();
        IEnumerator<NetPlayerInfo> itr = d_allNetPlayerInfos.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            if (itr.Current.GroupId == i_myGroupId && itr.Current.PlayerId == b_fsPlayerId)
            {
                myGroupNetPlayerInfos.Add(itr.Current);
            }
        }
        return myGroupNetPlayerInfos;
    }
    /// <summary>
    /// Includes NPCs and summons as well as players' heroes, since every hero whose group differs
    /// from the local one counts.
    /// </summary>
    public List<Actor> EnemyActors()
    {
        if (e_dungeonStage < EDungeonStage.DungeonReady)
        {
            CatDebugger.LogError("get EnemyActors err");
        }
        List<Actor> enemyActors = new List<Actor>();
        IEnumerator<NetHero> itr = d_allNetHero.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            if (itr.Current.GroupId != i_myGroupId)
            {
                enemyActors.Add(itr.Current.ActorInfo.Actor);
            }
        }
        return enemyActors;
    }
    /// <summary>
    /// Guarded by b_init, so repeated calls are no-ops until Clear resets the flag. This keeps the
    /// notify and message handlers from being registered twice.
    /// </summary>
    public void Init()
    {
        if (b_init)
        {
            return;
        }
        b_init = true;
        b_isFinlish = false;
        b_setReadySent = false;

        b_firstSynIntervalOk = false;
        i_synIntervalTimes = 0;
        b_isSynNetInterval = false;
        // The maximum value makes the first accepted time sample win the "smaller than best"
        // comparison.
        i_netWorkInterval = uint.MaxValue;
        i_fsDuration = 0;
        i_fsDurationClientTickCountMs = 0;
        i_curSynIntervalTimes = 0;

        a_onFightResEvent = null;

        b_isWin = false;
        i_dungeonId = 0;
        b_enableSetReadyClient = false;
        b_enableSetReady = false;
        b_fsPlayerId = 0;
        i_readyTime = 0;
        l_heroIds2PreLoad.Clear();
        i_stateTime2Load = 0;
        f_myPlayer2Load = null;
        // Left null here. The SetReady reply assigns it before Load iterates over it.
        l_otherPlayers2Load = null;
        l_npcs2Load.Clear();
        d_stopStates.Clear();
        d_moveAlongStates.Clear();
        d_moveStates.Clear();
        d_allNetPlayerInfos.Clear();
        d_actorInfosPreLoad.Clear();
        i_myLeaderInstId = 0;
        i_myGroupId = 0;
        l_myNetHeroInstId.Clear();
        d_allNetHero.Clear();
        l_myNetHero.Clear();
        d_allGroupNetHero.Clear();
        d_allSummonNetHero.Clear();
        d_allSummonInstId2ParentInstId.Clear();

        Singleton<HeadUpNoticeMgr>.Instance.Init();

        e_dungeonStage = EDungeonStage.None;

        a_preCloseLoadingWinCallBack = null;

        // Handlers are registered last, after all maps are empty, so no notification finds stale
        // heroes.
        this.RegProto();
        this.RegMsg();
    }
    /// <summary>
    /// Resets the same fields as Init and also releases the previous fight's resources. It calls
    /// Clear on each NetHero, unhooks the joystick, turns off the TPS camera, sends a
    /// clear-entrance request, unregisters all handlers and destroys the fight session.
    /// OnRecv_LeaveDungeonMsg calls it.
    /// </summary>
    public void Clear()
    {
        b_init = false;
        b_isFinlish = false;
        b_setReadySent = false;
        b_firstSynIntervalOk = false;
        i_synIntervalTimes = 0;
        b_isSynNetInterval = false;
        i_netWorkInterval = uint.MaxValue;
        i_fsDuration = 0;
        i_fsDurationClientTickCountMs = 0;
        i_curSynIntervalTimes = 0;

        a_onFightResEvent = null;

        b_isWin = false;
        i_dungeonId = 0;
        b_enableSetReadyClient = false;
        b_enableSetReady = false;
        b_fsPlayerId = 0;
        i_readyTime = 0;
        l_heroIds2PreLoad.Clear();
        i_stateTime2Load = 0;
        f_myPlayer2Load = null;
        l_otherPlayers2Load = null;
        l_npcs2Load.Clear();
        d_stopStates.Clear();
        d_moveAlongStates.Clear();
        d_moveStates.Clear();
        d_allNetPlayerInfos.Clear();
        d_actorInfosPreLoad.Clear();
        i_myLeaderInstId = 0;
        i_myGroupId = 0;
        l_myNetHeroInstId.Clear();

        // Each NetHero is cleared before the dictionary is emptied, because its reference is lost
        // once the entry is gone.
        foreach (NetHero netHero in d_allNetHero.Values)
        {
            netHero.Clear();
        }
        d_allNetHero.Clear();
        l_myNetHero.Clear();
        d_allGroupNetHero.Clear();
        d_allSummonNetHero.Clear();
        d_allSummonInstId2ParentInstId.Clear();

        Singleton<HeadUpNoticeMgr>.Instance.UnInit();

        // 清除上一场副本数据
        MultiDungeonStage dungeonStage = GetCurStage();
        if (dungeonStage != null && dungeonStage.InputCtr != null && dungeonStage.InputCtr.joystick != null)
        {
            // Mirrors the subscription made when play starts. Removing a handler that was never
            // added has no effect on a C# event.
            dungeonStage.InputCtr.joystick.FingerTouchedEvent -= OnFingerTouched;
            dungeonStage.InputCtr.joystick.FingerLiftedEvent -= OnFingerLifted;
        }

        // 清除上一场副本3D
        if (r_refNetBattleSeting != null && r_refNetBattleSeting.useTpsCamera && dungeonStage != null)
        {
            dungeonStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, 0.3f, 0.4f);
        }
        r_refNetBattleSeting = null;

        a_preCloseLoadingWinCallBack = null;

        e_dungeonStage = EDungeonStage.None;

        NetClient.DuelistClearFightEntrance entrance = new NetClient.DuelistClearFightEntrance();
        // The request carries an empty entrance object and a default token. Its reply delegate
        // does nothing.
        NetClient.ProtoSend _protoSend = new NetClient.ProtoSend(NetClient.OutCodes.DuelistClearFightEntrance, NetClient.MessageType.Request, NetClient.LogicSession.DefToken, entrance);
        NetClient.LogicSession.Instance.Send(_protoSend, delegate (NetClient.ProtoSend _ps, NetClient.ProtoRecv _pv) { }, false);//信息是为了打战场点战斗导致网络断开重连扣次数bug
        
        // Handlers are unregistered before the session is destroyed, so no notify reaches this
        // object during teardown.
        UnregProto();
        UnregMsg();
        NetClient.FightSession.Instance.Destroy();

        // Resets the orbit camera's stored target that the Finish branch of DoFrameUpdate set.
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            OrbitFollowCameraCtrl.Instance.backupTargetPos = Vector3.zero;
        }
    }
    /// <summary>
    /// Pairs each fight-session notify code with one handler. UnregProto must list exactly the same
    /// pairs. Method-group delegates compare equal by target and method, so removal matches even
    /// though new delegate instances are created each time.
    /// </summary>
    public void RegProto()
    {
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSLoadingProgressNotify, OnRecv_FSLoadingProgressNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSEnableSetReadyNotify, OnRecv_FSEnableSetReadyNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSAddHerosNotify, OnRecv_FSAddHerosNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSMoveNotify, OnRecv_FSMoveNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSMoveAlongNotify, OnRecv_FSMoveAlongNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSChangeMoveSpeedNotify, OnRecv_FSChangeMoveSpeedNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSStopNotify, OnRecv_FSStopNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSDragBackNotify, OnRecv_FSDragBackNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSCastSkillNotify, OnRecv_FSCastSkillNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSCastSkillToPosNotify, OnRecv_FSCastSkillToPosNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSkillMoveNotify, OnRecv_FSSkillMoveNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSkillMoveAlongNotify, OnRecv_FSSkillMoveAlongNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSkillRotateToNotify, OnRecv_FSSkillRotateToNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSkillRotateStopNotify, OnRecv_FSSkillRotateStopNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSkillHitNotify, OnRecv_FSSkillHitNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSShadowSkillHitNotify, OnRecv_FSShadowSkillHitNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSBulletHitNotify, OnRecv_FSBulletHitNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSBulletSummonNotify, OnRecv_FSBulletSummonNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSBeginRotateNotify, OnRecv_FSBeginRotateNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSTrapHitNotify, OnRecv_FSTrapHitNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSFinishFightNotify, OnRecv_FSFinishFightNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSRemoveHerosNotify, OnRecv_FSRemoveHerosNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSHpRecruitNotify, OnRecv_FSHpRecruitNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSwitchLeaderNotify, OnRecv_FSSwitchLeaderNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSAddBuffsNotify, OnRecv_FSAddBuffsNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSDotHurtNotify, OnRecv_FSDotHurtNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSSummonHeroLifetimeFinNotify, OnRecv_FSSummonHeroLifetimeFinNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSChangeSpecialStateNotify, OnRecv_FSChangeSpecialStateNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSDuelistPlayerInfoNotify, OnRecv_FSDuelistPlayerInfoNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSUpdateTeamEnergyNotify, OnRecv_FSUpdateTeamEnergyNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSPlayerOnlineNotify, OnRecv_FSPlayerOnlineNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSPlayerOfflineNotify, OnRecv_FSPlayerOfflineNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSUpdateAngerNotify, OnRecv_FSUpdateAngerNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSBossEnterFinalStageNotify, OnRecv_FSBossEnterFinalStageNotify);
    }
    public void UnregProto()
    {
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSLoadingProgressNotify, OnRecv_FSLoadingProgressNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSEnableSetReadyNotify, OnRecv_FSEnableSetReadyNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSAddHerosNotify, OnRecv_FSAddHerosNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSMoveNotify, OnRecv_FSMoveNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSMoveAlongNotify, OnRecv_FSMoveAlongNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSChangeMoveSpeedNotify, OnRecv_FSChangeMoveSpeedNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSStopNotify, OnRecv_FSStopNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSDragBackNotify, OnRecv_FSDragBackNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSCastSkillNotify, OnRecv_FSCastSkillNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSCastSkillToPosNotify, OnRecv_FSCastSkillToPosNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSkillMoveNotify, OnRecv_FSSkillMoveNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSkillMoveAlongNotify, OnRecv_FSSkillMoveAlongNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSkillRotateToNotify, OnRecv_FSSkillRotateToNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSkillRotateStopNotify, OnRecv_FSSkillRotateStopNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSkillHitNotify, OnRecv_FSSkillHitNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSShadowSkillHitNotify, OnRecv_FSShadowSkillHitNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSBulletHitNotify, OnRecv_FSBulletHitNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSBulletSummonNotify, OnRecv_FSBulletSummonNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSBeginRotateNotify, OnRecv_FSBeginRotateNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSTrapHitNotify, OnRecv_FSTrapHitNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSFinishFightNotify, OnRecv_FSFinishFightNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSRemoveHerosNotify, OnRecv_FSRemoveHerosNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSHpRecruitNotify, OnRecv_FSHpRecruitNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSwitchLeaderNotify, OnRecv_FSSwitchLeaderNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSAddBuffsNotify, OnRecv_FSAddBuffsNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSDotHurtNotify, OnRecv_FSDotHurtNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSSummonHeroLifetimeFinNotify, OnRecv_FSSummonHeroLifetimeFinNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSChangeSpecialStateNotify, OnRecv_FSChangeSpecialStateNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSDuelistPlayerInfoNotify, OnRecv_FSDuelistPlayerInfoNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSUpdateTeamEnergyNotify, OnRecv_FSUpdateTeamEnergyNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSPlayerOnlineNotify, OnRecv_FSPlayerOnlineNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSPlayerOfflineNotify, OnRecv_FSPlayerOfflineNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSUpdateAngerNotify, OnRecv_FSUpdateAngerNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSBossEnterFinalStageNotify, OnRecv_FSBossEnterFinalStageNotify);
    }
    public void RegMsg()
    {
        // The BattleEnd message leads to OnRecv_LeaveDungeonMsg, which clears this manager and
        // returns to the main stage.
        MsgSender.RegisterMsg(SendType.BattleEnd, new BroadcastCallBack(OnRecv_LeaveDungeonMsg));
    }
    public void UnregMsg()
    {
        MsgSender.UnregisterMsg(SendType.BattleEnd, new BroadcastCallBack(OnRecv_LeaveDungeonMsg));
    }
    /// <summary>
    /// True only while play is running, that is, after the countdown and before a finish notify.
    /// </summary>
    public bool InNetBattle()
    {
        return e_dungeonStage == EDungeonStage.GameBegin;
    }

    MultiDungeonStage GetCurStage()
    {
        return Singleton<StageMgr>.Instance.Stage as MultiDungeonStage;
    }
    /// <summary>
    /// Meant to be called each frame. In GameBegin it may start a clock resync. In DungeonReady it
    /// starts play once the countdown ends. In Finish it tears down and requests the result. Each
    /// transition changes the stage, so the one-time branches run once.
    /// </summary>
    public void DoFrameUpdate()
    {
        if (IsStage_GameBegin)
        {
            JudgeAndFSGetServerTime();
        }
        else if (IsStage_DungeonReady)
        {
            // Three conditions must hold: the ready tick has passed, a SetReady reply has set a
            // nonzero ready time, and the stage manager has finished loading.
            if (LocalTimeMs >= i_readyTime && i_readyTime != 0 && !Singleton<StageMgr>.Instance.IsLoading)
            {
                Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
                MultiDungeonStage curStage = GetCurStage();
                // From here on, joystick touch and lift send move and stop intentions for the
                // leader.
                curStage.InputCtr.MainPlayer = mainHero;
                curStage.InputCtr.joystick.Enable();
                curStage.InputCtr.joystick.FingerTouchedEvent += OnFingerTouched;
                curStage.InputCtr.joystick.FingerLiftedEvent += OnFingerLifted;
                
                if (SingletonMonoBehaviour<MechLightManager>.IsValid())
                {
                    SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mainHero.transform;
                }

                // 打开战斗面板
                Singleton<UIWindowController>.Instance.DestroyNonDungeonWin();
                // Duelist fights get their own window, seeded with the local player, the first
                // enemy if any, and the finish tick. Other dungeon types open the generic battle
                // window.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
                {
                    DuelistBattleBiz biz = new DuelistBattleBiz();
                    biz.MyInfo = Singleton<NetBattleMgr>.Instance.MyNetPlayers();
                    List<NetPlayerInfo> enemies = Singleton<NetBattleMgr>.Instance.EnemyNetPlayers();
                    if (enemies.Count > 0)
                    {
                        biz.EnemyInfo = enemies[0];
                    }
                    biz.DungeonFinMs = Singleton<NetBattleMgr>.Instance.DungeonFinTimeMs;
                    Singleton<UIWindowController>.Instance.OpenWindow("DuelistBattleWin", biz);
                }
                else
                {
                    Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");
                }

                MsgSender.SendMsg(SendType.HeroComeOnTheStage, new object[] { mainHero.ActorData });

                MsgSender.SendMsg(SendType.DungeonLoadFinished);

                // Every created hero is told the game has begun. Bosses are also announced to
                // listeners.
                foreach (KeyValuePair<ushort, NetHero> kv in d_allNetHero)
                {
                    NetHero netHero = kv.Value;
                    if (netHero != null)
                    {
                        netHero.GameBegin();
                        if (netHero.ActorInfo.ActorType == EActorType.Boss)
                        {
                            MsgSender.SendMsg(SendType.BossAppear, new object[] { netHero.ActorInfo });
                        }
                    }
                }

                // Set only after all setup, so this branch does not run again on the next frame.
                e_dungeonStage = EDungeonStage.GameBegin;

                // 3D
                if (r_refNetBattleSeting != null && r_refNetBattleSeting.useTpsCamera)
                {
                    curStage.UseTpsCamera(true, RefGeneral.GetFloatValue("TpsRotateUpDownAngle"), RefGeneral.GetFloatValue("TpsDistance"), r_refNetBattleSeting.tpsSceneCenterPosX, r_refNetBattleSeting.tpsSceneCenterPosZ, r_refNetBattleSeting.tpsSceneR, r_refNetBattleSeting.tpsFactorLocalY, r_refNetBattleSeting.tpsFactorLocalZ);
                }
            }
        }
        else if (IsStage_Finish)
        {
            // The stage moves to End first, so this teardown runs only once.
            e_dungeonStage = EDungeonStage.End;
            MultiDungeonStage curStage = GetCurStage();
            if (curStage != null && curStage.InputCtr != null && curStage.InputCtr.joystick != null)
            {
                curStage.InputCtr.joystick.Disable();
            }
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<PlayerMgr>.Instance.Clear();
            Singleton<MobaSkillManager>.Instance.UnInit();
            Singleton<BattleWinMgr>.Instance.UnInit();
            Singleton<HeadUpNoticeMgr>.Instance.UnInit();

            // PvP返回领取奖励
            // PvE返回关卡界面
            ProtoSender.Send_GetFightResult((NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) =>
            {
                if (a_onFightResEvent != null)
                {
                    a_onFightResEvent(b_isWin, _protoRecv);
                }
            });

            // Points the orbit camera's stored target at the configured scene centre. Clear later
            // resets it to zero.
            if(r_refNetBattleSeting!=null)
            {
                OrbitFollowCameraCtrl.Instance.backupTargetPos = new Vector3(r_refNetBattleSeting.tpsSceneCenterPosX,r_refNetBattleSeting.tpsSceneCenterPosY,r_refNetBattleSeting.tpsSceneCenterPosZ);
            }
        }
    }
    /// <summary>
    /// Sends a move intention for the current leader, stamped with the estimated server time. The
    /// reply is ignored. Nothing is sent once Clear has reset b_init.
    /// </summary>
    private void OnFingerTouched(CNAbstractController _cNAbstractController)
    {
        if (!b_init)
        {
            return;
        }
        ProtoSender.Send_FSSetMoveIntention(i_myLeaderInstId, DungeonDurationMs, delegate (NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) { });
    }
    /// <summary>
    /// The stop counterpart of OnFingerTouched, with the same leader id and time stamp.
    /// </summary>
    private void OnFingerLifted(CNAbstractController _cNAbstractController)
    {
        if (!b_init)
        {
            return;
        }
        ProtoSender.Send_FSSetStopIntention(i_myLeaderInstId, DungeonDurationMs, delegate (NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) { });
    }
    /// <summary>
    /// The order matters. The ids and callback are stored, the stage is set, and the session's
    /// bind, finish and built events are subscribed before Build is called, so the handlers are in
    /// place when the session raises them.
    /// </summary>
    public void EnterBattleField(string _serverIp, ushort _serverPort, uint _fightId, string _token, byte _playerId, Action<bool, NetClient.ProtoRecv> _onFightResCallBack)
    {
        s_battleUuid = string.Format("{0}_{1}_{2}", _serverIp, _serverPort, _fightId);
        b_fsPlayerId = _playerId;
        a_onFightResEvent = _onFightResCallBack;
        e_dungeonStage = EDungeonStage.EnterPvEBattleField;
        // Runs when the session binds. It records the map id and config, then builds a
        // NetPlayerInfo per player from one of two loading formats, plain or duelist, and collects
        // hero ids for preloading.
        NetClient.FightSession.Instance.OnBindClientOk += delegate (ushort _mapId, uint _dungeonLeftTimeMs, bool _loadingSync, bool _enableReconnect, List<NetClient.FSPlayerInfoForLoading> _fsPLoadings, List<NetClient.FSDuelistPlayerInfoForLoading> _fsDpLoadings)
        {
            i_dungeonId = _mapId;
            r_refNetBattleSeting = RefNetBattleSeting.GetRefData(i_dungeonId);

            i_loadingSync = _loadingSync;
            if (_fsPLoadings != null)
            {
                for (int i = 0; i < _fsPLoadings.Count; ++i)
                {
                    NetClient.FSPlayerInfoForLoading _info = _fsPLoadings[i];
                    l_heroIds2PreLoad.AddRange(_info._hero_ids);
                    // A player is marked as local when its id equals the id passed to
                    // EnterBattleField.
                    NetPlayerInfo netPlayerInfo = new NetPlayerInfo(_info._loading_progress, _playerId == _info._player_id, _info._player_id, _info._camp, _info._name, _info._level);
                    for (int j = 0; j < _info._hero_ids.Count; j++)
                    {
                        // Plain loading data carries only hero ids, so level, star and power are
                        // recorded as zero.
                        netPlayerInfo.AddNetHeroInfo(new NetPlayerInfo.NetHeroInfo(_info._hero_ids[j], 0, 0, 0));
                    }
                    d_allNetPlayerInfos.Add(netPlayerInfo.PlayerId, netPlayerInfo);
                }
            }
            if (_fsDpLoadings != null)
            {
                for (int i = 0; i < _fsDpLoadings.Count; ++i)
                {
                    NetClient.FSDuelistPlayerInfoForLoading _info = _fsDpLoadings[i];
                    NetPlayerInfo netPlayerInfo = new NetPlayerInfo(_info._loading_progress, _playerId == _info._player_id, _info._player_id, _info._camp, _info._name, _info._level);
                    for (int j = 0; j < _info._hero_infos.Count; j++)
                    {
                        NetClient.FSDuelistHeroInfo _hero_info = _info._hero_infos[j];
                        // Null duelist hero entries are skipped, so they are neither preloaded nor
                        // listed for the player.
                        if (_hero_info == null)
                        {
                            continue;
                        }
                        l_heroIds2PreLoad.Add(_hero_info._hero_id);
                        netPlayerInfo.AddNetHeroInfo(new NetPlayerInfo.NetHeroInfo(_hero_info._hero_id, _hero_info._level, _hero_info._star, (int)_hero_info._power));
                    }
                    d_allNetPlayerInfos.Add(netPlayerInfo.PlayerId, netPlayerInfo);
                }
            }

            // 准备加载
            if (!_loadingSync)
            {
                b_enableSetReady = true;
            }
            else
            {
                b_enableSetReady = false;
            }
            b_enableSetReadyClient = false;
            // Heroes the dungeon config lists are preloaded as well, alongside the players'
            // heroes.
            if (r_refNetBattleSeting != null && r_refNetBattleSeting.dungeonHeroIds != null)
            {
                for (int i = 0; i < r_refNetBattleSeting.dungeonHeroIds.Count; ++i)
                {
                    l_heroIds2PreLoad.Add((ushort)(r_refNetBattleSeting.dungeonHeroIds[i]));
                }
            }
        };
        // Raised when the bound fight has already finished. The stage is entered without a
        // loading-end callback, and b_isFinlish makes Load jump straight to Finish.
        NetClient.FightSession.Instance.OnBindClientFSFightFinishedEvent += delegate (NetClient.FSFightFinished _fSFightFinished)
        {
            b_isFinlish = true;
            b_isWin = _fSFightFinished._win;
            i_dungeonId = _fSFightFinished._map_id;
            r_refNetBattleSeting = RefNetBattleSeting.GetRefData(i_dungeonId);
            CatDebugger.Log(string.Format("副本 id {0}", i_dungeonId));
            SingletonMonoBehaviour<CatGame>.Instance.EnterStage(i_dungeonId,
                new Action<byte>(SyncMyLoadingProgress), null);
        };
        // The normal path. The stage is entered with both the progress callback and OnLoadingEnd,
        // which later lets SetReady run.
        NetClient.FightSession.Instance.RegSessionBuiltEvent(delegate ()
        {
            CatDebugger.Log(string.Format("副本 id {0}", i_dungeonId));
            SingletonMonoBehaviour<CatGame>.Instance.EnterStage(i_dungeonId,
                new Action<byte>(SyncMyLoadingProgress), new Action<Action>(OnLoadingEnd));
        });
        NetClient.FightSession.Instance.Build(_playerId, _serverIp, _serverPort.ToString(), _fightId, _token);
    }
    /// <summary>
    /// The payload is unpacked but not used.
    /// </summary>
    private void OnRecv_FSLoadingProgressNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSLoadingProgressNotify fsLoadingProgressNotify = new NetClient.FSLoadingProgressNotify();
        _protoRecv.UnPack(fsLoadingProgressNotify);
    }
    private Action a_preCloseLoadingWinCallBack;
    /// <summary>
    /// Stores the callback that closes the loading window; the SetReady reply invokes it after
    /// Load. Whichever of this method and FSEnableSetReadyNotify arrives second triggers the send,
    /// and SetReady's own guards stop a second request.
    /// </summary>
    private void OnLoadingEnd(Action _cb)
    {
        a_preCloseLoadingWinCallBack = _cb;
        b_enableSetReadyClient = true;
        if (b_enableSetReady && b_enableSetReadyClient)
        {
            SetReady();
        }
    }
    /// <summary>
    /// The server-side half of the readiness handshake that OnLoadingEnd completes on the client
    /// side.
    /// </summary>
    private void OnRecv_FSEnableSetReadyNotify(NetClient.ProtoRecv _protoRecv)
    {
        b_enableSetReady = true;
        if (b_enableSetReady && b_enableSetReadyClient)
        {
            SetReady();
        }
    }
    // 上传Loading进度
    private void SyncMyLoadingProgress(byte _progress)
    {
        // Progress is uploaded only when the session asked for synchronized loading. The reply is
        // ignored.
        if (i_loadingSync)
        {
            ProtoSender.Send_FSSetLoadingProgress(_progress, delegate (NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) { });
        }
        // Reaching 100 sets the client-ready flag but does not call SetReady itself. The send then
        // happens on the next OnLoadingEnd or FSEnableSetReadyNotify.
        if (_progress == 100)
        {
            b_enableSetReadyClient = true;
        }
    }
    /// <summary>
    /// Periodic single-sample resync during play. Nothing happens while a round is running or once
    /// the best latency is 50 ms or less. Because the best latency only decreases, resync stops for
    /// good once it gets that low.
    /// </summary>
    private void JudgeAndFSGetServerTime()
    {
        if (b_isSynNetInterval)
        {
            return;
        }
        if (i_netWorkInterval <= 50)
        {
            return;
        }
        uint _second;
        // Spacing between resyncs. Latency of 51–100 ms waits 20 s; anything higher, including the
        // never-synced maximum, waits 10 s. For example, latency 80 means a new request only once
        // 20000 ms have passed since the last send.
        if (i_netWorkInterval > 50 && i_netWorkInterval <= 100)
        {
            _second = 20;
        }
        else
        {
            _second = 10;
        }
        if ((LocalTimeMs - i_lastSendFsGetServerTimeTickCountMs) < (_second * 1000))
        {
            return;
        }
        i_synIntervalTimes = 1;
        b_isSynNetInterval = true;
        FsGetServerTime();
    }
    /// <summary>
    /// The send time is recorded before sending, so JudgeAndFSGetServerTime spaces requests from
    /// the latest attempt, including resends.
    /// </summary>
    private void FsGetServerTime()
    {
        i_lastSendFsGetServerTimeTickCountMs = LocalTimeMs;
        ProtoSender.Send_FSGetServerTime(OnResp_FSGetServerTimeOk);
    }
    /// <summary>
    /// Coroutine for the initial 10-sample sync. It returns at once if a sync has already
    /// succeeded. Otherwise it starts a round and yields each frame until the round completes. A
    /// round whose replies keep failing keeps the coroutine waiting.
    /// </summary>
    public IEnumerator FSGetServerTime()
    {
        if (b_isSynNetInterval)
        {
            yield return null;
        }
        if (b_firstSynIntervalOk)
        {
            yield break;
        }
        i_synIntervalTimes = 10;
        b_isSynNetInterval = true;
        FsGetServerTime();
        while (!b_firstSynIntervalOk)
        {
            yield return null;
        }
    }
    /// <summary>
    /// OpNg sends the request again, so that sync round goes on.
    /// </summary>
    private void OnResp_FSGetServerTimeOk(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        // An OpNg reply is resent without counting as a sample. Nothing in this handler limits the
        // number of retries.
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.OpNg:
                FsGetServerTime(); // 重新同步时间
                break;
            case NetClient.InCodes.FSGetServerTimeOk:
                NetClient.FSGetServerTimeOk fsGetServerTimeOk = new NetClient.FSGetServerTimeOk();
                _protoRecv.UnPack(fsGetServerTimeOk);
                // The threshold test uses the full round trip, while the stored latency below is
                // half of it.
                if (_protoRecv.NetWorkInterval > f_minSynIntervalNetWorkInterval)
                {
                    FsGetServerTime(); // 网络状态太差，重新同步时间
                    return;
                }
                else
                {
                    i_curSynIntervalTimes++;
                    // Halves the round trip to estimate one-way latency; for example, 120 ms
                    // becomes 60. Only a sample that beats the best so far replaces the server
                    // time and its local tick, so DungeonDurationMs always rests on the
                    // lowest-latency sample.
                    uint _netWorkInterval = (uint)(_protoRecv.NetWorkInterval / 2);
                    if (i_netWorkInterval > _netWorkInterval)
                    {
                        i_netWorkInterval = _netWorkInterval;
                        i_fsDuration = fsGetServerTimeOk._server_time;
                        i_fsDurationClientTickCountMs = LocalTimeMs;
                    }
                    // The round continues until the accepted count reaches its target. For the
                    // initial sync, that means ten accepted replies.
                    if (i_curSynIntervalTimes < i_synIntervalTimes)
                    {
                        FsGetServerTime();
                    }
                    else
                    {
                        // Ends the round. Counters reset so the periodic resync can start a fresh
                        // one-sample round later.
                        b_firstSynIntervalOk = true;
                        i_curSynIntervalTimes = 0;
                        b_isSynNetInterval = false;
                        CatDebugger.Log(string.Format("对时完成 基准时间 {0} 网络延迟 {1} 客户端时刻 {2}", this.i_fsDuration, this.i_netWorkInterval, this.i_fsDurationClientTickCountMs));
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Coroutine that builds one ActorInfo per listed hero id into the pool. It reports progress
    /// from 65 upward in equal integer steps, capped at 97. For example, 4 ids give a step of 5 and
    /// report 70, 75, 80, 85. With more than 20 ids the step is 0, so the loop continues without
    /// yielding or reporting and builds every actor in one frame.
    /// </summary>
    public IEnumerator PreLoad(Stage.OnProgress _onProgress)
    {
        int progress = 65;
        if (l_heroIds2PreLoad.Count > 0)
        {
            int deltaProgress = 20 / l_heroIds2PreLoad.Count;
            for (int i = 0; i < l_heroIds2PreLoad.Count; ++i)
            {
                ushort heroId = l_heroIds2PreLoad[i];
                RefActor _refActor = RefActor.GetRefData(heroId);
                if (_refActor == null)
                {
                    // Ids without actor config are logged and skipped, and no pool entry is
                    // created for them.
                    CatDebugger.LogError(string.Format("预加载英雄配置不存在 ID {0}", heroId));
                    continue;
                }
                List<ActorInfo> _actorInfos;
                if (!d_actorInfosPreLoad.TryGetValue(heroId, out _actorInfos))
                {
                    _actorInfos = new List<ActorInfo>();
                    d_actorInfosPreLoad.Add(heroId, _actorInfos);
                }
                ActorInfo _info;
                // A nonzero combined part id selects the combined-actor builder. Instance id 0 is
                // a placeholder that CreateActorInfo overwrites when it hands the actor out.
                if (_refActor.CombinedPartId != 0)
                {
                    _info = ActorInfo.CreateCombinedActor(0, heroId, false, false, 1f);
                }
                else
                {
                    _info = ActorInfo.CreateActor(0, heroId, false, false, 1f, ActorMatType.InGame);
                }
                _actorInfos.Add(_info);

                if (progress + deltaProgress > progress)
                {
                    progress += deltaProgress;
                    if (progress > 97)
                    {
                        progress = 97;
                    }
                    _onProgress(progress);
                }
                else
                {
                    continue;
                }
                yield return null;
            }
        }
    }
    /// <summary>
    /// Sends the ready request at most once. It returns if the fight has finished, if either ready
    /// flag is missing, or if a request was already sent. The flag is set before the send, so calls
    /// made while the reply is pending also return.
    /// </summary>
    public void SetReady()
    {
        if (IsStage_Finish)
        {
            return;
        }
        if (!b_enableSetReady || !b_enableSetReadyClient)
        {
            return;
        }
        if (b_setReadySent)
        {
            return;
        }
        b_setReadySent = true;
        ProtoSender.Send_FSSetReady2(delegate (NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.FSSetReady2Ok:
                    {
                        NetClient.FSSetReady2Ok fsSetReadyOk = new NetClient.FSSetReady2Ok();
                        _protoRecv.UnPack(fsSetReadyOk);
                        // 设置挑战副本胜负条件
                        Singleton<BattleWinMgr>.Instance.Init();

                        f_myPlayer2Load = fsSetReadyOk._my_infos;
                        l_otherPlayers2Load = fsSetReadyOk._other_player_infos;
                        l_npcs2Load.AddRange(fsSetReadyOk._npc_heros);
                        List<NetClient.FSStopState> l_stopStates = fsSetReadyOk._stop_states;
                        // Dictionary.Add throws if the reply lists the same hero instance twice in
                        // one state list.
                        for (int i = 0; i < l_stopStates.Count; i++)
                        {
                            NetClient.FSStopState _state = l_stopStates[i];
                            d_stopStates.Add(_state._hero_inst_id, _state);
                        }
                        List<NetClient.FSMoveAlongState> difffs = fsSetReadyOk._move_along_states;
                        for (int i = 0; i < difffs.Count; i++)
                        {
                            NetClient.FSMoveAlongState difff = difffs[i];
                            d_moveAlongStates.Add(difff._hero_inst_id, difff);
                        }
                        List<NetClient.FSMoveState> l_moveStates = fsSetReadyOk._move_states;
                        for (int i = 0; i < l_moveStates.Count; i++)
                        {
                            NetClient.FSMoveState _state = l_moveStates[i];
                            d_moveStates.Add(_state._hero_inst_id, _state);
                        }

                        // Converts the server's relative times into local ticks. For example, now
                        // 1,000,000, ms_left 3000 and time_left 180000 give a ready tick of
                        // 1,003,000 and a finish tick of 1,183,000.
                        i_stateTime2Load = LocalTimeMs;
                        i_readyTime = LocalTimeMs + fsSetReadyOk._ms_left;
                        i_dungeonFinTickCount = LocalTimeMs + fsSetReadyOk._ms_left + fsSetReadyOk._time_left;

                        // Heroes are created before the loading window closes, so the scene is
                        // populated when it becomes visible.
                        Load();

                        if (a_preCloseLoadingWinCallBack != null)
                        {
                            a_preCloseLoadingWinCallBack();
                        }

                        // The countdown window opens only if the ready tick is still in the
                        // future, and it receives that tick as an int.
                        if (i_readyTime > LocalTimeMs)
                        {
                            Singleton<UIWindowController>.Instance.OpenWindowSync("CountDownWin");
                            WinMsg.SendMsg(WinMsgType.CountDownWinInit, (int)i_readyTime);
                        }
                        break;
                    }
                case NetClient.InCodes.OpNg:
                    CatDebugger.LogError("OnResp_FSSetReadyOk OpNg");
                    break;
            }
        });
    }
    /// <summary>
    /// The local player is created first. CreateNetHero sets i_myGroupId while building the local
    /// heroes, so other players and NPCs created afterwards get the right friend or enemy layers
    /// and FighterType.
    /// </summary>
    private void Load()
    {
        // 创建玩家
        CreatePlayerInfo(f_myPlayer2Load, true, i_stateTime2Load);
        f_myPlayer2Load = null;
        for (int i = 0; i < l_otherPlayers2Load.Count; i++)
        {
            CreatePlayerInfo(l_otherPlayers2Load[i], false, i_stateTime2Load);
        }
        l_otherPlayers2Load.Clear();

        // 创建怪物
        for (int i = 0; i < l_npcs2Load.Count; i++)
        {
            NetClient.FSHero fsHero = l_npcs2Load[i];
            CreateNetHero(fsHero, false, -1, false, i_stateTime2Load);
        }
        l_npcs2Load.Clear();

        // States left over for heroes that were not created are discarded.
        d_stopStates.Clear();
        d_moveAlongStates.Clear();
        d_moveStates.Clear();

        // A fight already finished at bind time goes straight to Finish, so DoFrameUpdate tears it
        // down instead of starting it.
        if (b_isFinlish)
        {
            e_dungeonStage = EDungeonStage.Finish;
        }
        else
        {
            e_dungeonStage = EDungeonStage.DungeonReady;
        }
    }
    /// <summary>
    /// The local player reuses PlayerMgr's existing PlayerInfo; other players get a new PlayerInfo
    /// registered as an assister. Each hero becomes a team hero. For the local player, the leader
    /// is set by instance id and non-leaders fill the second and then the third slot in arrival
    /// order, so a fourth non-leader gets no slot.
    /// </summary>
    private void CreatePlayerInfo(NetClient.FSPlayerInfo _fsPlayerInfo, bool _isMyPlayer, uint _time)
    {
        PlayerInfo _playerInfo = null;
        if (_isMyPlayer)
        {
            _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        }
        else
        {
            _playerInfo = new PlayerInfo(_fsPlayerInfo._player_id, _fsPlayerInfo._name);
            Singleton<PlayerMgr>.Instance.AddAssisterPlayer(_playerInfo);
        }
        for (int i = 0; i < _fsPlayerInfo._heros.Count; i++)
        {
            NetClient.FSHero _fsHero = _fsPlayerInfo._heros[i];
            NetHero _createdNetHero = CreateNetHero(_fsHero, true, _fsPlayerInfo._player_id, _isMyPlayer, _time);
            _playerInfo.AddTeamHero(new TeamMateInfo(_createdNetHero.ActorInfo));
            if (_isMyPlayer)
            {
                if (_fsHero._is_leader)
                {
                    _playerInfo.SetLeaderHero((short)_fsHero._hero_inst_id);
                    MultiDungeonStage curStage = GetCurStage();
                    // With the TPS camera enabled, input is bound to the leader as soon as it is
                    // created.
                    if (r_refNetBattleSeting != null&&r_refNetBattleSeting.useTpsCamera && curStage != null)
                    {
                        curStage.InputCtr.MainPlayer = _createdNetHero.ActorInfo.Actor;
                    }
                }
                else if (_playerInfo.SecondHero == null)
                {
                    _playerInfo.SecondHero = new TeamMateInfo(_createdNetHero.ActorInfo);
                }
                else if (_playerInfo.ThirdHero == null)
                {
                    _playerInfo.ThirdHero = new TeamMateInfo(_createdNetHero.ActorInfo);
                }
            }
        }
    }
    /// <summary>
    /// Builds a NetHero and registers it in the instance and group maps, and in the local lists for
    /// the local player. Dictionary.Add throws on a duplicate instance id. The pending stop, move
    /// and move-along states for this instance are taken and removed, so each state is applied at
    /// most once.
    /// </summary>
    private NetHero CreateNetHero(NetClient.FSHero _fsHero, bool _isPlayer, int _playerId, bool _isMyPlayer, uint _time, bool _isResuscitate = false)
    {
        ushort heroInstId = _fsHero._hero_inst_id;
        NetClient.FSStopState fsStopState = null;
        NetClient.FSMoveState fsMoveState = null;
        NetClient.FSMoveAlongState fsMoveAlongState = null;
        d_stopStates.TryGetValue(heroInstId, out fsStopState);
        d_stopStates.Remove(heroInstId);
        d_moveStates.TryGetValue(heroInstId, out fsMoveState);
        d_moveStates.Remove(heroInstId);
        d_moveAlongStates.TryGetValue(heroInstId, out fsMoveAlongState);
        d_moveAlongStates.Remove(heroInstId);

        // 所有类型英雄
        NetHero _createdNetHero = new NetHero(_playerId, heroInstId);
        d_allNetHero.Add(heroInstId, _createdNetHero);
        // The server's camp value is used as the group id everywhere in this class.
        int _groupId = _fsHero._camp;

        // 玩家类型英雄
        if (_isMyPlayer)
        {
            if (_fsHero._is_leader)
            {
                i_myLeaderInstId = _fsHero._hero_inst_id;
            }
            // Set before CreateActorInfo below, so the local player's own heroes compare as
            // friends.
            i_myGroupId = _groupId;
            l_myNetHeroInstId.Add(_fsHero._hero_inst_id);
            l_myNetHero.Add(_createdNetHero);
        }

        // 阵营类型英雄
        List<NetHero> _netHeros;
        d_allGroupNetHero.TryGetValue(_groupId, out _netHeros);
        if (_netHeros == null)
        {
            _netHeros = new List<NetHero>();
            d_allGroupNetHero.Add(_groupId, _netHeros);
        }
        _netHeros.Add(_createdNetHero);

        ActorInfo _createdActorInfo = null;
        // Resuscitation reuses the existing PlayerMgr actor whose instance id matches, choosing
        // main, then second, then third. Its battle properties are reset from the server data and
        // it is snapped to the ground.
        if (_isResuscitate)
        {
            Player _mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
            Player _secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
            Player _thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
            if (_mainHero != null && (ushort)_mainHero.InstId == _fsHero._hero_inst_id)
            {
                _createdActorInfo = _mainHero.ActorData;
            }
            else if (_secondHero != null && (ushort)_secondHero.InstId == _fsHero._hero_inst_id)
            {
                _createdActorInfo = _secondHero.ActorData;
            }
            else if (_thirdHero != null && (ushort)_thirdHero.InstId == _fsHero._hero_inst_id)
            {
                _createdActorInfo = _thirdHero.ActorData;
            }
            if (_createdActorInfo == null)
            {
                // No matching local actor exists, so a new one is created and the error is logged.
                CatDebugger.LogError(string.Format("CreateNetHero err heroId {0} heroInstId {1}", _fsHero._hero_id, _fsHero._hero_inst_id));
                _createdActorInfo = CreateActorInfo(_fsHero._hero_id, _fsHero._hero_inst_id, _fsHero._hp, _fsHero._hp_max, _fsHero._super_armor, _fsHero._super_armor_max, i_myGroupId != _groupId);
            }
            _createdActorInfo.InitBattleProperties((int)_fsHero._hp, (int)_fsHero._hp_max, _fsHero._super_armor, _fsHero._super_armor_max,false,string.Empty);
            // 强制刷新地面高度
            _createdActorInfo.Actor.RefreshGroundHeight();
            _createdActorInfo.Actor.AttackedDeal.NextAtkDealState = EActorBodyState.None;
        }
        else
        {
            _createdActorInfo = CreateActorInfo(_fsHero._hero_id, _fsHero._hero_inst_id, _fsHero._hp, _fsHero._hp_max, _fsHero._super_armor, _fsHero._super_armor_max, i_myGroupId != _groupId);

            // 加载就位后才把英雄出生消息通知对应的HeroGroundGridMgr
            if (_isPlayer)
            {
                // Only heroes created through CreatePlayerInfo send ActorCreate. NPCs and re-added
                // heroes do not.
                MsgSender.SendMsg(SendType.ActorCreate, new object[] { _createdActorInfo });
            }
        }
        _createdActorInfo.GroupID = _groupId;
        // Heroes in the local group are friends and every other group is an enemy.
        _createdActorInfo.FighterType = _groupId == i_myGroupId ? EFighterType.FRIEND : EFighterType.ENEMY;
        _createdNetHero.Init(_createdActorInfo, fsStopState, fsMoveState, fsMoveAlongState, _fsHero._is_leader, _isMyPlayer, _groupId, false, -1, null, 0f, null, false, 0, 0, 0);
        return _createdNetHero;
    }
    /// <summary>
    /// Creates a tinted copy of the caster at its current position and facing, with the same
    /// instance id and current HP and armor. It is not added to any map here, since the caster
    /// already holds that id. It returns null if the caster has no ActorInfo or Actor. The split
    /// delay and duration come from the skill, and the end time is the duration plus the current
    /// local tick.
    /// </summary>
    public NetHero CreateSplitNetHero(NetHero _casterNetHero, RefSkill _refSkill, byte _index)
    {
        ActorInfo _casterActorInfo = _casterNetHero.ActorInfo;
        if (_casterActorInfo == null)
            return null;
        Actor _casterActor = _casterActorInfo.Actor;
        if (_casterActor == null)
            return null;
        ushort _actorId = (ushort)_casterActorInfo.Refdata.Id;
        ushort _instId = _casterNetHero.InstId;
        Vector3 _pos = _casterActor.Position;
        float _rotY = _casterActor.transform.eulerAngles.y;
        NetClient.FSStopState fsStopState = new NetClient.FSStopState();
        fsStopState._hero_inst_id = _instId;
        fsStopState._x = _pos.x;
        fsStopState._z = _pos.z;
        fsStopState._rot = _rotY;
        NetHero _createdNetHero = new NetHero(-1, _instId);
        int _groupId = _casterNetHero.GroupId;
        ActorInfo _createdActorInfo = CreateActorInfo(
            _actorId,
            _instId,
            (uint)_casterActorInfo.Properties.Hp.Value,
            (uint)_casterActorInfo.Properties.MaxHp.Value,
            (ushort)_casterActorInfo.Properties.SuperArmor.Value,
            (ushort)_casterActorInfo.Properties.MaxSuperArmor.Value,
            i_myGroupId != _groupId);
        _createdActorInfo.GroupID = _groupId;
        _createdActorInfo.Actor.isSpirit = true;
        _createdActorInfo.Actor.spiritIndex = _index;
        _createdActorInfo.Actor.name = _casterActorInfo.Actor.name + "_split_" + _index;
        _createdActorInfo.Actor.HideLifeBar();
        for (int i = 0; i < _createdActorInfo.Actor.ActorRenders.Length; ++i)
        {
            // Each renderer's first material gets the spirit shader, and both tint colours are set
            // to the caster's split colour.
            _createdActorInfo.Actor.ActorRenders[i].materials[0].shader = Shader.Find("Mechanist FX/Character/ Spirit (贵)");
            _createdActorInfo.Actor.ActorRenders[i].materials[0].SetColor("_TintColor", _casterActor.splitColor);
            _createdActorInfo.Actor.ActorRenders[i].materials[0].SetColor("_TintColor2", _casterActor.splitColor);
        }
        _createdNetHero.Init(_createdActorInfo, fsStopState, null, null, _casterNetHero.IsLeader, _casterNetHero.IsMainPlayer, _groupId, false, 0, default(string), default(float), default(string), true, _index,
            (uint)_refSkill.SplitDelay_f, _refSkill.SplitDuration_f + LocalTimeMs);

        return _createdNetHero;
    }
    /// <summary>
    /// Registers the summon in the instance, group and summon maps and records its caster as
    /// parent. Its lifetime end is the current local tick plus the server lifetime. The effects
    /// come from the skill when one is given, and the scale comes from the caster's x scale.
    /// </summary>
    public NetHero CreateSummonNetHero(NetHero _casterNetHero, RefSkill _refSkill, NetClient.FSSummonHero _fsSummonHero)
    {
        ushort _instId = _fsSummonHero._hero_inst_id;
        NetClient.FSStopState fsStopState = new NetClient.FSStopState();
        fsStopState._hero_inst_id = _fsSummonHero._hero_inst_id;
        fsStopState._x = _fsSummonHero._x;
        fsStopState._z = _fsSummonHero._z;
        fsStopState._rot = _fsSummonHero._rot;

        // 所有类型英雄
        NetHero _createdNetHero = new NetHero(-1, _instId);
        d_allNetHero.Add(_instId, _createdNetHero);
        int _groupId = _fsSummonHero._camp;

        // 阵营类型英雄
        List<NetHero> _netHeros;
        d_allGroupNetHero.TryGetValue(_groupId, out _netHeros);
        if (_netHeros == null)
        {
            _netHeros = new List<NetHero>();
            d_allGroupNetHero.Add(_groupId, _netHeros);
        }
        _netHeros.Add(_createdNetHero);

        ActorInfo _createdActorInfo = CreateActorInfo(_fsSummonHero._hero_id, _fsSummonHero._hero_inst_id, _fsSummonHero._hp, _fsSummonHero._hp_max, _fsSummonHero._super_armor, _fsSummonHero._super_armor_max, i_myGroupId != _groupId);
        _createdActorInfo.GroupID = _groupId;
        _createdNetHero.Init(_createdActorInfo, fsStopState, null, null, false, false, _groupId, true, (long)(LocalTimeMs + _fsSummonHero._life_time),
            _refSkill != null ? _refSkill.SummonEffect : null, _casterNetHero.ActorInfo.Actor.transform.localScale.x,
            _refSkill != null ? _refSkill.SummonDisappearEffect : null, false, 0, 0, 0);

        d_allSummonNetHero.Add(_instId, _createdNetHero);
        d_allSummonInstId2ParentInstId.Add(_instId, _casterNetHero.InstId);
        return _createdNetHero;
    }
    /// <summary>
    /// The payload is unpacked but not acted on here.
    /// </summary>
    public void OnRecv_FSSummonHeroLifetimeFinNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSummonHeroLifetimeFinNotify ntf = new NetClient.FSSummonHeroLifetimeFinNotify();
        _protoRecv.UnPack(ntf);
    }
    public void OnRecv_FSChangeSpecialStateNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSChangeSpecialStateNotify ntf = new NetClient.FSChangeSpecialStateNotify();
        _protoRecv.UnPack(ntf);
        NetHero netHero = null;
        if (!d_allNetHero.TryGetValue(ntf._hero_inst_id, out netHero))
        {
            return;
        }
        // Only special state 2 has an effect, switching the hero to rage mode. Other values are
        // ignored.
        if (ntf._special_state == 2)
        {
            netHero.SetRageMode();
        }
    }
    /// <summary>
    /// Updates the live score of each listed player already known from the bind data. Unknown
    /// player ids are skipped.
    /// </summary>
    public void OnRecv_FSDuelistPlayerInfoNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSDuelistPlayerInfoNotify duelistPlayerInfoNotify = new NetClient.FSDuelistPlayerInfoNotify();
        _protoRecv.UnPack(duelistPlayerInfoNotify);
        NetPlayerInfo netPlayerInfo = null;
        for (int i = 0; i < duelistPlayerInfoNotify._player_infos.Count; ++i)
        {
            NetClient.FSDuelistPlayerInfo _info = duelistPlayerInfoNotify._player_infos[i];
            if (d_allNetPlayerInfos.TryGetValue(_info._player_id, out netPlayerInfo))
            {
                if (netPlayerInfo != null)
                {
                    netPlayerInfo.Score.Value = _info._score;
                }
            }
        }
    }
    public void OnRecv_FSUpdateTeamEnergyNotify(NetClient.ProtoRecv _protoRecv)
    {
    }
    public void OnRecv_FSPlayerOnlineNotify(NetClient.ProtoRecv _protoRecv)
    {
    }
    public void OnRecv_FSPlayerOfflineNotify(NetClient.ProtoRecv _protoRecv)
    {
    }

    /// <summary>
    /// Takes a pooled actor for the hero id if one is available, otherwise builds one. It then sets
    /// layers by side, HP and armor, removes local AI and path finding so only server commands move
    /// it, snaps it to the ground and registers battle data. The hero id must have a RefActor
    /// entry, because its Id is read at the end even when a pooled actor is used.
    /// </summary>
    private ActorInfo CreateActorInfo(ushort _heroId, ushort _heroInstId, uint _hp, uint _hpMax, ushort _superArmor, ushort _superArmorMax, bool _isEnemy)
    {
        // 创建Actor
        RefActor _refActor = RefActor.GetRefData(_heroId);
        ActorInfo _actorInfo = null;
        List<ActorInfo> actorInfos;
        if (d_actorInfosPreLoad.TryGetValue(_heroId, out actorInfos) && actorInfos.Count > 0)
        {
            _actorInfo = actorInfos[0];
            actorInfos.RemoveAt(0);
            _actorInfo.Actor.InstId = _heroInstId;
        }
        if (_actorInfo == null)
        {
            if (_refActor.CombinedPartId != 0)
            {
                _actorInfo = ActorInfo.CreateCombinedActor(_heroInstId, _heroId, true, false, 1f);
            }
            else
            {
                _actorInfo = ActorInfo.CreateActor(_heroInstId, _heroId, true, false, 1f, ActorMatType.InGame);
            }
        }
        if (_actorInfo == null)
        {
            CatDebugger.LogError("CreateActorInfo err");
            return (null);
        }

        // 英雄阵营
        if (_isEnemy)
        {
            // Enemies sit on the mob layer and target the player layer; friends are the reverse.
            _actorInfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
        }
        else
        {
            _actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
        }
        
        // Animation keeps running when the actor is off screen, so server-driven state stays in
        // step.
        _actorInfo.Actor.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        
        // 创建属性类
        _actorInfo.InitBattleProperties((int)_hp, (int)_hpMax, _superArmor, _superArmorMax, false, string.Empty);
        // A combined actor's assembled inner actor gets the same battle properties as the outer
        // one.
        if ((_actorInfo.Actor) is CombinedActor)
        {
            CombinedActor combinedActor = (_actorInfo.Actor) as CombinedActor;
            if (combinedActor != null)
            {
                combinedActor.AssembleActor.ActorData.InitBattleProperties((int)_hp, (int)_hpMax, _superArmor, _superArmorMax, false, string.Empty);
            }
            
        }
        MonoBehaviour.Destroy(_actorInfo.Actor.GetComponent<ControledActorAI>());
        _actorInfo.Actor.UsePathFinding = false;
        // When death processing ends, heroes outside the local list are destroyed after a delay,
        // while local heroes are only cleared. A cleared local actor is what the resuscitation
        // path in CreateNetHero looks up again.
        _actorInfo.Actor.OnDeadProcessEnd += delegate ()
        {
            if (!l_myNetHeroInstId.Contains(_heroInstId))
            {
                CoDelegator.Coroutine(CO_DoDestory(_actorInfo));
            }
            else
            {
                _actorInfo.Clear();
            }
        };
        // A boss switches to the TPS camera when configured and becomes the main hero's target.
        if (_actorInfo.ActorType == EActorType.Boss)
        {
            MultiDungeonStage curStage = GetCurStage();
            if (r_refNetBattleSeting != null && r_refNetBattleSeting.useTpsCamera && curStage != null)
            {
                curStage.UseTpsCamera(true, RefGeneral.GetFloatValue("TpsRotateUpDownAngle"), RefGeneral.GetFloatValue("TpsDistance"), r_refNetBattleSeting.tpsSceneCenterPosX, r_refNetBattleSeting.tpsSceneCenterPosZ, r_refNetBattleSeting.tpsSceneR, r_refNetBattleSeting.tpsFactorLocalY, r_refNetBattleSeting.tpsFactorLocalZ);
            }

            Player _mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (_mainHero != null)
            {
                _mainHero.TargetActor = _actorInfo.Actor;
            } 
        }
        _actorInfo.Actor.RefreshGroundHeight();
        Vector3 _heroPos = _actorInfo.Actor.Position;
        _actorInfo.Actor.Position = new Vector3(_heroPos.x, _actorInfo.Actor.GroundHeight, _heroPos.z);
        _actorInfo.Actor.AttackedDeal.NextAtkDealState = EActorBodyState.None;
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.CreatPlayerBattleData((int)_heroInstId, _refActor.Id);
        return _actorInfo;
    }
    /// <summary>
    /// Waits 10 seconds and destroys the actor only if it still exists by then.
    /// </summary>
    public IEnumerator CO_DoDestory(ActorInfo _actorInfo)
    {
        yield return new WaitForSeconds(10);
        if (_actorInfo.Actor != null)
        {
            _actorInfo.Destroy();
        }
    }
    /// <summary>
    /// Removes a dead hero from the instance, group, local and summon maps. Each failed removal
    /// logs and returns, so later steps are skipped; a failed summon removal logs but continues.
    /// When the dead hero was the local non-summon leader and no local heroes remain, the camera
    /// follows a surviving non-summon of its group.
    /// </summary>
    public void OnDead(ushort _instId)
    {
        NetHero _dyingNetHero;
        d_allNetHero.TryGetValue(_instId, out _dyingNetHero);
        if (_dyingNetHero == null)
        {
            CatDebugger.LogError("MultiDungeonMgr.OnActorDead err");
            return;
        }
        if (!d_allNetHero.Remove(_instId))
        {
            CatDebugger.LogError("MultiDungeonMgr.OnActorDead err");
            return;
        }
        List<NetHero> _netHeros;
        d_allGroupNetHero.TryGetValue(_dyingNetHero.GroupId, out _netHeros);
        if (_netHeros == null)
        {
            CatDebugger.LogError("MultiDungeonMgr.OnActorDead err");
            return;
        }
        if (!_netHeros.Remove(_dyingNetHero))
        {
            CatDebugger.LogError("MultiDungeonMgr.OnActorDead err");
            return;
        }
        if (_dyingNetHero.IsMainPlayer && !l_myNetHero.Remove(_dyingNetHero))
        {
            CatDebugger.LogError("MultiDungeonMgr.OnActorDead err");
            return;
        }
        if (_dyingNetHero.IsSummon && !d_allSummonNetHero.Remove(_instId))
        {
            CatDebugger.LogError("MultiDungeonMgr.OnActorDead err");
        }
        if (d_allSummonInstId2ParentInstId.ContainsKey(_instId))
        {
            d_allSummonInstId2ParentInstId.Remove(_instId);
        }

        // 设置接管英雄的队长
        if (!_dyingNetHero.IsMainPlayer)
        {
            return;
        }
        if (!_dyingNetHero.IsLeader)
        {
            return;
        }
        if (_dyingNetHero.IsSummon)
        {
            return;
        }
        if (l_myNetHero.Count > 0)
        {
            return;
        }
        NetHero _nextLeader = null;
        List<NetHero> _groupNetHeros = null;
        if (d_allGroupNetHero.TryGetValue(_dyingNetHero.GroupId, out _groupNetHeros) && _groupNetHeros != null)
        {
            // The loop keeps overwriting the choice, so the last non-summon in the list wins. For
            // example, [A, summon S, B] picks B.
            for (int i = 0; i < _groupNetHeros.Count; i++)
            {
                NetHero _netHero = _groupNetHeros[i];
                if (_netHero.IsSummon)
                {
                    continue;
                }
                _nextLeader = _netHero;
            }
        }
        if (_nextLeader != null)
        {
            GetCurStage().InputCtr.SetCameraTarget(_nextLeader.ActorInfo.Actor.transform);
        }
    }

    /// <summary>
    /// The notify carries parallel lists, and the stop state and the hero at the same index
    /// describe one instance. Heroes whose stop state is already pending are skipped. Once the
    /// scene is ready, heroes are created at once. Before that, they are queued for Load.
    /// </summary>
    private void OnRecv_FSAddHerosNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSAddHerosNotify fsAddHerosNotify = new NetClient.FSAddHerosNotify();
        _protoRecv.UnPack(fsAddHerosNotify);

        for (int i = 0; i < fsAddHerosNotify._stop_states.Count; i++)
        {
            NetClient.FSStopState stopState = fsAddHerosNotify._stop_states[i];
            NetClient.FSHero hero = fsAddHerosNotify._heros[i];
            ushort instId = hero._hero_inst_id;
            if (d_stopStates.ContainsKey(instId))
            {
                CatDebugger.LogError(string.Format("已经存在的英雄状态 heroId {0} heroInstId {1}", hero._hero_id, hero._hero_inst_id));
                continue;
            }

            if (IsStage_GameBegin || IsStage_DungeonReady)
            {
                if (d_allNetHero.ContainsKey(instId))
                {
                    CatDebugger.LogError(string.Format("添加已经存在的英雄 heroId {0} heroInstId {1}", hero._hero_id, hero._hero_inst_id));
                    continue;
                }

                d_stopStates.Add(instId, stopState);
                // A hero whose instance id belongs to the local player is treated as coming back,
                // so its existing actor is reused and it becomes leader again if the server marks
                // it so.
                bool _isMyHero = l_myNetHeroInstId.Contains(instId);
                CreateNetHero(hero, false, -1, _isMyHero, LocalTimeMs, _isMyHero);
                if (_isMyHero)
                {
                    if (hero._is_leader)
                    {
                        CatDebugger.LogWarning(string.Format("actorId {0} instId{1} isMyHero {2} fsHero._is_leader {3}", hero._hero_id, hero._hero_inst_id, _isMyHero, hero._is_leader));
                        SwitchLeader(hero._hero_inst_id);
                    }
                }
            }
            else
            {
                d_stopStates.Add(instId, stopState);
                l_npcs2Load.Add(hero);
            }
        }
        // Plays the appearance animation from the start on layer 0 for each listed hero that now
        // exists. Queued heroes are not in the map yet, so they are skipped.
        for (int i = 0; i < fsAddHerosNotify._stop_states.Count; i++)
        {
            NetClient.FSStopState stopState = fsAddHerosNotify._stop_states[i];
            NetHero netHero;
            d_allNetHero.TryGetValue(stopState._hero_inst_id, out netHero);
            if (netHero != null)
            {
                netHero.ActorInfo.Actor.Animator.Play("Show_5", 0, 0f);
            }
        }
    }
    private void OnRecv_FSMoveNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSMoveNotify fsMoveNotify = new NetClient.FSMoveNotify();
        _protoRecv.UnPack(fsMoveNotify);
        NetHero _netHero = null;
        // Move notifications for unknown instance ids, such as heroes already removed, are
        // ignored.
        if (!d_allNetHero.TryGetValue(fsMoveNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // Server position, facing, direction and speed are handed to the NetHero to drive its
        // movement.
        _netHero.SetMoveCmd(fsMoveNotify._x, fsMoveNotify._z, fsMoveNotify._rot, fsMoveNotify._dir, fsMoveNotify._speed);
    }
    private void OnRecv_FSMoveAlongNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSMoveAlongNotify fsMoveAlongNotify = new NetClient.FSMoveAlongNotify();
        _protoRecv.UnPack(fsMoveAlongNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsMoveAlongNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // Path positions, speed and stop radius go to the hero's path-following movement.
        _netHero.SetMoveAlongCmd(fsMoveAlongNotify._poss, fsMoveAlongNotify._speed, fsMoveAlongNotify._stop_r);
    }
    private void OnRecv_FSChangeMoveSpeedNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSChangeMoveSpeedNotify fsChangeMoveSpeed = new NetClient.FSChangeMoveSpeedNotify();
        _protoRecv.UnPack(fsChangeMoveSpeed);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsChangeMoveSpeed._hero_inst_id, out _netHero))
        {
            return;
        }
        _netHero.ChangeMoveSpeed(fsChangeMoveSpeed._speed);
    }
    private void OnRecv_FSStopNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSStopNotify fsStopNotify = new NetClient.FSStopNotify();
        _protoRecv.UnPack(fsStopNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsStopNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // Stops the hero at the server's x and z position.
        _netHero.SetStopCmd(fsStopNotify._x, fsStopNotify._z);
    }
    private void OnRecv_FSDragBackNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSDragBackNotify fsDragBackNotify = new NetClient.FSDragBackNotify();
        _protoRecv.UnPack(fsDragBackNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsDragBackNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // The hero is pulled back to the server's position and facing.
        _netHero.OnDragBackNotify(fsDragBackNotify._x, fsDragBackNotify._z, fsDragBackNotify._rot);
    }
    private void OnRecv_FSCastSkillNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSCastSkillNotify fsCastSkillNotify = new NetClient.FSCastSkillNotify();
        _protoRecv.UnPack(fsCastSkillNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsCastSkillNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // Casts with a target hero; the server's target position, caster position, summons to
        // create and heroes to remove are all passed on.
        _netHero.SetSkill(fsCastSkillNotify._with_target_hero, fsCastSkillNotify._target_hero_inst_id, fsCastSkillNotify._target_hero_x, fsCastSkillNotify._target_hero_z, fsCastSkillNotify._x, fsCastSkillNotify._z, fsCastSkillNotify._rot, fsCastSkillNotify._skill_id, fsCastSkillNotify._skill_inst_id, fsCastSkillNotify._summon_heros, fsCastSkillNotify._remove_hero_inst_ids, fsCastSkillNotify._timestamp, fsCastSkillNotify._raceable);
    }
    private void OnRecv_FSCastSkillToPosNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSCastSkillToPosNotify fsCastSkillToPosNotify = new NetClient.FSCastSkillToPosNotify();
        _protoRecv.UnPack(fsCastSkillToPosNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsCastSkillToPosNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // The position-target variant passes no target hero and supplies the target point in the
        // target-position slots.
        _netHero.SetSkill(false, 0, fsCastSkillToPosNotify._target_pos_x, fsCastSkillToPosNotify._target_pos_z, fsCastSkillToPosNotify._x, fsCastSkillToPosNotify._z, fsCastSkillToPosNotify._rot, fsCastSkillToPosNotify._skill_id, fsCastSkillToPosNotify._skill_inst_id, fsCastSkillToPosNotify._summon_heros, fsCastSkillToPosNotify._remove_hero_inst_ids, fsCastSkillToPosNotify._timestamp, fsCastSkillToPosNotify._raceable);
    }
    /// <summary>
    /// Locally triggered attack for a known hero. Skill id 0 is the default.
    /// </summary>
    public void CastAttack(ushort _heroInstId, ushort _skillId = 0)
    {
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(_heroInstId, out _netHero))
        {
            return;
        }
        _netHero.CastAttack(_skillId, false, false);
    }

    // 范围内最小角度
    List<List<NetHero>> l_targetNetHeros = new List<List<NetHero>>();
    /// <summary>
    /// Picks a target among living enemies of the caster's group. _sqrtRanges holds ascending
    /// squared-distance limits, and band i covers distances between limit i-1 and limit i. For
    /// example, with [9, 36] an enemy at distance 2 (4) falls in band 0, one at 5 (25) in band 1,
    /// and one at exactly 3 (9) in neither. The nearest band with a result wins.
    /// </summary>
    public NetHero GetTargetNetHero(int _casterGroupId, Vector3 _casterPosV3, Vector3 _casterDirV3, List<int> _sqrtRanges, float _angle = 360f)
    {
        if (_sqrtRanges == null)
        {
            return (null);
        }
        int c_l_targetNetHerosC = l_targetNetHeros.Count;
        int _sqrtRangesC = _sqrtRanges.Count;
        if (_sqrtRangesC == 0)
        {
            return (null);
        }
        // 调整_l_targetNetHerosC数量
        if (c_l_targetNetHerosC <= _sqrtRangesC)
        {
            for (int i = 0; i < (_sqrtRangesC - c_l_targetNetHerosC); i++)
            {
                l_targetNetHeros.Add(new List<NetHero>());
            }
        }
        else
        {
            for (int j = 0; j < (c_l_targetNetHerosC - _sqrtRangesC); j++)
            {
                l_targetNetHeros.RemoveAt(0);
            }
        }

        c_l_targetNetHerosC = l_targetNetHeros.Count;
        // 清空敌方英雄集合
        int n;
        for (n = 0; n < c_l_targetNetHerosC; n++)
        {
            l_targetNetHeros[n].Clear();
        }

        // 排序
        IEnumerator<KeyValuePair<ushort, NetHero>> itr = d_allNetHero.GetEnumerator();
        while (itr.MoveNext())
        {
            KeyValuePair<ushort, NetHero> kv = itr.Current;
            NetHero netHero = kv.Value;
            if (netHero.ActorInfo == null)
                continue;
            if (netHero.ActorInfo.Actor == null)
                continue;
            if (netHero.IsDead)
                continue;
            if (netHero.ActorInfo.IsDead())
                continue;
            if (netHero.GroupId == _casterGroupId)
                continue;
            Vector3 _targetPosV3 = netHero.ActorInfo.Actor.Position;
            // Squared distance is compared with the squared limits, so no square root is taken.
            float _distance = (_casterPosV3 - _targetPosV3).sqrMagnitude;
            for (int i = 0; i < _sqrtRangesC; ++i)
            {
                if (i == 0)
                {
                    if (_distance < _sqrtRanges[i])
                    {
                        l_targetNetHeros[0].Add(netHero);
                        break;
                    }
                }
                else
                {
                    if (_distance > _sqrtRanges[i - 1] && _distance < _sqrtRanges[i])
                    {
                        l_targetNetHeros[i].Add(netHero);
                        break;
                    }
                }

            }
        }

        // 取出最小角度
        NetHero _targetNetHero = null;
        float _nearestAngle = float.MaxValue;
        for (int i = 0; i < c_l_targetNetHerosC; i++)
        {
            for (int j2 = 0; j2 < l_targetNetHeros[i].Count; j2++)
            {
                NetHero _netHero = l_targetNetHeros[i][j2];
                if (_netHero == null)
                    continue;
                if (_netHero.ActorInfo == null)
                    continue;
                if (_netHero.ActorInfo.Actor == null)
                    continue;
                float _heroAngle = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_casterDirV3, _netHero.ActorInfo.Position - _casterPosV3));
                // A boss in the band is chosen at once, before the angle test, and ends the band
                // scan.
                if (_netHero.ActorInfo.ActorType == EActorType.Boss)
                {
                    _targetNetHero = _netHero;
                    break;
                }
                // Otherwise the enemy with the smallest absolute angle from the caster's facing
                // wins, provided that angle is below _angle.
                if (_heroAngle < _angle && _heroAngle < _nearestAngle)
                {
                    _nearestAngle = _heroAngle;
                    _targetNetHero = _netHero;
                }
            }
            // Stops at the first band that produced a target. A band whose candidates all fail the
            // angle test lets the search move outward.
            if (_targetNetHero != null)
            {
                break;
            }
        }

        return (_targetNetHero);
    }
    public NetHero GetNetHero(ushort _heroInstId)
    {
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(_heroInstId, out _netHero))
        {
            return (null);
        }
        return (_netHero);
    }
    /// <summary>
    /// Returns null when the child is not a recorded summon or its parent no longer exists in the
    /// instance map.
    /// </summary>
    public NetHero GetSummonParentNetHero(ushort _childInstId)
    {
        if (!d_allSummonInstId2ParentInstId.ContainsKey(_childInstId))
            return (null);
        ushort _parentInstId;
        d_allSummonInstId2ParentInstId.TryGetValue(_childInstId, out _parentInstId);
        return GetNetHero(_parentInstId);
    }

    private void OnRecv_FSSkillMoveNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillMoveNotify fsSkillMoveNotify = new NetClient.FSSkillMoveNotify();
        _protoRecv.UnPack(fsSkillMoveNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsSkillMoveNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // The time stamp is passed along so the hero can place the skill movement in time.
        _netHero.SetSkillMove(fsSkillMoveNotify._x, fsSkillMoveNotify._z, fsSkillMoveNotify._rot, fsSkillMoveNotify._dir, fsSkillMoveNotify._speed, fsSkillMoveNotify._timestamp);
    }
    private void OnRecv_FSSkillMoveAlongNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillMoveAlongNotify fsSkillMoveAlongNotify = new NetClient.FSSkillMoveAlongNotify();
        _protoRecv.UnPack(fsSkillMoveAlongNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsSkillMoveAlongNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        _netHero.SetSkillMoveAlong(fsSkillMoveAlongNotify._poss, fsSkillMoveAlongNotify._speed, fsSkillMoveAlongNotify._stop_r);
    }
    private void OnRecv_FSSkillRotateToNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillRotateToNotify fsSkillRotateNotify = new NetClient.FSSkillRotateToNotify();
        _protoRecv.UnPack(fsSkillRotateNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsSkillRotateNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        // Rotates the hero toward the server's angle as part of a skill.
        _netHero.FSSkillRotateToNotify(fsSkillRotateNotify._to_rot);
    }
    private void OnRecv_FSSkillRotateStopNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillRotateStopNotify fsSkillRotateStopNotify = new NetClient.FSSkillRotateStopNotify();
        _protoRecv.UnPack(fsSkillRotateStopNotify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(fsSkillRotateStopNotify._hero_inst_id, out _netHero))
        {
            return;
        }
        _netHero.FSSkillRotateStopNotify();
    }

    /// <summary>
    /// Scratch list used by the shadow-hit handler. It is cleared after each use, so it holds no
    /// results between notifications.
    /// </summary>
    List<NetClient.FSHitResult> l_fsHitResults = new List<NetClient.FSHitResult>();
    /// <summary>
    /// Updates the caster's rage, then applies each hit result. The client data must hold at least
    /// two values: the first is passed as the skill id and the second, cut to a byte, as the hit
    /// id.
    /// </summary>
    private void OnRecv_FSSkillHitNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillHitNotify fsSkillHitNotify = new NetClient.FSSkillHitNotify();
        _protoRecv.UnPack(fsSkillHitNotify);

        NetHero netHeroCaster = null;
        if (d_allNetHero.TryGetValue(fsSkillHitNotify._hero_inst_id, out netHeroCaster))
        {
            if (netHeroCaster != null)
            {
                netHeroCaster.ActorInfo.Rage.Value = fsSkillHitNotify._anger;
            }
        }
        DealHitRess((uint)fsSkillHitNotify._client_data[0], fsSkillHitNotify._hero_inst_id, (byte)(fsSkillHitNotify._client_data[1]), fsSkillHitNotify._hit_results);
    }
    /// <summary>
    /// Replaces the hero's rage with the server's final value.
    /// </summary>
    private void OnRecv_FSUpdateAngerNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSUpdateAngerNotify fsUpdateAngerNotify = new NetClient.FSUpdateAngerNotify();
        _protoRecv.UnPack(fsUpdateAngerNotify);
        NetHero netHeroCaster = null;
        if (d_allNetHero.TryGetValue(fsUpdateAngerNotify._hero_inst_id, out netHeroCaster))
        {
            if (netHeroCaster != null)
            {
                netHeroCaster.ActorInfo.Rage.Value = fsUpdateAngerNotify._final_anger;
            }
        }
    }
    /// <summary>
    /// The payload is unpacked but not acted on here.
    /// </summary>
    private void OnRecv_FSBulletSummonNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSBulletSummonNotify fsBulletSummonNotify = new NetClient.FSBulletSummonNotify();
        _protoRecv.UnPack(fsBulletSummonNotify);
    }
    private void OnRecv_FSBeginRotateNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSBeginRotateNotify fsBeginRotateNotify = new NetClient.FSBeginRotateNotify();
        _protoRecv.UnPack(fsBeginRotateNotify);
        NetHero netHero;
        if (d_allNetHero.TryGetValue(fsBeginRotateNotify._hero_inst_id, out netHero))
        {
            if (netHero != null)
            {
                // Starts a rotation toward the server's y angle at the given speed.
                netHero.BeginRotateNotify(fsBeginRotateNotify._rot_y, fsBeginRotateNotify._anger_speed);
            }
        }
    }
    /// <summary>
    /// Copies each shadow hit field by field into a standard hit result, so the same DealHitRess
    /// path handles both kinds.
    /// </summary>
    private void OnRecv_FSShadowSkillHitNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSShadowSkillHitNotify fsShadowHitNotify = new NetClient.FSShadowSkillHitNotify();
        _protoRecv.UnPack(fsShadowHitNotify);

        List<NetClient.FSShadowHitResult> _results = fsShadowHitNotify._hit_results;
        for (int i = 0; i < _results.Count; ++i)
        {
            NetClient.FSShadowHitResult _result = _results[i];
            NetClient.FSHitResult _hitResult = new NetClient.FSHitResult();
            _hitResult._target_hero_inst_id = _result._target_hero_inst_id;
            _hitResult._hit_x = _result._hit_x;
            _hitResult._hit_z = _result._hit_z;
            _hitResult._hurt = _result._hurt;
            _hitResult._super_armor = _result._super_armor;
            _hitResult._body_state_type = _result._body_state_type;
            _hitResult._body_state_left = _result._body_state_left;
            _hitResult._hit_stop_id = _result._hit_stop_id;
            _hitResult._dead_flag = _result._dead_flag;
            l_fsHitResults.Add(_hitResult);
        }

        DealHitRess(fsShadowHitNotify._skill_id, fsShadowHitNotify._hero_inst_id, (byte)(fsShadowHitNotify._hit_id), l_fsHitResults);
        l_fsHitResults.Clear();
    }
    /// <summary>
    /// Same pattern as skill hits: set the caster's rage, then apply hits using the client data as
    /// skill id and hit id.
    /// </summary>
    private void OnRecv_FSBulletHitNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSBulletHitNotify fsBulletHitNotify = new NetClient.FSBulletHitNotify();
        _protoRecv.UnPack(fsBulletHitNotify);
        NetHero netHeroCaster = null;
        if (d_allNetHero.TryGetValue(fsBulletHitNotify._hero_inst_id, out netHeroCaster))
        {
            if (netHeroCaster != null)
            {
                netHeroCaster.ActorInfo.Rage.Value = fsBulletHitNotify._anger;
            }
        }
        DealHitRess((uint)fsBulletHitNotify._client_data[0], fsBulletHitNotify._hero_inst_id, (byte)(fsBulletHitNotify._client_data[1]), fsBulletHitNotify._hit_results);
    }
    /// <summary>
    /// Trap hits follow the same rage-then-hits pattern as bullet hits.
    /// </summary>
    private void OnRecv_FSTrapHitNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSTrapHitNotify fsTrapHitNotify = new NetClient.FSTrapHitNotify();
        _protoRecv.UnPack(fsTrapHitNotify);
        NetHero netHeroCaster = null;
        if (d_allNetHero.TryGetValue(fsTrapHitNotify._hero_inst_id, out netHeroCaster))
        {
            if (netHeroCaster != null)
            {
                netHeroCaster.ActorInfo.Rage.Value = fsTrapHitNotify._anger;
            }
        }
        DealHitRess((uint)fsTrapHitNotify._client_data[0], fsTrapHitNotify._hero_inst_id, (byte)(fsTrapHitNotify._client_data[1]), fsTrapHitNotify._hit_results);
    }
    /// <summary>
    /// Applies each result to its target hero. A missing target is logged and skipped, and the
    /// remaining results are still applied.
    /// </summary>
    public void DealHitRess(uint _skillId, ushort _casterInstId, byte _hitId, List<NetClient.FSHitResult> fsHitResults)
    {
        for (int i = 0; i < fsHitResults.Count; i++)
        {
            NetClient.FSHitResult fsHitResult = fsHitResults[i];
            NetHero netHeroTarget;
            if (!d_allNetHero.TryGetValue(fsHitResult._target_hero_inst_id, out netHeroTarget))
            {
                CatDebugger.LogError("DealHitRes 找不到英雄");
                continue;
            }
            netHeroTarget.DealHitRes(fsHitResult, _casterInstId, _skillId, _hitId);
        }
    }
    /// <summary>
    /// Marks the fight finished so the next DoFrameUpdate tears it down. Every living hero is
    /// stopped at its current position so nothing keeps moving while the teardown runs.
    /// </summary>
    private void OnRecv_FSFinishFightNotify(NetClient.ProtoRecv _protoRecv1)
    {
        NetClient.FSFinishFightNotify fsFinishFightNotify = new NetClient.FSFinishFightNotify();
        _protoRecv1.UnPack(fsFinishFightNotify);
        e_dungeonStage = EDungeonStage.Finish;
        b_isWin = fsFinishFightNotify._win;
        IEnumerator<NetHero> itr = d_allNetHero.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            NetHero netHero = itr.Current;
            if (netHero == null)
                continue;
            if (netHero.ActorInfo == null)
                continue;
            if (netHero.ActorInfo.Actor == null)
                continue;
            if (netHero.IsDead)
                continue;
            Vector3 _pos = netHero.ActorInfo.Actor.Position;
            netHero.SetStopCmd(_pos.x, _pos.z);
        }
    }
    /// <summary>
    /// Destroys each listed hero's GameObject after removing it from the instance map. Ids that are
    /// not known are skipped.
    /// </summary>
    private void OnRecv_FSRemoveHerosNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSRemoveHerosNotify fsRemoveHerosNotify = new NetClient.FSRemoveHerosNotify();
        _protoRecv.UnPack(fsRemoveHerosNotify);
        List<ushort> heroInstIds = fsRemoveHerosNotify._hero_inst_ids;
        for (int i = 0; i < heroInstIds.Count; i++)
        {
            NetHero netHero = null;
            if (!d_allNetHero.TryGetValue(heroInstIds[i], out netHero))
            {
                continue;
            }
            d_allNetHero.Remove(heroInstIds[i]);
            ActorInfo _actorInfo = netHero.ActorInfo;
            _actorInfo.Actor.DestroyObject();
        }
    }
    /// <summary>
    /// Disables the on-screen joystick, clears all fight state, closes windows, stops music and
    /// returns to the main stage.
    /// </summary>
    private void OnRecv_LeaveDungeonMsg(params object[] _objs)
    {
        Transform cJoyTf = CameraManager.UGUICamera.transform.Find("CatJoyStick");
        CNJoystick cnJoyStick = cJoyTf.GetComponent<CNJoystick>();
        if (cnJoyStick != null)
        {
            cnJoyStick.Disable();
        }
        Clear();
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();
        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false, null);
    }
    private void OnRecv_FSHpRecruitNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSHpRecruitNotify fsHpRecruitNotify = new NetClient.FSHpRecruitNotify();
        _protoRecv.UnPack(fsHpRecruitNotify);
        List<NetClient.FSHpRecruitRecord> records = fsHpRecruitNotify._records;
        // Records for heroes that no longer exist are skipped. The rest receive their HP gain.
        for (int i = 0; i < records.Count; i++)
        {
            NetClient.FSHpRecruitRecord _fsHpRecruitRecord = records[i];
            NetHero netHero;
            if (!d_allNetHero.TryGetValue(_fsHpRecruitRecord._hero_inst_id, out netHero))
            {
                continue;
            }
            netHero.OnFSHpRecruit(_fsHpRecruitRecord._hp_add);
        }
    }
    /// <summary>
    /// When the new leader is a local hero, SwitchLeader updates input and camera. For another
    /// player, the first of that player's other heroes marked as leader loses the mark and the new
    /// hero gets it. Local heroes are never touched in that branch.
    /// </summary>
    private void OnRecv_FSSwitchLeaderNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSwitchLeaderNotify fsSwitchLeader = new NetClient.FSSwitchLeaderNotify();
        _protoRecv.UnPack(fsSwitchLeader);
        ushort instId = fsSwitchLeader._hero_inst_id;
        NetHero newLeader = null;
        if (!d_allNetHero.TryGetValue(instId, out newLeader) || newLeader == null)
        {
            CatDebugger.LogError("找不到新队长");
        }
        else
        {
            if (l_myNetHero.Contains(newLeader))
            {
                SwitchLeader(instId);
            }
            else
            {
                List<NetHero> _groupNetHero = null;
                if (!d_allGroupNetHero.TryGetValue(newLeader.GroupId, out _groupNetHero) || _groupNetHero == null)
                {
                    CatDebugger.LogError("找不到新队长所在的阵营");
                }
                else
                {
                    for (int i = 0; i < _groupNetHero.Count; i++)
                    {
                        NetHero _hero = _groupNetHero[i];
                        if (l_myNetHero.Contains(_hero))
                        {
                            continue;
                        }
                        if (newLeader.PlayerId == _hero.PlayerId)
                        {
                            if (_hero.IsLeader)
                            {
                                _hero.IsLeader = false;
                                break;
                            }
                        }
                    }
                    newLeader.IsLeader = true;
                }
            }
        }
    }
    /// <summary>
    /// Only the local player's own heroes can be requested, and the request is stamped with the
    /// estimated server time. The callback runs only after OpOk.
    /// </summary>
    public void DoSwitchLeader(ushort _instId, Action _onSwitch)
    {
        if (l_myNetHeroInstId.Contains(_instId))
        {
            ProtoSender.Send_FSSwitchLeader(_instId, DungeonDurationMs, _onSwitch, OnResp_FSSwitchLeader);
        }
    }
    /// <summary>
    /// On OpOk the current local leader is demoted and the requested hero promoted. If the
    /// requested hero is no longer in the local list, the old leader stays demoted and the callback
    /// is not invoked.
    /// </summary>
    private void OnResp_FSSwitchLeader(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv, ushort _tmpInstId, Action _tmpOnSwitch)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                NetHero _oldLeader = null;
                NetHero _newLeader = null;
                for (int i = 0; i < l_myNetHero.Count; i++)
                {
                    if (l_myNetHero[i].IsLeader)
                    {
                        _oldLeader = l_myNetHero[i];
                    }
                    if (l_myNetHero[i].InstId == _tmpInstId)
                    {
                        _newLeader = l_myNetHero[i];
                    }
                }
                if (_oldLeader != null)
                {
                    _oldLeader.IsLeader = false;
                }
                if (_newLeader == null)
                {
                    break;
                }
                _newLeader.IsLeader = true;
                i_myLeaderInstId = _newLeader.InstId;
                _tmpOnSwitch();
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("切换队长失败");
                break;
        }
    }
    /// <summary>
    /// Moves leadership to the given local hero and updates PlayerMgr, input, camera and light. The
    /// leader id is stored before the lookup, so it changes even when the hero is not found.
    /// </summary>
    private void SwitchLeader(ushort _instId)
    {
        CatDebugger.Log("新队长InstID " + _instId);
        i_myLeaderInstId = _instId;
        NetHero _oldLeader = null;
        NetHero _newLeader = null;
        for (int i = 0; i < l_myNetHero.Count; i++)
        {
            if (l_myNetHero[i].IsLeader)
            {
                _oldLeader = l_myNetHero[i];
            }
            if (l_myNetHero[i].InstId == _instId)
            {
                _newLeader = l_myNetHero[i];
            }
        }
        if (_oldLeader != null)
        {
            _oldLeader.IsLeader = false;
        }
        if (_newLeader == null)
        {
            CatDebugger.LogError("Multidungeon.OnRecv_FSSwitchLeaderNotify 找不到 newLeader");
            return;
        }
        _newLeader.IsLeader = true;
        int _idx = -1;
        Player _mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        Player _secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        Player _thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
        // If the new leader sat in the second or third slot, the old main hero takes that slot.
        // For example, with main A and second B, switching to B leaves A second and B captain.
        if (_secondHero != null && (ushort)_secondHero.InstId == _instId)
        {
            _idx = 2;
        }
        else if (_thirdHero != null && (ushort)_thirdHero.InstId == _instId)
        {
            _idx = 3;
        }
        switch (_idx)
        {
            case 2:
                Singleton<PlayerMgr>.Instance.SetSecondActor(_mainHero);
                break;
            case 3:
                Singleton<PlayerMgr>.Instance.SetThirdActor(_mainHero);
                break;
        }
        Singleton<PlayerMgr>.Instance.SetCaptainActor(_newLeader.ActorInfo.Actor);
        PlayerInputListener _inputCtr = GetCurStage().InputCtr;
        _inputCtr.SetCameraTarget(_newLeader.ActorInfo.Actor.transform);
        _inputCtr.MainPlayer = _newLeader.ActorInfo.Actor;
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = _newLeader.ActorInfo.Actor.transform;
    }
    /// <summary>
    /// Buffs for an unknown hero are logged and dropped.
    /// </summary>
    public void OnRecv_FSAddBuffsNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSAddBuffsNotify _notify = new NetClient.FSAddBuffsNotify();
        _protoRecv.UnPack(_notify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(_notify._hero_inst_id, out _netHero))
        {
            CatDebugger.LogError("找不到Buff施加对象");
            return;
        }
        _netHero.AddBuff(_notify._buffs);
    }
    public void OnRecv_FSDotHurtNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSDotHurtNotify _notify = new NetClient.FSDotHurtNotify();
        _protoRecv.UnPack(_notify);
        NetHero _netHero = null;
        if (!d_allNetHero.TryGetValue(_notify._hero_inst_id, out _netHero))
        {
            CatDebugger.LogError("找不到Dot施加对象");
            return;
        }
        // A positive _hurt value is routed to DotHeal; zero or negative goes to DotHurt. Both
        // receive the dead flag.
        if (_notify._hurt > 0)
        {
            _netHero.DotHeal(_notify._hurt, _notify._dead);
        }
        else
        {
            _netHero.DotHurt(_notify._hurt, _notify._dead);
        }
    }
    /// <summary>
    /// The payload is not unpacked. Each boss present triggers a message carrying its localized
    /// name.
    /// </summary>
    private void OnRecv_FSBossEnterFinalStageNotify(NetClient.ProtoRecv _protoRecv)
    {
        IEnumerator<KeyValuePair<ushort, NetHero>> itr = d_allNetHero.GetEnumerator();
        while (itr.MoveNext())
        {
            KeyValuePair<ushort, NetHero> kv = itr.Current;
            NetHero netHero = null;
            netHero = kv.Value;
            if (netHero != null)
            {
                if (netHero.ActorInfo.ActorType == EActorType.Boss)
                {
                    MsgSender.SendMsg(SendType.BossEnterFinalStage, new object[] { GameMessage.GetLang(netHero.ActorInfo.Refdata.Name) });
                }
            }
        }
    }
    /// <summary>
    /// False both for unknown instance ids and for heroes of any other group.
    /// </summary>
    public bool IsMyGroupHero(ushort _instId)
    {
        NetHero netHero = null;
        return (d_allNetHero.TryGetValue(_instId, out netHero) && netHero != null && netHero.GroupId == i_myGroupId);
    }

    /// <summary>
    /// The numeric order is relied on by the "&lt;" stage checks, so new stages must be inserted in
    /// the order they occur.
    /// </summary>
    private enum EDungeonStage : int
    {
        None = 0, // ↓Loading后
        EnterPvEBattleField = 1,
        FightSessionBulid = 2,
        DungeonReady = 3, // ↓Active Scene后
        GameBegin = 4,
        Finish = 5, // ↓玩家主动
        End = 6,
    }
}
