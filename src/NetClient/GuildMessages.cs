/*
 * Data holders for guild messages, one class per message, each made only of public fields. Many
 * classes have no fields at all, and for them the type alone is the content. Several shapes repeat
 * without sharing a base type: GuildChat and GuildAddChatNotify, GuildLog and GuildAddLogNotify,
 * and GuildTurnOnTBOk and GuildTBTurnOnRNOk. Code that handles both members of a pair must copy or
 * map each field. Every list field is created empty together with its object.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class GuildAcceptJoin
    {
        public uint _player_id;
    }

    public class GuildAddChat
    {
        public string _content;
    }

    public class GuildAddChatNotify
    {
        public string _content;
        public int _icon;
        public int _level;
        public string _name;
        public uint _player_id;
        public uint _ts;
    }

    /// <summary>
    /// No fields, so an instance carries nothing beyond its type; the same holds for the other
    /// empty guild classes.
    /// </summary>
    public class GuildAddHeroShardHelpNotify
    {
    }

    public class GuildAddLogNotify
    {
        public int _log_type;
        public string _name;
        public uint _ts;
    }

    public class GuildAddUgcBoxHelpNotify
    {
    }

    public class GuildCancelJoinRequest
    {
        public uint _guild_id;
    }

    /// <summary>
    /// The icon is a byte here but an int in GuildInfo and the chat records, so only values 0 to
    /// 255 fit. For example, 300 would need a cast, and an unchecked cast to byte turns it into 44.
    /// </summary>
    public class GuildChangeIcon
    {
        public byte _icon;
    }

    /// <summary>
    /// _job is a byte here while GuildMemberInfo._job is an int, so a job value read from a member
    /// record can be sent back only if it lies in 0 to 255.
    /// </summary>
    public class GuildChangeJob
    {
        public byte _job;
        public uint _player_id;
    }

    public class GuildChangeName
    {
        public string _name;
    }

    /// <summary>
    /// Holds the same six fields as GuildAddChatNotify with no common base, so one can be built
    /// from the other only by copying each field.
    /// </summary>
    public class GuildChat
    {
        public string _content;
        public int _icon;
        public int _level;
        public string _name;
        public uint _player_id;
        public uint _ts;
    }

    public class GuildCreate
    {
        public byte _icon;
        public string _name;
    }

    public class GuildCreateOk
    {
        public uint _guild_id;
    }

    public class GuildDonateHeroShard
    {
        public uint _help_id;
    }

    public class GuildHelpUgcBox
    {
        public uint _help_id;
    }

    /// <summary>
    /// _hero_id is an int here but a ushort in GuildRequestHeroShardHelp, so a value read from this
    /// record fits back into a request only when it lies in 0 to 65535.
    /// </summary>
    public class GuildHeroShardHelp
    {
        public int _donate_times;
        public uint _help_id;
        public uint _help_ts;
        public int _hero_id;
        public string _name;
        public uint _player_id;
    }

    /// <summary>
    /// _level_require and _power_require share names with the fields of GuildQueryManageInfoOk and
    /// GuildSetJoinCondition. In GuildSetJoinCondition, however, _level_require is a byte, so a
    /// level above 255 cannot be set through it.
    /// </summary>
    public class GuildInfo
    {
        public string _declaration;
        public int _icon;
        public uint _id;
        public int _level;
        public int _level_require;
        public int _max_members;
        public string _name;
        public int _num_members;
        public uint _power_require;
        public uint _rank;
    }

    public class GuildJoinNotify
    {
        public string _guild_name;
    }

    /// <summary>
    /// Repeats GuildInfo's fields except _rank, with _id named _guild_id here, and has no type link
    /// to GuildInfo.
    /// </summary>
    public class GuildJoinRequest
    {
        public string _declaration;
        public uint _guild_id;
        public int _icon;
        public int _level;
        public int _level_require;
        public int _max_members;
        public string _name;
        public int _num_members;
        public uint _power_require;
    }

    public class GuildJoinRequestInfo
    {
        public int _icon;
        public int _level;
        public string _name;
        public uint _player_id;
        public uint _power;
        public uint _req_ts;
    }

    public class GuildKick
    {
        public uint _player_id;
    }

    public class GuildKickOutNotify
    {
    }

    public class GuildLeave
    {
    }

    public class GuildLoadOthers
    {
    }

    public class GuildLoadTBSet
    {
    }

    public class GuildLoadTBSetOk
    {
        public List<UGCTBSet> _tb_set = new List<UGCTBSet>();
    }

    /// <summary>
    /// Same three fields as GuildAddLogNotify, kept as a separate type.
    /// </summary>
    public class GuildLog
    {
        public int _log_type;
        public string _name;
        public uint _ts;
    }

    public class GuildMemberInfo
    {
        public uint _daily_contrib;
        public int _icon;
        public int _job;
        public int _leader_hero_id;
        public int _level;
        public uint _logout_ts;
        public string _name;
        public uint _player_id;
        public uint _power;
        public uint _weekly_contrib;
    }

    public class GuildObtainHeroShard
    {
        public uint _help_id;
    }

    public class GuildObtainHeroShardInfo
    {
        public string _name;
        public int _quantity;
    }

    public class GuildObtainHeroShardOk
    {
        public List<GuildObtainHeroShardInfo> _list = new List<GuildObtainHeroShardInfo>();
    }

    public class GuildQueryChatList
    {
    }

    public class GuildQueryChatListOk
    {
        public List<GuildChat> _chats = new List<GuildChat>();
    }

    public class GuildQueryEnableJoinDelay
    {
    }

    public class GuildQueryEnableJoinDelayOk
    {
        public float _seconds_left;
    }

    public class GuildQueryHeroShardHelpList
    {
    }

    /// <summary>
    /// _help_list starts empty. _request_help_seconds_left has the same name and type as the field
    /// in GuildRequestHeroShardHelpOk.
    /// </summary>
    public class GuildQueryHeroShardHelpListOk
    {
        public List<GuildHeroShardHelp> _help_list = new List<GuildHeroShardHelp>();
        public uint _request_help_seconds_left;
        public int _today_donate_times;
    }

    public class GuildQueryJoinRequestList
    {
    }

    public class GuildQueryJoinRequestListOk
    {
        public List<GuildJoinRequestInfo> _req_list = new List<GuildJoinRequestInfo>();
    }

    public class GuildQueryLogList
    {
    }

    public class GuildQueryLogListOk
    {
        public List<GuildLog> _logs = new List<GuildLog>();
    }

    public class GuildQueryManageInfo
    {
    }

    public class GuildQueryManageInfoOk
    {
        public string _declaration;
        public int _level_require;
        public uint _power_require;
    }

    public class GuildQueryMyGuildInfo
    {
    }

    /// <summary>
    /// The four job-name strings match GuildSetJobName field for field, so values read here can be
    /// put into that message unchanged. _members starts empty.
    /// </summary>
    public class GuildQueryMyGuildInfoOk
    {
        public string _elite_name;
        public uint _exp;
        public uint _guild_id;
        public int _icon;
        public string _leader_name;
        public int _level;
        public List<GuildMemberInfo> _members = new List<GuildMemberInfo>();
        public string _name;
        public string _normal_name;
        public string _notice;
        public string _vice_leader_name;
    }

    public class GuildQueryMyJoinRequestList
    {
    }

    public class GuildQueryMyJoinRequestListOk
    {
        public List<GuildJoinRequest> _request_list = new List<GuildJoinRequest>();
    }

    /// <summary>
    /// _page_idx is a ushort, so pages 0 to 65535 can be requested.
    /// </summary>
    public class GuildQueryRecommendList
    {
        public ushort _page_idx;
    }

    public class GuildQueryRecommendListOk
    {
        public List<GuildInfo> _guild_infos = new List<GuildInfo>();
    }

    public class GuildQueryUgcBoxHelpList
    {
    }

    public class GuildQueryUgcBoxHelpListOk
    {
        public List<GuildUgcBoxHelp> _help_list = new List<GuildUgcBoxHelp>();
        public int _today_help_times;
    }

    /// <summary>
    /// Names a box by a uint _box_id plus a byte _box_slot, whereas GuildStartTBCD and
    /// GuildTurnOnTB use a ushort _id with a byte _slot.
    /// </summary>
    public class GuildQuickenTBCD
    {
        public uint _box_id;
        public byte _box_slot;
        public uint _recive_id;
    }

    /// <summary>
    /// Three flags plus three second counts. The counts are uint, so none can go below zero, and
    /// zero is the smallest value they hold.
    /// </summary>
    public class GuildRedPointInfoNotify
    {
        public bool _exists_join_request;
        public bool _exists_new_hero_shard_help;
        public bool _exists_new_ugc_box_help;
        public uint _hero_shard_req_help_seconds_left;
        public uint _ugc_box_req_help_seconds_left;
        public uint _ugc_box_unlock_seconds_left;  // seconds until the guild box unlocks
    }

    public class GuildRefuseJoin
    {
        public uint _player_id;
    }

    public class GuildRefuseJoinAll
    {
    }

    public class GuildRefuseJoinNotify
    {
        public string _guild_name;
    }

    public class GuildRemoveUgcBoxHelpNotify
    {
    }

    public class GuildRequestHeroShardHelp
    {
        public ushort _hero_id;
    }

    public class GuildRequestHeroShardHelpOk
    {
        public uint _request_help_seconds_left;
    }

    public class GuildRequestJoin
    {
        public uint _guild_id;
    }

    /// <summary>
    /// _slot is a byte, 0 to 255. The matching GuildRequestUgcBoxHelpOk class has no fields, so it
    /// holds no data of its own.
    /// </summary>
    public class GuildRequestUgcBoxHelp
    {
        public byte _slot;
    }

    public class GuildRequestUgcBoxHelpOk
    {
    }

    public class GuildSearchByNameOrId
    {
        public string _name_or_id;
    }

    public class GuildSearchByNameOrIdOk
    {
        public GuildInfo _guild_info;
    }

    public class GuildSetDeclaration
    {
        public string _declaration;
    }

    public class GuildSetJobName
    {
        public string _elite_name;
        public string _leader_name;
        public string _normal_name;
        public string _vice_leader_name;
    }

    public class GuildSetJoinCondition
    {
        public byte _level_require;
        public uint _power_require;
    }

    public class GuildSetNotice
    {
        public string _notice;
    }

    public class GuildStartTBCD
    {
        public ushort _id;
        public byte _slot;
    }

    public class GuildTBTurnOnRN
    {
        public ushort _id;
        public byte _slot;
    }

    /// <summary>
    /// Same two fields as GuildTurnOnTBOk: a GainItemBatch that is null until assigned and a
    /// UGCCard list that starts empty.
    /// </summary>
    public class GuildTBTurnOnRNOk
    {
        public GainItemBatch _item_reward;
        public List<UGCCard> _ugc_card = new List<UGCCard>();
    }

    public class GuildTurnOnTB
    {
        public ushort _id;
        public byte _slot;
    }

    public class GuildTurnOnTBOk
    {
        public GainItemBatch _item_reward;
        public List<UGCCard> _ugc_card = new List<UGCCard>();
    }

    public class GuildUgcBoxCDChangeNotify
    {
    }

    /// <summary>
    /// _box_id is an int here while GuildQuickenTBCD._box_id is a uint, so a negative value here
    /// cannot pass to it without a cast.
    /// </summary>
    public class GuildUgcBoxHelp
    {
        public int _box_id;
        public uint _help_id;
        public int _help_times;
        public uint _help_ts;
        public int _my_help_times;
        public string _name;
        public uint _player_id;
        public uint _seconds_left;
    }

    public class GuildUpdateHeroShardHelpNotify
    {
    }

    public class GuildUpdateUgcBoxHelpNotify
    {
    }
}
