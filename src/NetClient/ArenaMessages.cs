/*
 * Declares the arena message shapes as plain public-field classes with no behavior. Field-less
 * classes carry nothing but their type, and several classes pair by name with an Ok-suffixed twin.
 * Every List field starts as an empty list, so a new instance never holds a null list, while
 * string and GainItemBatch fields stay null until assigned.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class ArenaBuyFightTimes
    {
        public ushort _buy_times;
    }

    public class ArenaBuyFightTimesOk
    {
    }

    public class ArenaClearCD
    {
    }

    public class ArenaFightMatch2
    {
        /// <summary>
        /// byte here, so only 0–255 fit, while ArenaMatch2 and the list replies declare _group_idx
        /// as int.
        /// </summary>
        public byte _group_idx;
        public uint _target_id;
        public uint _target_rank;
    }

    public class ArenaFightMatchOk
    {
        public uint _fight_id;
        /// <summary>
        /// Holds full ArenaHeroData stats per hero, whereas ArenaMatch2 sends its heroes as one
        /// string.
        /// </summary>
        public List<ArenaHeroData> _heros = new List<ArenaHeroData>();
        public int _icon;
        public int _level;
        public string _name;
    }

    public class ArenaFightRecord2
    {
        public int _attacker_icon;
        public int _attacker_level;
        public string _attacker_name;
        public int _defender_icon;
        public int _defender_level;
        public string _defender_name;
        /// <summary>
        /// int here but uint in ArenaFightResultWin3.
        /// </summary>
        public int _rank_up;
        public uint _ts;
        public bool _win;
    }

    public class ArenaFightResult3
    {
        public uint _fight_id;
        public string _record;
        public bool _win;
    }

    public class ArenaFightResultFail
    {
        public uint _cd_time;
        public List<OtherItem2> _reward = new List<OtherItem2>();
    }

    public class ArenaFightResultWin3
    {
        public uint _cd_time;
        /// <summary>
        /// Unlike _reward, this is not initialized and stays null when not filled.
        /// </summary>
        public GainItemBatch _flop_reward;
        public int _group_idx;
        public uint _new_rank;
        public uint _rank_up;
        public List<OtherItem2> _reward = new List<OtherItem2>();
    }

    /// <summary>
    /// Core stats such as _str, _dex, _int, _con, _hp_max and the attack and defense values are
    /// uint and so never negative; the bonus, reduction and rate fields are int and may be.
    /// </summary>
    public class ArenaHeroData
    {
        public int _atk_spd_bonus;
        public uint _con;
        public int _cool_down;
        public int _crit;
        public int _crit_dmg;
        public int _crit_dmg_res;
        public int _crit_res;
        public int _cure_bonus;
        public uint _dex;
        public int _dmg_rfl;
        public int _hero_id;
        public uint _hp_max;
        public int _hp_regen;
        public uint _int;
        public int _level;
        public uint _mag_atk;
        public uint _mag_def;
        public int _mag_def_ignore;
        public int _mag_dmg_bonus;
        public int _mag_dmg_rdu;
        public int _moba1_level;
        public int _moba2_level;
        public int _mv_spd;
        public int _mv_spd_bonus;
        public int _natk_dmg_bonus;
        public int _natk_dmg_rdu;
        public int _natk_leech;
        public uint _phy_atk;
        public uint _phy_def;
        public int _phy_def_ignore;
        public int _phy_dmg_bonus;
        public int _phy_dmg_rdu;
        public int _rage1_level;
        public int _rage2_level;
        public int _rage3_level;
        public int _rank;
        public int _sarm_dmg_bonuS;
        public int _sarm_dmg_rdu;
        public int _sarm_max;
        public int _sk_dmg_bonus;
        public int _sk_dmg_rdu;
        public int _sk_leech;
        public int _special_level;
        public int _star;
        public uint _str;
        public int _team_sk_eng_bonus;
    }

    public class ArenaMatch2
    {
        public int _group_idx;
        /// <summary>
        /// Heroes as a single string; this class gives no layout for it, so readers have to parse
        /// it.
        /// </summary>
        public string _heros;
        public uint _id;
        public int _level;
        public string _name;
        public uint _power;
        public uint _rank;
    }

    public class ArenaMatchList
    {
    }

    public class ArenaMatchListOk2
    {
        public List<OtherItem2> _cur_reward = new List<OtherItem2>();
        public int _group_idx;
        public int _icon;
        public int _level;
        public List<ArenaMatch2> _matchs = new List<ArenaMatch2>();
        public string _name;
        /// <summary>
        /// int here, while ArenaMatch2._power is uint.
        /// </summary>
        public int _power;
        public uint _rank;
    }

    public class ArenaQueryFightRecord
    {
    }

    public class ArenaQueryFightRecordOk2
    {
        /// <summary>
        /// Entries of ArenaFightRecord2, each with both sides' icon, level and name plus _win and
        /// _rank_up.
        /// </summary>
        public List<ArenaFightRecord2> _record = new List<ArenaFightRecord2>();
    }

    public class ArenaRankInfo
    {
        public int _group_idx;
        public int _icon;
        public int _level;
        public string _name;
        public uint _rank;
    }

    public class ArenaRankList
    {
    }

    public class ArenaRankListOk2
    {
        public int _group_idx;
        public List<ArenaRankInfo> _rank_list = new List<ArenaRankInfo>();
        public uint _self_rank;
    }

    public class ArenaSweepMatch
    {
        public uint _rank;
        /// <summary>
        /// byte, so one request asks for at most 255.
        /// </summary>
        public byte _times;
    }

    public class ArenaSweepMatchOk
    {
        /// <summary>
        /// Each ArenaSweepSingleResult carries its own _win flag and reward list.
        /// </summary>
        public List<ArenaSweepSingleResult> _result = new List<ArenaSweepSingleResult>();
    }

    public class ArenaSweepSingleResult
    {
        public List<OtherItem2> _reward = new List<OtherItem2>();
        public bool _win;
    }
}
