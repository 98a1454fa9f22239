/*
 * Data holders for login, account and player-state messages, each made only of public fields.
 * AccLoginOk wraps a LoginOkInfo whose _login_str shares its name with a BindClient field, and
 * BindClient also repeats AccLogin2's _acc_name. MyPlayerInfo gathers the player's whole state
 * into one object, nesting lists of smaller classes, and its list fields start empty. Some fields
 * pack numbers as text or bits, as noted beside them.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class AccLogin2
    {
        public string _acc_name;
        public string _apk_channel;
        public string _apk_sign;
        public string _extra;
        public string _password;
        public uint _sg_id;
    }

    public class AccLoginOk
    {
        public LoginOkInfo _lok;
    }

    public class AllocPlayerRoleName
    {
        public byte _sex;
    }

    public class AllocPlayerRoleNameOk
    {
        public string _name;
    }

    public class BindClient
    {
        public string _acc_name;
        public string _login_str;
    }

    /// <summary>
    /// For example, a _reward of 3 has both bits set, so both rewards are taken; a value of 1 means
    /// only the normal one is taken.
    /// </summary>
    public class CMsg_Chapter
    {
        public int _chapter_id;
        public int _reward;  // bit 0x01 normal reward taken, 0x02 elite
    }

    public class CreatePlayerRole
    {
        public byte _class;
        public ushort _hero_id;
        public string _name;
        public byte _sex;
    }

    /// <summary>
    /// Each list is keyed by _custom_pass_id. The part numbers do not follow field order:
    /// _today_buy_set holds CustomPassPart3 and _today_times_set holds CustomPassPart2.
    /// </summary>
    public class CustomPassInfo
    {
        public List<CustomPassPart1> _star_set = new List<CustomPassPart1>();
        public List<CustomPassPart3> _today_buy_set = new List<CustomPassPart3>();
        public List<CustomPassPart2> _today_times_set = new List<CustomPassPart2>();
    }

    public class CustomPassPart1
    {
        public int _custom_pass_id;
        public int _star;
    }

    public class CustomPassPart2
    {
        public int _custom_pass_id;
        public int _today_times;
    }

    public class CustomPassPart3
    {
        public int _buy_times;
        public int _custom_pass_id;
    }

    public class DungeonTeam
    {
        public byte _dungeon_type;
        public List<ushort> _hero_id_set = new List<ushort>();
    }

    public class EnterWorld
    {
        public byte _class;
        public string _platform;
    }

    public class GetMyPlayerInfo
    {
    }

    public class GetServerTime
    {
    }

    /// <summary>
    /// Date and time arrive as separate fields, bytes for day through second and a ushort for the
    /// year, so a caller must combine them itself, for instance into a DateTime.
    /// </summary>
    public class GetServerTimeOk
    {
        public byte _day;
        public byte _hour;
        public byte _minute;
        public byte _month;
        public byte _second;
        public ushort _year;
    }

    public class GlobalCount
    {
        public uint _count;
        public int _type;
    }

    /// <summary>
    /// _port is a ushort, which covers the whole 0 to 65535 range of a network port.
    /// </summary>
    public class LoginOkInfo
    {
        public string _ip;
        public string _login_str;
        public ushort _port;
    }

    public class MyPlayerInfo
    {
        public string _bldgs_info;
        public uint _boss_coin;
        public string _boss_info;  // comma-separated boss invasion state, three integers
        public List<CMsg_Chapter> _chapter_set = new List<CMsg_Chapter>();
        public uint _cloud_iron;
        public uint _crystal;
        public CustomPassInfo _custom_pass_set;
        public uint _data_bits;
        public uint _diamond;
        public string _draw_info;
        public List<DungeonTeam> _dungeon_team_set = new List<DungeonTeam>();
        public List<GlobalCount> _dynamic_global_count_set = new List<GlobalCount>();
        public int _energy;
        /// <summary>
        /// For example, a value of 1500 means one and a half seconds have passed since the last
        /// point.
        /// </summary>
        public uint _energy_restore_pass;  // milliseconds since the last energy point
        public List<EquipInfo> _equip_set = new List<EquipInfo>();
        public uint _exp;
        /// <summary>
        /// Splitting on commas gives six parts. The address is index 1, the port index 2, the token
        /// index 3, the fight id index 4 and the slot index 5.
        /// </summary>
        public string _fight_entrance;  // comma-separated: unused, address, port, token, fight id, slot
        public List<GlobalCount> _global_count_set = new List<GlobalCount>();
        public uint _gold;
        public List<byte> _guide = new List<byte>();
        public List<HeroInfo> _hero_set = new List<HeroInfo>();
        public int _icon;
        public ushort _level;
        public uint _magic_spar;
        public List<UgcMapSet> _map_set = new List<UgcMapSet>();
        public List<UgcMapSkillSet> _map_skill_set = new List<UgcMapSkillSet>();
        public uint _max_arena_rank;
        public uint _max_power;
        public List<UgcMobCardSet> _mob_card_set = new List<UgcMobCardSet>();
        public string _name;
        /// <summary>
        /// For example, 0x18 sets 0x08 and 0x10, so friend requests and received energy both need
        /// updating while private chat does not.
        /// </summary>
        public uint _need_update_flag;  // bits: 0x04 private chat, 0x08 friend requests, 0x10 received energy
        /// <summary>
        /// Because it is text, it must be parsed before it can be compared with the int
        /// CMsg_Chapter._chapter_id; "12" parses to 12.
        /// </summary>
        public string _newest_chapter_id;  // decimal text
        public int _num_new_mails;
        public List<OtherCurrencyInfo> _other_currency_set = new List<OtherCurrencyInfo>();
        public List<OtherItem> _other_item_set = new List<OtherItem>();
        public uint _player_id;
        public uint _prestige;
        public int _sex;
        public uint _star_reward_receive;
        public string _task_guide;
        public List<MsgRemainTime> _timer_set = new List<MsgRemainTime>();
        public uint _tower_coin;
        public bool _tower_stars_rewards;
        public bool _trial_flag;
        public string _ugc_attacker_form;
        public int _ugc_cs_level;
        public string _ugc_defender_form;
        public int _ugc_score;
        public int _ugc_ts_level;
        public List<UgcUnitSet> _unit_set = new List<UgcUnitSet>();
        public int _vigour;
        /// <summary>
        /// Same unit as _energy_restore_pass, so 60000 would mean one minute since the last point.
        /// </summary>
        public uint _vigour_restore_pass;  // milliseconds since the last vigour point
        public uint _vip_exp;
        public int _vip_level;
    }

    public class OpNg2
    {
        public uint _err_code;
    }

    public class OtherCurrencyInfo
    {
        public int _id;
        public uint _quantity;
    }

    /// <summary>
    /// No fields, so PlayerRoleList._roles carries only how many entries there are.
    /// </summary>
    public class PlayerRoleBriefInfo
    {
    }

    public class PlayerRoleList
    {
        public List<PlayerRoleBriefInfo> _roles = new List<PlayerRoleBriefInfo>();
    }

    public class QueryOtherOnline
    {
        public uint _player_id;
    }

    public class QueryOtherOnlineOk
    {
        public bool _online;
    }

    public class ResetNotify
    {
    }

    /// <summary>
    /// Empty, so MyPlayerInfo._map_set records only a count of entries.
    /// </summary>
    public class UgcMapSet
    {
    }

    /// <summary>
    /// UgcMapSkillSet and UgcMobCardSet have identical fields with no shared base; UgcUnitSet has
    /// the same fields minus _fragments.
    /// </summary>
    public class UgcMapSkillSet
    {
        public int _fragments;
        public int _id;
        public int _level;
    }

    public class UgcMobCardSet
    {
        public int _fragments;
        public int _id;
        public int _level;
    }

    public class UgcUnitSet
    {
        public int _id;
        public int _level;
    }
}
