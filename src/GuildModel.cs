/*
 * Keeps the client-side state of the player's guild and exchanges it with the game server. It
 * covers creating, searching for and applying to guilds, managing members and jobs, editing guild
 * settings, handling join requests and guild logs, and the hero-shard and box mutual-help lists. A
 * typical request stores the caller's callback, and any value it will need later, in a field, then
 * sends a packet through ProtoSender or LogicSession. A private reply handler then switches on the
 * reply InCode, updates the cached data and calls that stored callback. Init must run first: it
 * creates the member dictionary and log list and registers the server-push handlers for kicks,
 * joins, refusals, new logs and red-dot state. Many failure replies end in guildBaseData.Reset(),
 * and several also return the player to the main stage.
 */
using System;
using System.Collections.Generic;
using NetClient;
using SoyEngine;
using UniRx;
using UnityEngine;
using AlbeMex.Resource;

public class GuildModel : IGuildData, IGuildCreat, IGuildApplyJoin, IGuildMutualHelp, IGuildOperation, IGuildMember, IPersistent
{
    /// <summary>
    /// Cached data of the player's guild. QueryGuildInfoCallBack and GuildCreate_CallBack replace
    /// it whole, the settings reply handlers edit it field by field, and Reset clears it when the
    /// player leaves, is kicked or is found to be outside the guild. hasGuild reads its Id.
    /// </summary>
    private GuildBaseData guildBaseData;

    #region 红点相关

    /// <summary>
    /// Red dot for pending join requests. The server red-point push sets it, and accept, refuse and
    /// batch refuse recompute it as whether joinRequestDict still holds any entry.
    /// </summary>
    public ReactiveProperty<bool> joinRequest = new ReactiveProperty<bool>(false);

    /// <summary>
    /// Red dot for hero-shard help. Within this class only the red-point push sets it, and the
    /// kick-out push clears it.
    /// </summary>
    public ReactiveProperty<bool> heroShardHelp = new ReactiveProperty<bool>(false);

    /// <summary>
    /// Red dot for box help, driven the same way as heroShardHelp.
    /// </summary>
    public ReactiveProperty<bool> ugcBoxHelp = new ReactiveProperty<bool>(false);

    /// <summary>
    /// Seconds-left values copied from the red-point push, each cast from its packet field to int.
    /// </summary>
    private int heroShardTime;
    private int boxHelpTime;

    private int boxUnlockTime;

    #endregion


    #region 创建公会

    /// <summary>
    /// Create callback. It receives the server error code and false on OpNg2, or 0 and true on
    /// success.
    /// </summary>
    private Action<int, bool> guildCreateCallBack;

    #endregion


    #region IGuildData

    private Action<bool> queryGuildInfoCallBack;

    /// <summary>
    /// Callback for the join-delay query. It is called only with true, when the delay reply
    /// arrives.
    /// </summary>
    private Action<bool> quildQueryEnableJoinDelay;
    /// <summary>
    /// 加入工会名称
    /// </summary>
    private string guildJoinName;

    /// <summary>
    /// Seconds left before the player may join a guild, as last reported by the server. It is set
    /// to 0 at the start of each query, so a failed query leaves it at 0.
    /// </summary>
    private float enableJoinDelayTime;

    /// <summary>
    /// Members of the current guild, keyed by player id. It is created in Init, rebuilt from each
    /// guild-info reply, and patched locally on create, kick, job change and appointment logs.
    /// </summary>
    private Dictionary<int, GuildMember> guildMemberDict;

    private Action<bool> kickMemberCallBack;

    private Action<bool> appointClassCallBack;

    private Action<bool> renameClassCallBack;

    private Action<bool> exitGuildCallBack;

    #endregion

    #region IGuildApplyJoin

    private Action<bool> queryGuildApplyListCallBack;

    private Action<bool> queryGuildSpecificInfoCallBack;

    private Action<bool> queryGuildAlreadyApplyListCallBack;

    private Action<bool> queryGuildByNameCallBack;

    private Action<bool> cancelJoinGuildCallBack;

    /// <summary>
    /// Recommended guilds, built up page by page. A non-empty reply for page 0 clears the list
    /// first; replies for later pages append to it.
    /// </summary>
    private List<GuildSpecificInfo> applyInfoList = new List<GuildSpecificInfo>();
    /// <summary>
    /// Guilds the player has applied to, rebuilt whole from each join-request-list reply.
    /// </summary>
    private List<GuildSpecificInfo> alreadyInfoList = new List<GuildSpecificInfo>();
    /// <summary>
    /// Result of the last successful name-or-id search. It is cleared and refilled with exactly one
    /// entry per success.
    /// </summary>
    private List<GuildSpecificInfo> searchInfoList = new List<GuildSpecificInfo>();
    /// <summary>
    /// Last recommend page whose reply held entries. An empty reply leaves it unchanged.
    /// </summary>
    private int pageIndex;
    /// <summary>
    /// Number of entries the last non-empty recommend reply appended to applyInfoList.
    /// </summary>
    private int newRecommendNum;

    private Action<bool> queryApplyJoinGuildCallBack;

    private GuildSpecificInfo curGuildSpecificInfo;

    /// <summary>
    /// Ids of guilds the player has applied to. Recommend and search results read it to set
    /// isCompleteApply, so those marks are right only if GuildQueryMyJoinRequestList has filled it
    /// first. Successful join and cancel replies also add and remove ids here.
    /// </summary>
    private List<int> alreadyInfoID = new List<int>();
    /// <summary>
    /// Page asked for by the pending recommend request. It is copied to pageIndex only when that
    /// reply has entries.
    /// </summary>
    private int teamppageIndex;
    /// <summary>
    /// Guild id of the pending join request. On OpOk the reply handler records this id as applied.
    /// </summary>
    private int GuildJoinID;
    /// <summary>
    /// Guild id of the pending cancel request. On OpOk the reply handler removes this id from the
    /// applied set.
    /// </summary>
    private int GuildCancelJoinID;


    #endregion


    #region IMutualHelp

    private Action<bool> queryMutualHelpHeroCallBack;

    private Action<bool> queryMutualHelpChestsCallBack;

    private Action<bool> guildRequestHeroShardHelpCallBack;

    private Action<bool> guildDonateHeroShardCallBack;

    private Action<bool> guildObtainHeroShardCallBack;

    private Action<bool> guildRequestUgcBoxHelpCallBack;

    private Action<bool> guildHelpUgcBoxCallBack;

    /// <summary>
    /// Box-help entries from the last box list query. A successful own request swaps in a locally
    /// built entry.
    /// </summary>
    private List<MutualHelpChests> mutualHelpChestsList = new List<MutualHelpChests>();

    /// <summary>
    /// Hero-shard help entries from the last hero list query. A successful own request swaps in a
    /// locally built entry.
    /// </summary>
    private List<MutualHelpHero> mutualHelpHeroList = new List<MutualHelpHero>();

    /// <summary>
    /// Daily counters and cooldown copied from the list replies: the donate count from the hero
    /// list, the help count from the box list, and the seconds left before a new hero request,
    /// which is also refreshed by a successful hero request.
    /// </summary>
    private int todayHerodonate;

    private int todayChestdonate;

    private int herohelpCDtime;

    /// <summary>
    /// Hero id of the pending help request. When the request succeeds, it is used to build the
    /// local list entry.
    /// </summary>
    private int requestHeroID;

    /// <summary>
    /// Entry the player is donating to. A successful donation increments its completedonate field
    /// through this reference.
    /// </summary>
    private MutualHelpHero donateHeroShard;
    /// <summary>
    /// Values taken from the entry passed to GuildObtainHeroShard: helpLogID gets its heroID and
    /// helpLogFinishNum its completedonate. Both are read back through getters.
    /// </summary>
    private int helpLogID;
    private int helpLogFinishNum;

    /// <summary>
    /// Box id of the pending box-help request. The request sends only the slot, and this id builds
    /// the local entry when the reply succeeds.
    /// </summary>
    private int RequestID;
    /// <summary>
    /// Box entry being helped. A successful help increments its helpTime field through this
    /// reference.
    /// </summary>
    private MutualHelpChests helpchests;

    /// <summary>
    /// The local player's own entry from the hero help list. A nonzero heroID makes the list query
    /// go on to collect donated shards, and DeleteHeroList removes the list entry that has its
    /// helpID.
    /// </summary>
    private MutualHelpHero HelpHeroSelfID = new MutualHelpHero(0);

    /// <summary>
    /// Donation records rebuilt from each successful obtain-shard reply.
    /// </summary>
    private List<MutualHelpLog> helpLogList = new List<MutualHelpLog>();

    #endregion


    #region GuildEvent

    public delegate void GuildMemberHandler();

    public delegate void GuildMemberJobHandler(GuildJob _job);

    /// <summary>
    /// Raised after a job-rename reply succeeds, once the new names are stored in guildBaseData and
    /// before the caller's callback.
    /// </summary>
    public event GuildMemberHandler GuildJobRenameEvent;

    /// <summary>
    /// Raised with the local player's new job. Its sources are appointment logs that name the
    /// player and the player handing over the President job.
    /// </summary>
    public event GuildMemberJobHandler MyJobChangeEvent;

    #endregion


    #region IPersistent

    /// <summary>
    /// Pending setting values, held from sending a request until its OpOk reply copies them into
    /// guildBaseData. newGuildName is cleared after any name reply.
    /// </summary>
    private string newGuildName = string.Empty;
    private string newNotice = String.Empty;
    private string newdeclaration = String.Empty;

    /// <summary>
    /// One stored callback per settings or join-request operation. A second call of the same
    /// operation before its reply arrives replaces the first callback.
    /// </summary>
    private Action<bool> setNameCallback;
    private Action<bool> setIconCallback;
    private Action<bool> setNoticeCallback;
    private Action<bool> setDeclarationCallback;
    private Action<bool> setRequirementCallback;
    private Action<bool> queryLogCallback;
    private Action<bool> queryJoinRequestCallback;
    private Action<bool> acceptJoinCallback;
    private Action<bool> refuseJoinCallback;
    private Action<bool> batchRefuseCallback;
    private Action<bool> requestManageInfoCallback;

    /// <summary>
    /// Pending join limits and icon, applied to guildBaseData on OpOk. newIcon goes back to 0 after
    /// any icon reply.
    /// </summary>
    private int newLevelLimit;
    private int newpowerLimit;
    private byte newIcon;

    #endregion

    /// <summary>
    /// Each event is raised after its setting is written to guildBaseData on an OpOk reply, and
    /// before the caller's callback.
    /// </summary>
    public event EventHandler GuildNameChanged;
    public event EventHandler GuildIconChanged;
    public event EventHandler GuildNoticeChanged;
    public event EventHandler GuildDeclarationChanged;
    public event EventHandler GuildRequirementChanged;

    /// <summary>
    /// True only for a positive guild id. Reset and a guild-info query that fails leave it as the
    /// cached data says.
    /// </summary>
    public bool hasGuild
    {
        get { return guildBaseData.Id > 0; }
    }

    /// <summary>
    /// Must run before any member, log or notify use, because guildMemberDict and logList are
    /// created only here. Calling it again drops the cached members and logs and registers the
    /// handlers once more.
    /// </summary>
    public void Init()
    {

        guildMemberDict = new Dictionary<int, GuildMember>();
        logList = new List<ClientGuildLog>();

        // Server pushes: kicked out, joined, new log entry and refused application.
        LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GuildKickOutNotify, OnKickOutNotify);
        LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GuildJoinNotify, OnGuildJoinNotify);
        LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GuildAddLogNotify, OnGuildAddLogNotify);
        LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GuildRefuseJoinNotify, OnRefuseJoinNotify);

        LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GuildAddChatNotify, OnAddChatNotify);
        LogicSession.Instance.RegInteralNotifyHandler(NetClient.InCodes.GuildRedPointInfoNotify, OnRedPointInfoNotify);

    }

    #region  红点功能

    /// <summary>
    /// Copies the three red-dot flags straight from the push. Any subscriber to the
    /// ReactiveProperty fields is notified when a value changes.
    /// </summary>
    private void OnRedPointInfoNotify(ProtoRecv _protoRecv)
    {
        GuildRedPointInfoNotify _GuildRedPointInfoNotify = new GuildRedPointInfoNotify();
        _protoRecv.UnPack(_GuildRedPointInfoNotify);
        joinRequest.Value = _GuildRedPointInfoNotify._exists_join_request;
        CatDebugger.Log(joinRequest.ToString());
        heroShardHelp.Value = _GuildRedPointInfoNotify._exists_new_hero_shard_help;
        CatDebugger.Log(heroShardHelp.ToString());
        ugcBoxHelp.Value = _GuildRedPointInfoNotify._exists_new_ugc_box_help;
        CatDebugger.Log(ugcBoxHelp.ToString());
        heroShardTime = (int) _GuildRedPointInfoNotify._hero_shard_req_help_seconds_left;
        boxHelpTime = (int) _GuildRedPointInfoNotify._ugc_box_req_help_seconds_left;
        boxUnlockTime = (int) _GuildRedPointInfoNotify._ugc_box_unlock_seconds_left;

    }

    #endregion

    #region 公会日志

    /// <summary>
    /// Unpacks the pushed log entry and passes its name, type and timestamp to GuildLogNotify,
    /// which also handles the job changes it implies.
    /// </summary>
    private void OnGuildAddLogNotify(ProtoRecv _protoRecv)
    {
        GuildAddLogNotify _guildAddLogNotify = new GuildAddLogNotify();
        _protoRecv.UnPack(_guildAddLogNotify);
        GuildLogNotify(_guildAddLogNotify._name, _guildAddLogNotify._log_type, (int) _guildAddLogNotify._ts);
    }

    /// <summary>
    /// Only shows a tip with the refusing guild's name. The applied-id list and the lists built
    /// from it are not changed.
    /// </summary>
    private void OnRefuseJoinNotify(ProtoRecv _protoRecv)
    {
        GuildRefuseJoinNotify _guildJoinNotify = new GuildRefuseJoinNotify();
        _protoRecv.UnPack(_guildJoinNotify);
        GameMessage.TipsMessage(GameMessage.GetLang("GuildRefused", _guildJoinNotify._guild_name), 200, 1);
    }


    private void OnAddChatNotify(ProtoRecv _protoRecv)
    {
        GuildAddChatNotify _guildJoinNotify = new GuildAddChatNotify();
        _protoRecv.UnPack(_guildJoinNotify);
    }

    /// <summary>
    /// The push gives only the guild name, so the name is stored and the full guild info is
    /// queried. The tip is shown only if that query succeeds.
    /// </summary>
    private void OnGuildJoinNotify(ProtoRecv _protoRecv)
    {
        GuildJoinNotify _guildJoinNotify = new GuildJoinNotify();
        _protoRecv.UnPack(_guildJoinNotify);
        guildJoinName = _guildJoinNotify._guild_name;

        // This replaces any callback a caller had stored through RequestQueryGuildInfo that is
        // still waiting.
        RequestQueryGuildInfo(OnGuildJoinNotifyCallBack);
    }

    /// <summary>
    /// Reads guildJoinName, set by OnGuildJoinNotify, to name the joined guild in the tip.
    /// </summary>
    private void OnGuildJoinNotifyCallBack(bool _isOK)
    {
        if (_isOK)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinSucceed", guildJoinName), 200, 1);
        }
    }

    #endregion

    #region 被踢出公会

    /// <summary>
    /// Handles a kick from the guild pushed by the server.
    /// </summary>
    private void OnKickOutNotify(ProtoRecv _protoRecv)
    {
        GuildKickOutNotify _guildJoinNotify = new GuildKickOutNotify();
        _protoRecv.UnPack(_guildJoinNotify);

        // The red dots are cleared at once, but the guild data is reset only when the player
        // confirms the dialog, so hasGuild stays true until then.
        heroShardHelp.Value = false;
        ugcBoxHelp.Value = false;
        joinRequest.Value = false;

        GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildKickedOutTip"), null,
            GameMessage.GetLang("Confirm"), null, () =>
            {
                guildBaseData.Reset();
                // The player is sent to the main stage only when currently inside the guild stage.
                // Otherwise the reset alone is enough.
                if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() is GuildStage)
                {
                    SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                }
                
            });
    }

    #endregion

    public float GetEnableJoinDelay()
    {
        return enableJoinDelayTime;
    }

    /// <summary>
    /// Clears the delay, then asks the server for it. On OpNg only a log line is written and the
    /// stored callback is not called.
    /// </summary>
    public void GuildQueryEnableJoinDelay(Action<bool> _callBack)
    {
        enableJoinDelayTime = 0;
        quildQueryEnableJoinDelay = _callBack;
        ProtoSender.Send_GuildQueryEnableJoinDelay(GuildQueryEnableJoinDelayCallBack);
    }

    private void GuildQueryEnableJoinDelayCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                //查询工会惩罚时间失败
                CatDebugger.Log("查询工会惩罚时间失败");
                break;

            case InCodes.GuildQueryEnableJoinDelayOk:
                GuildQueryEnableJoinDelayOk _guildQueryEnableJoinDelayOk = new GuildQueryEnableJoinDelayOk();
                _protoRecv.UnPack(_guildQueryEnableJoinDelayOk);
                // The seconds-left field is stored in a float.
                enableJoinDelayTime = _guildQueryEnableJoinDelayOk._seconds_left;
                quildQueryEnableJoinDelay?.Invoke(true);
                break;
        }
    }


    #region IGuildData

    /// <summary>
    /// The callback may be null. A later call made before the reply arrives replaces it.
    /// </summary>
    public void RequestQueryGuildInfo(Action<bool> _callBack = null)
    {
        queryGuildInfoCallBack = _callBack;
        ProtoSender.Send_GuildQueryMyGuildInfo(QueryGuildInfoCallBack);
    }

    private void QueryGuildInfoCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                //查询工会信息失败
                CatDebugger.Log("查询工会信息失败");
                break;

            // Every OpNg2 code reports false. The cached guild data is left as it was, so a player
            // without a guild keeps whatever guildBaseData held before.
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        //说明玩家没有工会
                        break;

                    default:
                        break;
                }

                queryGuildInfoCallBack?.Invoke(false);
                break;

            case InCodes.GuildQueryMyGuildInfoOk:
                GuildQueryMyGuildInfoOk _guildQueryMyGuildInfoOk = new GuildQueryMyGuildInfoOk();
                _protoRecv.UnPack(_guildQueryMyGuildInfoOk);

                // Builds a new GuildBaseData from the reply. The four job names are passed in the
                // order leader, vice leader, elite, normal, the same order RenameJobCallBack uses.
                guildBaseData = new GuildBaseData()
                {
                    Id = (int) _guildQueryMyGuildInfoOk._guild_id,
                    Icon = _guildQueryMyGuildInfoOk._icon,
                    Name = _guildQueryMyGuildInfoOk._name,
                    Exp = (int) _guildQueryMyGuildInfoOk._exp,
                    Level = _guildQueryMyGuildInfoOk._level,
                    Notice = _guildQueryMyGuildInfoOk._notice,
                    GuildJobNames = new GuildJobName(_guildQueryMyGuildInfoOk._leader_name,
                        _guildQueryMyGuildInfoOk._vice_leader_name, _guildQueryMyGuildInfoOk._elite_name,
                        _guildQueryMyGuildInfoOk._normal_name)
                };


                // The dictionary is rebuilt from scratch. If a player id appears twice in the
                // reply, its last entry wins.
                guildMemberDict.Clear();
                for (int i = 0; i < _guildQueryMyGuildInfoOk._members.Count; i++)
                {
                    GuildMember _member = new GuildMember(_guildQueryMyGuildInfoOk._members[i]);

                    guildMemberDict[_member.PlayerId] = _member;
                }

                // Publishes the guild id and name to CharacterMgr before the callback runs, so
                // code reading those properties sees the new guild.
                Singleton<CharacterMgr>.Instance.GuildId.Value = guildBaseData.Id;
                Singleton<CharacterMgr>.Instance.GuildName.Value = guildBaseData.Name;
                queryGuildInfoCallBack?.Invoke(true);

                break;
        }
    }


    public GuildBaseData GetGuildBaseData()
    {
        return guildBaseData;
    }

    public int GetGuildMemberCount()
    {
        return guildMemberDict.Count;
    }

    /// <summary>
    /// Counts members by a linear scan. For example, with members in the jobs President, Elite and
    /// Elite, asking for Elite returns 2.
    /// </summary>
    public int GetGuildMemberCountByJob(GuildJob _job)
    {
        int _count = 0;
        foreach (int _playerId in guildMemberDict.Keys)
        {
            if (_job == guildMemberDict[_playerId].Job)
            {
                _count++;
            }
        }

        return _count;
    }

    /// <summary>
    /// Returns a new list of member ids, so changing it does not touch the dictionary.
    /// </summary>
    public List<int> GetAllGuildMember()
    {
        List<int> _allMemberId = new List<int>(guildMemberDict.Keys);
        return _allMemberId;
    }

    /// <summary>
    /// An unknown id returns a newly built GuildMember instead of null. GuildLogNotify relies on
    /// this and stores the returned value back under the player's id.
    /// </summary>
    public GuildMember GetGuildMemberData(int _playerId)
    {
        if (!guildMemberDict.TryGetValue(_playerId, out var _value))
        {
            return new GuildMember();
        }

        return _value;
    }

    #endregion

    #region IGuildCreat

    /// <summary>
    /// Sends the name and icon. The reply handler reads both back from the sent body, because only
    /// the new guild id comes from the reply.
    /// </summary>
    public void RequestGuildCreate(string _name, byte _icon, Action<int, bool> _callBack)
    {
        guildCreateCallBack = _callBack;
        ProtoSender.Send_GuildCreate(_name, _icon, GuildCreate_CallBack);
    }

    private void GuildCreate_CallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                Debug.LogError("创建工会失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);

                // The server error code goes to the caller together with false. OpNg only logs,
                // and the callback is not called.
                guildCreateCallBack?.Invoke((int) _opNg2._err_code, false);
                break;

            case InCodes.GuildCreateOk:
                GuildCreateOk _guildCreateOk = new GuildCreateOk();
                _protoRecv.UnPack(_guildCreateOk);

                GuildCreate _guildCreate = new GuildCreate();
                // Takes the name and icon from the sent request body and the id from the reply.
                _guildCreate = (GuildCreate) _protoSend.ProtoBody;

                guildBaseData = new GuildBaseData(_guildCreate._name, (int) _guildCreateOk._guild_id,
                    _guildCreate._icon);
                // Publishes the new guild id and name to CharacterMgr, as a guild-info query does.
                Singleton<CharacterMgr>.Instance.GuildId.Value = (int) _guildCreateOk._guild_id;
                Singleton<CharacterMgr>.Instance.GuildName.Value = _guildCreate._name;


                // Builds the creator's member entry from CharacterMgr's current values, with
                // President as the job and zero contribution and last-online time.
                GuildMember _selfGuildMember = new GuildMember()
                {
                    PlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value,
                    PlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value,
                    Icon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value,
                    Level = Singleton<CharacterMgr>.Instance.TeamLevel.Value,
                    Power = Singleton<CharacterMgr>.Instance.CombatPower.Value,
                    ContributionDay = 0,
                    ContributionWeek = 0,
                    Job = GuildJob.President,
                    LastOnLineTime = 0,
                };

                // The creator is added locally as President without asking the server. Members
                // left from an earlier guild are cleared first, since a new guild holds only its
                // creator.
                guildMemberDict.Clear();
                guildMemberDict.Add(Singleton<CharacterMgr>.Instance.PlayerId.Value, _selfGuildMember);

                // Code 0 with true reports success.
                guildCreateCallBack(0, true);

                break;
        }
    }

    #endregion

    #region IGuildOperation

    /// <summary>
    /// The kicked player's id is not stored here. The reply handler reads it from the sent request
    /// body.
    /// </summary>
    public void RequestKickMember(int _playerId, Action<bool> _callBack)
    {
        kickMemberCallBack = _callBack;
        ProtoSender.Send_GuildKickMember(_playerId, KickMemberCallBack);
    }

    /// <summary>
    /// _class is cast to GuildJob unchanged. RequestDemisePresident sends the same packet with
    /// President, so both use appointClassCallBack and AppointJobCallBack.
    /// </summary>
    public void RequestAppointJob(int _playerId, int _class, Action<bool> _callBack)
    {
        appointClassCallBack = _callBack;
        ProtoSender.Send_GuildChangeJob(_playerId, (GuildJob) _class, AppointJobCallBack);
    }

    public void RequestDemisePresident(int _targetPlayerId, Action<bool> _callBack)
    {
        appointClassCallBack = _callBack;
        ProtoSender.Send_GuildChangeJob(_targetPlayerId, GuildJob.President, AppointJobCallBack);
    }

    /// <summary>
    /// The four names are applied locally only after OpOk, taken from the sent request.
    /// </summary>
    public void RequestRenameJob(string _presidentName, string _vicePresidentName, string _eliteName,
        string _normalName, Action<bool> _callBack)
    {
        renameClassCallBack = _callBack;
        ProtoSender.Send_GuildSetJobName(_presidentName, _vicePresidentName, _eliteName, _normalName, RenameJobCallBack);
    }


    /// <summary>
    /// 申请退出公会
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestExitGuild(Action<bool> _callBack)
    {
        // On OpOk the guild data is reset. The member dictionary keeps its entries until the next
        // guild-info or create reply rebuilds it.
        exitGuildCallBack = _callBack;
        ProtoSender.Send_GuildLeave(ExitGuildCallBack);
    }


    private void KickMemberCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                //无法踢出
                kickMemberCallBack?.Invoke(false);
                break;

            // OpNg2 codes only show a tip, and the stored callback is not called.
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildTargetNotIn"), 200, 1);
                        break;

                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;

            case InCodes.OpOk:
                // Takes the kicked player's id from the sent GuildKick body. If that id is not in
                // the dictionary, nothing is removed and the callback still gets true.
                GuildKick _guildKick = _protoSend.ProtoBody as GuildKick;
                var _playerId = (int) _guildKick._player_id;
                if (guildMemberDict.ContainsKey(_playerId))
                {
                    guildMemberDict.Remove(_playerId);
                }

                kickMemberCallBack?.Invoke(true);
                break;
        }
    }

    private void AppointJobCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法改变职位");
                appointClassCallBack?.Invoke(false);
                break;
            
            // OpNg2 codes only show a tip, and the stored callback is not called.
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
            
            case InCodes.OpOk:
                // The target id and the new job come from the sent GuildChangeJob body. The member
                // is read, changed and stored back into the dictionary.
                GuildChangeJob _guildChange = _protoSend.ProtoBody as GuildChangeJob;
                var _playerId = (int) _guildChange._player_id;
                GuildJob _job = (GuildJob) _guildChange._job;
                if (guildMemberDict.TryGetValue(_playerId, out GuildMember _member))
                {
                    _member.Job = _job;
                    guildMemberDict[_playerId] = _member;
                }

                // A successful transfer of the President job demotes the local player to Normal,
                // on the assumption that only the current president can appoint a president. The
                // event is then raised with the new job Normal.
                if (_job == GuildJob.President)
                {
                    if (guildMemberDict.TryGetValue(Singleton<CharacterMgr>.Instance.PlayerId.Value, out _member))
                    {
                        _member.Job = GuildJob.Normal;
                        guildMemberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value] = _member;
                        MyJobChangeEvent?.Invoke(GuildJob.Normal);
                    }
                }

                // For example, when A, the president, appoints B as president: B is stored as
                // President, A as Normal, MyJobChangeEvent fires with Normal, and then the
                // callback gets true.
                appointClassCallBack?.Invoke(true);
                break;
        }
    }

    /// <summary>
    /// Handles the reply to a job-rename request.
    /// </summary>
    private void RenameJobCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                renameClassCallBack?.Invoke(false);
                CatDebugger.Log("改变职位名称失败");
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
            
            case InCodes.OpOk:
                // The names are taken from the sent request body and replace the whole
                // GuildJobNames value.
                GuildSetJobName _setJobName = _protoSend.ProtoBody as GuildSetJobName;
                var _leaderName = _setJobName._leader_name;
                var _viceName = _setJobName._vice_leader_name;
                var _eliteName = _setJobName._elite_name;
                var _normalName = _setJobName._normal_name;

                guildBaseData.GuildJobNames = new GuildJobName(_leaderName, _viceName, _eliteName, _normalName);
                GuildJobRenameEvent?.Invoke();
                renameClassCallBack?.Invoke(true);
                break;
        }
    }

    /// <summary>
    /// Only OpNg and OpOk are handled. Any other code leaves the callback uncalled.
    /// </summary>
    private void ExitGuildCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                exitGuildCallBack?.Invoke(false);
                break;

            case InCodes.OpOk:
                // Reset is what makes hasGuild false after leaving.
                guildBaseData.Reset();
                exitGuildCallBack?.Invoke(true);
                break;
        }
    }
    #endregion

    #region IGuildApplyJoin

    public List<GuildSpecificInfo> ApplyInfoList => applyInfoList;
    public List<GuildSpecificInfo> SearchInfoList => searchInfoList;

    public List<GuildSpecificInfo> AlreadyApplyInfoList => alreadyInfoList;

    public GuildSpecificInfo CurGuildSpecificInfo => curGuildSpecificInfo;

    public int PageIndex => pageIndex;

    public int NewRecommendNum => newRecommendNum;

    /// <summary>
    /// The requested page is held in teamppageIndex until the reply arrives. Asking for page 0
    /// refreshes the list, and any other page appends to it.
    /// </summary>
    public void GuildQueryRecommendList(int _pageIndex, Action<bool> _callBack)
    {
        teamppageIndex = _pageIndex;
        queryGuildApplyListCallBack = _callBack;
        ProtoSender.Send_GuildQueryRecommendList(_pageIndex, OnRecv_GuildQueryRecommendList);
    }

    private void OnRecv_GuildQueryRecommendList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.OpNg:
                queryGuildApplyListCallBack?.Invoke(false);
                break;

            case InCodes.GuildQueryRecommendListOk:
                // An empty page reports false and returns early, leaving applyInfoList, pageIndex
                // and newRecommendNum unchanged; this is how the end of the list shows.
                GuildQueryRecommendListOk _guildQueryRecommendListOk = new GuildQueryRecommendListOk();
                protoRecv.UnPack(_guildQueryRecommendListOk);
                //已无数据
                if (_guildQueryRecommendListOk._guild_infos.Count == 0)
                {
                    queryGuildApplyListCallBack?.Invoke(false);
                    return;
                }


                //记录当前已经请求的位置
                pageIndex = teamppageIndex;
                // A refresh for page 0 drops the old entries so the first page is not duplicated.
                if (pageIndex == 0)
                {
                    //如果是刷新轮则刷新列表
                    applyInfoList.Clear();
                }

                // For example, if the list holds 10 entries and page 1 returns 5, the count goes
                // from 10 to 15 and newRecommendNum becomes 5. A page-0 reply of 8 clears the list
                // first and gives 8.
                var countBefore = applyInfoList.Count;
                for (int i = 0; i < _guildQueryRecommendListOk._guild_infos.Count; i++)
                {
                    GuildSpecificInfo info =
                        new GuildSpecificInfo(false, _guildQueryRecommendListOk._guild_infos[i]);
                    // Marks the guild as applied when its id is in alreadyInfoID, so the recommend
                    // list reflects join requests already known.
                    for (int j = 0; j < alreadyInfoID.Count; j++)
                    {
                        if (alreadyInfoID[j] == info.id)
                        {
                            info.isCompleteApply = true;
                        }
                    }

                    applyInfoList.Add(info);
                }

                newRecommendNum = applyInfoList.Count - countBefore;

                queryGuildApplyListCallBack?.Invoke(true);
                break;
        }
    }

    /// <summary>
    /// One text is sent as either a name or an id, and the server decides how to read it.
    /// </summary>
    public void QueryGuildSearchByNameOrId(string _nameOrId, Action<bool> _callBack)
    {
        queryGuildByNameCallBack = _callBack;
        ProtoSender.Send_GuildSearchByNameOrId(_nameOrId, OnRecv_GuildSearchByNameOrId);
    }

    /// <summary>
    /// NotFound shows a tip and reports false. OpNg only logs, and the callback is not called.
    /// </summary>
    private void OnRecv_GuildSearchByNameOrId(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("查询失败,OPNG");
                break;
            
            case InCodes.NotFound:
                //告诉没有查询见到
                GameMessage.TipsMessage(GameMessage.GetLang("GuildQueryNoResult"), 200, 1);
                queryGuildByNameCallBack?.Invoke(false);
                break;

            case InCodes.GuildSearchByNameOrIdOk:
                GuildSearchByNameOrIdOk _guildSearchByNameOrIdOk = new GuildSearchByNameOrIdOk();
                protoRecv.UnPack(_guildSearchByNameOrIdOk);
                // The search list holds a single result, so earlier results are dropped.
                searchInfoList.Clear();
                GuildSpecificInfo _info = new GuildSpecificInfo(false, _guildSearchByNameOrIdOk._guild_info);
                for (int i = 0; i < alreadyInfoID.Count; i++)
                {
                    if (alreadyInfoID[i] == _info.id)
                    {
                        _info.isCompleteApply = true;
                    }
                }

                searchInfoList.Add(_info);
                queryGuildByNameCallBack?.Invoke(true);
                break;
        }
    }

    /// <summary>
    /// Sends nothing. It stores the chosen guild as current and calls the callback with true at
    /// once, before returning.
    /// </summary>
    public void QuerySpecificInfo(GuildSpecificInfo _info, Action<bool> _callBack)
    {
        queryGuildSpecificInfoCallBack = _callBack;
        curGuildSpecificInfo = _info;
        queryGuildSpecificInfoCallBack?.Invoke(true);
    }

    /// <summary>
    /// Call this before loading recommend or search lists so that alreadyInfoID is filled and the
    /// applied marks come out right.
    /// </summary>
    public void GuildQueryMyJoinRequestList(Action<bool> _callBack)
    {
        queryGuildAlreadyApplyListCallBack = _callBack;
        ProtoSender.Send_GuildQueryMyJoinRequestList(OnRecv_GuildQueryMyJoinRequestList);
    }

    private void OnRecv_GuildQueryMyJoinRequestList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("查询已经申请的列表失败,OPNG");
                break;

            case InCodes.GuildQueryMyJoinRequestListOk:
                GuildQueryMyJoinRequestListOk _guildQueryMyJoinRequestListOk = new GuildQueryMyJoinRequestListOk();
                protoRecv.UnPack(_guildQueryMyJoinRequestListOk);
                // Both the applied list and the id set are rebuilt, so a guild that no longer has
                // a request disappears from both.
                alreadyInfoList.Clear();
                alreadyInfoID.Clear();
                for (int i = 0; i < _guildQueryMyJoinRequestListOk._request_list.Count; i++)
                {
                    // Each entry gets its 1-based position in the reply, i + 1, and true as its
                    // second argument.
                    var _info = new GuildSpecificInfo(i + 1, true,
                        _guildQueryMyJoinRequestListOk._request_list[i]);
                    alreadyInfoList.Add(_info);
                    alreadyInfoID.Add(_info.id);
                }

                queryGuildAlreadyApplyListCallBack?.Invoke(true);
                break;
        }
    }

    /// <summary>
    /// Sends the join request. The stored guild id is used by the reply handler to mark the request
    /// locally.
    /// </summary>
    public void GuildRequestJoin(int _guildId, Action<bool> _callBack)
    {
        GuildJoinID = _guildId;
        queryApplyJoinGuildCallBack = _callBack;
        ProtoSender.Send_GuildRequestJoin(_guildId, OnRecv_GuildRequestJoin);
    }

    private void OnRecv_GuildRequestJoin(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("申请失败,OPNG");
                break;

            // Each server error code is mapped to a tip text key, and several codes share a key.
            // No callback is called on any OpNg2 code.
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        //tips公会未被推荐
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure07"), 200, 1);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure01"), 200, 1);
                        break;

                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure02"), 200, 1);
                        break;

                    case 4:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure03"), 200, 1);
                        break;

                    case 5:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure04"), 200, 1);
                        break;

                    case 6:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure08"), 200, 1);
                        break;

                    case 7:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure02"), 200, 1);
                        break;


                    case 8:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure05"), 200, 1);
                        break;


                    case 9:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure06"), 200, 1);
                        break;


                    case 10:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinFailure08"), 200, 1);
                        break;
                }

                break;

            case InCodes.OpOk:
                // Adds the id only once, so repeated successful requests for one guild keep a
                // single entry.
                if (!alreadyInfoID.Contains(GuildJoinID))
                {
                    alreadyInfoID.Add(GuildJoinID);
                }

                // The first recommend entry with this id is read, flagged and written back into
                // the list.
                for (int i = 0; i < applyInfoList.Count; i++)
                {
                    if (applyInfoList[i].id == GuildJoinID)
                    {
                        GuildSpecificInfo _info = applyInfoList[i];
                        _info.isCompleteApply = true;
                        applyInfoList[i] = _info;
                        break;
                    }
                }

                queryApplyJoinGuildCallBack?.Invoke(true);
                break;
        }
    }

    /// <summary>
    /// Sends the cancel. The stored guild id is used by the reply handler to clear the local marks.
    /// </summary>
    public void GuildCancelJoinRequest(int _guildId, Action<bool> _callBack)
    {
        GuildCancelJoinID = _guildId;
        cancelJoinGuildCallBack = _callBack;
        ProtoSender.Send_GuildCancelJoinRequest(_guildId, OnRecv_GuildCancelJoinRequest);
    }

    private void OnRecv_GuildCancelJoinRequest(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("取消申请失败,OPNG");
                break;

            case InCodes.OpOk:
                // Removes the id from the applied set. The matching recommend entry is then
                // unflagged and written back, as in the join handler.
                if (alreadyInfoID.Contains(GuildCancelJoinID))
                {
                    alreadyInfoID.Remove(GuildCancelJoinID);
                }

                for (int i = 0; i < applyInfoList.Count; i++)
                {
                    if (applyInfoList[i].id == GuildCancelJoinID)
                    {
                        GuildSpecificInfo _info = applyInfoList[i];
                        _info.isCompleteApply = false;
                        applyInfoList[i] = _info;
                        break;
                    }
                }

                cancelJoinGuildCallBack?.Invoke(true);
                break;
        }
    }


    #endregion

    #region IPersistent

    /// <summary>
    /// changename
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_callback"></param>
    public void SetGuildName(string _name, Action<bool> _callback)
    {
        // The callback and the new name are stored before sending, so the reply handler can apply
        // the name and report the result.
        setNameCallback = _callback;

        GuildChangeName _guildChangeName = new GuildChangeName();
        _guildChangeName._name = _name;

        // This request is built directly as a ProtoSend with an out code, the request message type
        // and a fixed third argument, then sent through LogicSession.
        ProtoSend _send =
            new ProtoSend(OutCodes.GuildChangeName, MessageType.Request, 0x7A, _guildChangeName);

        newGuildName = _name;

        LogicSession.Instance.Send(_send, OnRecvSetGuildName);
    }

    private void OnRecvSetGuildName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // isOk stays false unless the reply is OpOk. The callback after the switch is called once
        // with it in every case, including unhandled codes.
        bool isOk = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                //更新数据
                guildBaseData.Name = newGuildName;
                GuildNameChanged?.Invoke(this, EventArgs.Empty);
                isOk = true;
                break;

            case InCodes.OpNg:
                GameMessage.TipsMessage("Guild change name operation failure!", 200, 1);
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    // Code 1 means the player is not in the guild: the data is reset and the
                    // player is sent to the main stage.
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotPermissionReName"), 200, 1);
                        break;

                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildNameRepeat"), 200, 1);
                        break;
                }

                break;
                
            // Unhandled codes show a generic tip and still report false to the callback.
            default:
                GameMessage.TipsMessage("未处理 inCode", 200, 1);
                break;
        }

        // The callback is cleared after use, so a late duplicate reply does not call it twice.
        if (null != setNameCallback)
        {
            setNameCallback(isOk);
            setNameCallback = null;
        }

        // The pending name is cleared whatever the reply was.
        newGuildName = string.Empty;
    }

    public void SetGuildIcon(int _iconId, Action<bool> _callback)
    {
        // The id is cast to byte, so values above 255 wrap; for example, 300 becomes 44.
        newIcon = (byte) _iconId;
        setIconCallback = _callback;

        GuildChangeIcon _guildChangeIcon = new GuildChangeIcon();
        _guildChangeIcon._icon = newIcon;

        ProtoSend _send =
            new ProtoSend(OutCodes.GuildChangeIcon, MessageType.Request, 0x7A, _guildChangeIcon);


        LogicSession.Instance.Send(_send, OnRecvSetGuildIcon);
    }

    /// <summary>
    /// Follows the same pattern as the name reply: isOk starts false, the callback is called once
    /// and cleared, and newIcon is reset afterwards.
    /// </summary>
    public void OnRecvSetGuildIcon(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool isOk = false;

        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                //更新数据
                guildBaseData.Icon = newIcon;
                GuildIconChanged?.Invoke(this, EventArgs.Empty);
                isOk = true;
                break;
            
            case InCodes.OpNg:
                GameMessage.TipsMessage("Guild change icon operation failure!", 200, 1);
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }

                break;
                
            default:
                GameMessage.TipsMessage("未处理 inCode", 200, 1);
                break;
        }

        if (null != setIconCallback)
        {
            setIconCallback(isOk);
            setIconCallback = null;
        }

        newIcon = 0;
    }

    public void SetGuildNotice(string _anno, Action<bool> _callback)
    {
        setNoticeCallback = _callback;
        newNotice = _anno;

        ProtoSender.Send_GuildSetNotice(_anno, OnRecvSetGuildNotice);
    }

    /// <summary>
    /// Only OpOk calls the callback. OpNg logs, and OpNg2 shows a tip, resetting on code 1.
    /// </summary>
    private void OnRecvSetGuildNotice(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                //更新数据
                guildBaseData.Notice = newNotice;
                GuildNoticeChanged?.Invoke(this, EventArgs.Empty);
                setNoticeCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("修改工会公告失败");
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    // Code 1 here resets the guild data and returns to the main stage, as the
                    // settings handlers do.
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Loads the join limits and the declaration into guildBaseData. The stored callback is called
    /// only on success.
    /// </summary>
    public void RequestManageInfo(Action<bool> _callback)
    {
        requestManageInfoCallback = _callback;
        ProtoSender.Send_GuildQueryManageInfo(OnRecvRequestManageInfo);
    }

    private void OnRecvRequestManageInfo(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryManageInfoOk:
                GuildQueryManageInfoOk _manageOk = new GuildQueryManageInfoOk();
                _protoRecv.UnPack(_manageOk);

                // The power limit is cast from its packet type to int before building the
                // JoinRequirement.
                guildBaseData.Requirement = new JoinRequirement(_manageOk._level_require, (int) _manageOk._power_require);

                guildBaseData.Declaration = _manageOk._declaration;
                requestManageInfoCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("查询工会管理人员信息失败");
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The declaration is stored as pending and applied to guildBaseData only on an OpOk reply.
    /// </summary>
    public void SetGuildDeclaration(string _declaration, Action<bool> _callback)
    {
        setDeclarationCallback = _callback;
        newdeclaration = _declaration;
        ProtoSender.Send_GuildSetDeclaration(_declaration, OnRecvSetGuildDeclaration);
    }

    private void OnRecvSetGuildDeclaration(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                //更新数据
                guildBaseData.Declaration = newdeclaration;
                GuildDeclarationChanged?.Invoke(this, EventArgs.Empty);
                setDeclarationCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("修改工会宣言失败");
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The level and power limits are kept as pending until OpOk, then stored together as a new
    /// JoinRequirement.
    /// </summary>
    public void SetJoinRequirement(int _level, int _power, Action<bool> _callback)
    {
        setRequirementCallback = _callback;
        newLevelLimit = _level;
        newpowerLimit = _power;
        ProtoSender.Send_GuildSetJoinCondition(_level, _power, OnRecvJoinRequirement);
    }

    private void OnRecvJoinRequirement(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                //更新数据
                guildBaseData.Requirement = new JoinRequirement(newLevelLimit, newpowerLimit);
                GuildRequirementChanged?.Invoke(this, EventArgs.Empty);
                setRequirementCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("修改工会限制失败");
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Handles one new log entry: it may show a tip, adds the entry to the open log window, and
    /// updates the local player's job when the entry names that player.
    /// </summary>
    public void GuildLogNotify(string _playname, int _logtype, int _logts)
    {
        // The log type selects a reference row, whose IsNoticeAppoint value decides whether the
        // named player gets a tip.
        RefGuildLog _guildLog = RefGuildLog.GetRefData(_logtype);
        if (_guildLog.IsNoticeAppoint == 1)
        {
            if (_playname == Singleton<CharacterMgr>.Instance.TeamName.Value)
            {
                GameMessage.TipsMessage(GameMessage.GetLang(_guildLog.Content, " "), 200, 1);
            }
        }

        ClientGuildLog _clientLog = new ClientGuildLog(_playname, _logtype, _logts);
        // The entry is added at the front of logList only while the log window is open. When the
        // window is closed, logList does not get the entry.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("GuildLogWin"))
        {
            logList.Insert(0, _clientLog);
            WinMsg.SendMsg(WinMsgType.GuildLogNotify, _clientLog);
        }

        // The match is on the team name, not on the player id. A matching appointment entry
        // rewrites the local player's job in the dictionary and raises MyJobChangeEvent with it.
        if (_playname.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value))
        {
            GuildMember _selfData = new GuildMember();
            switch (_logtype)
            {
                case (int) GuildLogType.AppointToGL:
                    // GetGuildMemberData gives a default member when the player is missing, and
                    // the indexer then adds that entry.
                    _selfData = GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
                    _selfData.Job = GuildJob.President;
                    guildMemberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value] = _selfData;
                    MyJobChangeEvent?.Invoke(GuildJob.President);
                    break;

                case (int) GuildLogType.AppointToVGL:
                    _selfData = GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
                    _selfData.Job = GuildJob.VicePresident;
                    guildMemberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value] = _selfData;
                    MyJobChangeEvent?.Invoke(GuildJob.VicePresident);
                    break;

                case (int) GuildLogType.AppointToEL:
                    _selfData = GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
                    _selfData.Job = GuildJob.Elite;
                    guildMemberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value] = _selfData;
                    MyJobChangeEvent?.Invoke(GuildJob.Elite);
                    break;

                case (int) GuildLogType.AppointToML:
                    _selfData = GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
                    _selfData.Job = GuildJob.Normal;
                    guildMemberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value] = _selfData;
                    MyJobChangeEvent?.Invoke(GuildJob.Normal);
                    break;
            }
        }
    }


    /// <summary>
    /// Guild log entries shown in the log window, created in Init. Index 0 is where live entries
    /// are inserted.
    /// </summary>
    private List<ClientGuildLog> logList;

    /// <summary>
    /// Asks the server for the full log list. The reply handler rebuilds logList from it.
    /// </summary>
    public void RequestGuildLog(Action<bool> _callback)
    {
        queryLogCallback = _callback;
        ProtoSender.Send_QueryGuildLogList(OnRecvQueryGuildLog);
    }

    private void OnRecvQueryGuildLog(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryLogListOk:
                GuildQueryLogListOk _ok = new GuildQueryLogListOk();
                _protoRecv.UnPack(_ok);
                logList.Clear();
                // The reply is copied in reverse. For example, server logs [a, b, c] become [c, b,
                // a], which puts the last server entry at index 0.
                for (int i = _ok._logs.Count - 1; i >= 0; i--)
                {
                    logList.Add(new ClientGuildLog(_ok._logs[i]));
                }

                break;
            
            case InCodes.OpNg:
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;
                }
                break;
        }

        // The callback is called with true whatever the reply code was.
        queryLogCallback?.Invoke(true);
    }

    public List<ClientGuildLog> QueryGuildLogList()
    {
        return logList;
    }

    //获取
    private Dictionary<int, JoinRequestInfo> joinRequestDict = new Dictionary<int, JoinRequestInfo>();

    /// <summary>
    /// Reloads the pending applications into joinRequestDict. This call does not touch the
    /// joinRequest red dot.
    /// </summary>
    public void RequestJoinRequest(Action<bool> _callback)
    {
        queryJoinRequestCallback = _callback;
        ProtoSender.Send_QueryGuildJoinApplyList(OnRecvQueryJoinRequest);
    }

    private void OnRecvQueryJoinRequest(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool isOk = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryJoinRequestListOk:
                GuildQueryJoinRequestListOk _guildQueryJoinRequestListOk = new GuildQueryJoinRequestListOk();
                _protoRecv.UnPack(_guildQueryJoinRequestListOk);
                joinRequestDict.Clear();
                for (int i = 0; i < _guildQueryJoinRequestListOk._req_list.Count; i++)
                {
                    JoinRequestInfo _info = new JoinRequestInfo(_guildQueryJoinRequestListOk._req_list[i]);
                    // Entries are keyed by the applicant's player id, so a repeated id keeps its
                    // last entry.
                    joinRequestDict[_info.PlayerInstId] = _info;
                }
                isOk = true;
                break;

            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("QueryJoinRequest failure!"), 200, 1);
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;
                }
                break;
            
            default:
                GameMessage.TipsMessage("未处理 inCode", 200, 1);
                break;
        }

        // The callback is called once with isOk and then cleared, as in the name and icon
        // handlers.
        if (queryJoinRequestCallback != null)
        {
            queryJoinRequestCallback(isOk);
            queryJoinRequestCallback = null;
        }
    }

    /// <summary>
    /// Returns a new list built from the dictionary's values. The dictionary itself is not exposed.
    /// </summary>
    public List<JoinRequestInfo> QueryJoinRequestList()
    {
        return new List<JoinRequestInfo>(joinRequestDict.Values);
    }

    /// <summary>
    /// Sends the accept. The applicant id is not stored here; the reply handler reads it from the
    /// sent request body.
    /// </summary>
    public void AcceptJoin(int _playerInstId, Action<bool> _callback)
    {
        acceptJoinCallback = _callback;
        ProtoSender.Send_GuildAcceptJoin(_playerInstId, OnRecvAcceptJoin);
    }

    //当出现的时候
    private void OnRecvAcceptJoinCallBack(bool _isOk)
    {
        if (_isOk)
        {
            acceptJoinCallback?.Invoke(false);
        }
    }

    private void OnRecvAcceptJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // The applicant id comes from the sent request body and is read before the switch, because
        // several cases need it.
        GuildAcceptJoin _accept = (GuildAcceptJoin) _protoSend.ProtoBody;
        int _reqInstId = (int) _accept._player_id;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                // On success the request is dropped locally, since the applicant is handled.
                joinRequestDict.Remove(_reqInstId);

                acceptJoinCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("同意入会失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;

                    // Codes 3, 4 and 6 remove the request locally at once and then send a refuse
                    // for the same player. That refuse call replaces refuseJoinCallback with
                    // OnRecvAcceptJoinCallBack.
                    case 3:
                        //tips 玩家已在工会中，强制自动拒绝入会申请
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure03"), 200, 1);
                        joinRequestDict.Remove(_reqInstId);
                        RefuseJoin(_reqInstId,OnRecvAcceptJoinCallBack);
                        break;

                    case 4:
                        //tips 工会席位已满
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure04"), 200, 1);
                        joinRequestDict.Remove(_reqInstId);
                        RefuseJoin(_reqInstId,OnRecvAcceptJoinCallBack);
                        break;

                    case 5:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure05"), 200, 1);
                        break;


                    case 6:
                        //tips 工会开启了入会限制，强制拒绝入会申请
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure02"), 200, 1);
                        joinRequestDict.Remove(_reqInstId);
                        RefuseJoin(_reqInstId,OnRecvAcceptJoinCallBack);
                        break;
                }

                break;
        }

        // Recomputed after every reply code. For example, with 2 pending requests and one accepted
        // the count becomes 1 and the dot stays on; accepting the last one turns it off.
        joinRequest.Value = 0 < joinRequestDict.Count;
    }

    /// <summary>
    /// Sends the refuse. The refused player's id is read back from the sent request body when OpOk
    /// arrives.
    /// </summary>
    public void RefuseJoin(int _playerInstId, Action<bool> _callback)
    {
        refuseJoinCallback = _callback;
        ProtoSender.Send_GuildRefuseJoin(_playerInstId, OnRecvRefuseJoin);
    }

    private void OnRecvRefuseJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                GuildRefuseJoin _refuse = (GuildRefuseJoin) _protoSend.ProtoBody;
                int _reqInstId = (int) _refuse._player_id;
                // Removing an id that is not present does nothing, so the local removal done
                // earlier by the accept path is harmless.
                joinRequestDict.Remove(_reqInstId);
                refuseJoinCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("拒绝入会失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
        }

        joinRequest.Value = 0 < joinRequestDict.Count;
    }

    public void BatchRefuseJoin(Action<bool> _callback)
    {
        batchRefuseCallback = _callback;
        ProtoSender.Send_GuildRefuseJoinAll(OnRecvBatchRefuseJoin);
    }

    /// <summary>
    /// On OpOk the whole dictionary is cleared, so the joinRequest red dot turns off.
    /// </summary>
    private void OnRecvBatchRefuseJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                joinRequestDict.Clear();
                batchRefuseCallback?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("批次拒绝失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildJoinApplyManageFailure01"), 200, 1);
                        break;
                }
                break;
        }

        joinRequest.Value = 0 < joinRequestDict.Count;
    }

    #endregion

    #region  IGuildMutualHelp

    public int TodayHerodonate()
    {
        return todayHerodonate;
    }

    public int TodayChestdonate()
    {
        return todayChestdonate;
    }

    public int HerohelpCDtime()
    {
        return herohelpCDtime;
    }

    #region  GetMessage

    /// <summary>
    /// Returns the live list, so callers see the changes made by later replies.
    /// </summary>
    public List<MutualHelpHero> GetmutualHelpHeroList()
    {
        return mutualHelpHeroList;
    }

    /// <summary>
    /// Linear search by helpID. An unknown id returns a newly built entry instead of null.
    /// </summary>
    public MutualHelpHero GetMutualHelpHero(int _helpID)
    {
        for (int i = 0; i < mutualHelpHeroList.Count; i++)
        {
            MutualHelpHero _mutualHelpHero = mutualHelpHeroList[i];
            if (_mutualHelpHero.helpID == _helpID)
            {
                return mutualHelpHeroList[i];
            }
        }

        return new MutualHelpHero();
    }


    public List<MutualHelpChests> GetmutualHelpChestsList()
    {
        return mutualHelpChestsList;
    }

    /// <summary>
    /// Removes only the last entry, scanning from the end, whose helpID equals the player's own
    /// entry.
    /// </summary>
    public void DeleteHeroList()
    {
        for (int i = mutualHelpHeroList.Count - 1; i >= 0; i--)
        {
            if (mutualHelpHeroList[i].helpID == HelpHeroSelfID.helpID)
            {
                mutualHelpHeroList.Remove(mutualHelpHeroList[i]);
                break;
            }
        }
    }

    #endregion

    #region  查询英雄

    /// <summary>
    /// The callback is passed on, and it runs only at the end of the chain started by the reply, as
    /// described at the list reply.
    /// </summary>
    public void QueryMutualHelpHero(Action<bool> _callBack)
    {
        queryMutualHelpHeroCallBack = _callBack;
        ProtoSender.Send_GuildQueryHeroShardHelpList(OnRecvGuildQueryHeroShardHelpList);
    }

    private void OnRecvGuildQueryHeroShardHelpList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryHeroShardHelpListOk:
                GuildQueryHeroShardHelpListOk _guildQueryHeroShardHelpListOk = new GuildQueryHeroShardHelpListOk();
                _protoRecv.UnPack(_guildQueryHeroShardHelpListOk);
                // The list is rebuilt and the daily donate count and request cooldown are
                // refreshed from the reply.
                mutualHelpHeroList.Clear();
                todayHerodonate = _guildQueryHeroShardHelpListOk._today_donate_times;
                herohelpCDtime = (int) _guildQueryHeroShardHelpListOk._request_help_seconds_left;
                for (int i = 0; i < _guildQueryHeroShardHelpListOk._help_list.Count; i++)
                {
                    MutualHelpHero _mutualHelpHero = new MutualHelpHero(_guildQueryHeroShardHelpListOk._help_list[i]);
                    mutualHelpHeroList.Add(_mutualHelpHero);
                    // The player's own entry is picked out by matching playID against the current
                    // player id.
                    if (_mutualHelpHero.playID == Singleton<CharacterMgr>.Instance.PlayerId.Value)
                    {
                        HelpHeroSelfID = _mutualHelpHero;
                    }
                }

                // A nonzero heroID means the player has a help request, so donated shards are
                // collected first, and the caller's callback runs only after that obtain reply.
                // Otherwise the callback gets false at once.
                if (HelpHeroSelfID.heroID != 0)
                {
                    GuildObtainHeroShard(HelpHeroSelfID, GuildObtainHeroShardCallBack);
                }
                else
                {
                    GuildObtainHeroShardCallBack(false);
                }

                break;

            case InCodes.OpNg:
                CatDebugger.Log("查询互助英雄列表失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        guildBaseData.Reset();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Passes the obtain result on to the list query's caller, which ties the two requests into one
    /// reported result.
    /// </summary>
    private void GuildObtainHeroShardCallBack(bool _isOk)
    {
        queryMutualHelpHeroCallBack?.Invoke(_isOk);
    }

    #endregion

    #region  请求英雄互助

    /// <summary>
    /// The hero id is kept in a field, because the reply handler uses it to build the local entry.
    /// </summary>
    public void GuildRequestHeroShardHelp(int _heroID, Action<bool> _callBack)
    {
        guildRequestHeroShardHelpCallBack = _callBack;
        requestHeroID = _heroID;

        ProtoSender.Send_GuildRequestHeroShardHelp(requestHeroID, OnRecvGuildRequestHeroShardHelp);
    }

    private void OnRecvGuildRequestHeroShardHelp(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildRequestHeroShardHelpOk:
                GuildRequestHeroShardHelpOk _ack = new GuildRequestHeroShardHelpOk();
                _protoRecv.UnPack(_ack);
                // Drops the player's previous entry, scanning from the end and stopping at the
                // first match, so the list keeps one own entry.
                for (int i = mutualHelpHeroList.Count - 1; i >= 0; i--)
                {
                    if (mutualHelpHeroList[i].playID == Singleton<CharacterMgr>.Instance.PlayerId.Value)
                    {
                        mutualHelpHeroList.Remove(mutualHelpHeroList[i]);
                        break;
                    }
                }

                // The new entry is built from the hero id alone. Its other fields come from the
                // MutualHelpHero constructor, not from the server.
                MutualHelpHero _mutualHelpHero = new MutualHelpHero(requestHeroID);
                mutualHelpHeroList.Add(_mutualHelpHero);
                herohelpCDtime = (int) _ack._request_help_seconds_left;
                if (null != guildRequestHeroShardHelpCallBack)
                {
                    guildRequestHeroShardHelpCallBack(true);
                }

                break;

            case InCodes.OpNg:
                CatDebugger.Log("发送英雄互助请求失败");
                break;
            
            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildKickedOutTip"), 200, 1);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage("现在还不能发布捐赠援助", 200, 1);
                        break;
                }

                break;
        }
    }

    #endregion

    #region  协助捐赠英雄碎片

    /// <summary>
    /// The entry is kept by reference, and only its helpID is sent.
    /// </summary>
    public void GuildDonateHeroShard(MutualHelpHero _donateHeroShard, Action<bool> _callBack)
    {
        guildDonateHeroShardCallBack = _callBack;
        donateHeroShard = _donateHeroShard;
        ProtoSender.Send_GuildDonateHeroShard(_donateHeroShard.helpID, OnRecvGuildDonateHeroShard);
    }

    public MutualHelpHero GetDonateHeroShard()
    {
        return donateHeroShard;
    }

    private void OnRecvGuildDonateHeroShard(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                // The count is raised only in the local entry. The list is not refetched.
                donateHeroShard.completedonate++;
                if (null != guildDonateHeroShardCallBack)
                {
                    guildDonateHeroShardCallBack(true);
                }

                break;

            case InCodes.OpNg:
                CatDebugger.Log("捐赠英雄碎片失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        break;
                    
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail01"), 200, 1);
                        break;
                    
                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail02"), 200, 1);
                        break;
                    
                    case 4:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail02"), 200, 1);
                        break;
                    
                    case 5:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail03"), 200, 1);
                        break;
                    
                    case 6:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail06"), 200, 1);
                        break;
                }

                break;
        }
    }

    public List<MutualHelpLog> GetHelpLogList()
    {
        return helpLogList;
    }

    public int GetHelpLogID()
    {
        return helpLogID;
    }

    public int GetHelpLogFinishNum()
    {
        return helpLogFinishNum;
    }

    #endregion


    #region  收取英雄碎片

    /// <summary>
    /// The reply handler rebuilds helpLogList from the server's donation records.
    /// </summary>
    public void GuildObtainHeroShard(MutualHelpHero _HelpHeroSelfID, Action<bool> _callBack)
    {
        guildObtainHeroShardCallBack = _callBack;
        helpLogID = _HelpHeroSelfID.heroID;
        helpLogFinishNum = _HelpHeroSelfID.completedonate;
        ProtoSender.Send_GuildObtainHeroShard(_HelpHeroSelfID.helpID, OnRecvGuildObtainHeroShard);
    }

    /// <summary>
    /// Handles the reply to an obtain-shard request.
    /// </summary>
    private void OnRecvGuildObtainHeroShard(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildObtainHeroShardOk:
                GuildObtainHeroShardOk _ObtainHeroShardOk = new GuildObtainHeroShardOk();
                _protoRecv.UnPack(_ObtainHeroShardOk);
                helpLogList.Clear();
                for (int i = 0; i < _ObtainHeroShardOk._list.Count; i++)
                {
                    MutualHelpLog _mutualHelpLog = new MutualHelpLog(_ObtainHeroShardOk._list[i]);
                    helpLogList.Add(_mutualHelpLog);
                }

                if (null != guildObtainHeroShardCallBack)
                {
                    guildObtainHeroShardCallBack(true);
                }

                break;

            case InCodes.OpNg:
                CatDebugger.Log("收取被捐赠的英雄碎片失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        break;

                    case 2:
                        break;

                    case 3:
                        break;
                }

                // Every OpNg2 code reports false, so a list query waiting on this chain still
                // finishes. OpNg only logs.
                if (null != guildObtainHeroShardCallBack)
                {
                    guildObtainHeroShardCallBack(false);
                }

                break;
        }
    }

    #endregion

    #region  请求互宝箱加速

    /// <summary>
    /// On success the list and the daily help count are replaced from the reply. OpNg and OpNg2 do
    /// not call the callback.
    /// </summary>
    public void GuildQueryUgcBoxHelpList(Action<bool> _callBack)
    {
        queryMutualHelpChestsCallBack = _callBack;
        ProtoSender.Send_GuildQueryUgcBoxHelpList(OnRecvGuildQueryUgcBoxHelpList);
    }

    private void OnRecvGuildQueryUgcBoxHelpList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildQueryUgcBoxHelpListOk:
                GuildQueryUgcBoxHelpListOk _guildQueryUgcBoxHelpListOk = new GuildQueryUgcBoxHelpListOk();
                _protoRecv.UnPack(_guildQueryUgcBoxHelpListOk);
                mutualHelpChestsList.Clear();
                for (int i = 0; i < _guildQueryUgcBoxHelpListOk._help_list.Count; i++)
                {
                    MutualHelpChests _mutualHelpChests = new MutualHelpChests(_guildQueryUgcBoxHelpListOk._help_list[i]);
                    mutualHelpChestsList.Add(_mutualHelpChests);
                }


                // The daily help count comes from the box list reply.
                todayChestdonate = _guildQueryUgcBoxHelpListOk._today_help_times;
                queryMutualHelpChestsCallBack?.Invoke(true);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("查询UGC列表失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        break;
                }

                break;
        }
    }

    /// <summary>
    /// Only the slot is sent. The box id stays local for building the list entry.
    /// </summary>
    public void GuildRequestUgcBoxHelp(int _slot, int _boxID, Action<bool> _callBack)
    {
        guildRequestUgcBoxHelpCallBack = _callBack;
        RequestID = _boxID;
        ProtoSender.Send_GuildRequestUgcBoxHelp(_slot, OnRecvGuildRequestUgcBoxHelp);
    }

    private void OnRecvGuildRequestUgcBoxHelp(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GuildRequestUgcBoxHelpOk:
                GuildRequestUgcBoxHelpOk _ack = new GuildRequestUgcBoxHelpOk();
                _protoRecv.UnPack(_ack);
                // Removes the player's previous box entry, scanning from the end and stopping at
                // the first match, before appending the new one.
                for (int i = mutualHelpChestsList.Count - 1; i >= 0; i--)
                {
                    if (mutualHelpChestsList[i].playID == Singleton<CharacterMgr>.Instance.PlayerId.Value)
                    {
                        mutualHelpChestsList.Remove(mutualHelpChestsList[i]);
                        break;
                    }
                }

                MutualHelpChests _mutualHelpChests = new MutualHelpChests(RequestID);
                mutualHelpChestsList.Add(_mutualHelpChests);


                if (null != guildRequestUgcBoxHelpCallBack)
                {
                    guildRequestUgcBoxHelpCallBack(true);
                }

                break;

            case InCodes.OpNg:
                CatDebugger.Log("请求援助宝箱失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpChestPublishFail"), 200, 1);
                        break;

                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpChestPublishFail"), 200, 1);
                        break;
                }

                break;
        }
    }

    public MutualHelpChests GetHelpchests()
    {
        return helpchests;
    }

    /// <summary>
    /// _help_id is what is sent. _helpchests is only the local entry that is updated on success.
    /// </summary>
    public void GuildHelpUgcBox(int _help_id, MutualHelpChests _helpchests, Action<bool> _callBack)
    {
        guildHelpUgcBoxCallBack = _callBack;
        helpchests = _helpchests;
        ProtoSender.Send_GuildHelpUgcBox(_help_id, OnRecvGuildHelpUgcBox);
    }

    private void OnRecvGuildHelpUgcBox(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                // Raises helpTime on the stored entry only. The box list is not refetched.
                helpchests.helpTime++;
                if (null != guildHelpUgcBoxCallBack)
                {
                    guildHelpUgcBoxCallBack(true);
                }

                break;

            case InCodes.OpNg:
                CatDebugger.Log("摸加速宝箱失败");
                break;

            case InCodes.OpNg2:
                OpNg2 _opNg2 = new OpNg2();
                _protoRecv.UnPack(_opNg2);
                switch (_opNg2._err_code)
                {
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("NotInGuild"), 200, 1);
                        break;

                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail04"), 200, 1);
                        break;

                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail02"), 200, 1);
                        break;

                    case 4:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail02"), 200, 1);
                        break;

                    case 5:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail02"), 200, 1);
                        break;

                    case 6:
                        GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpFail05"), 200, 1);
                        break;
                }

                break;
        }
    }

    #endregion

    #endregion
}
