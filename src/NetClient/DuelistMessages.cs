/*
 * Declares duelist message shapes. FightPlayerStat, defined here, is also the per-player entry of
 * BossFightResult, pairing a uint _gid, icon and name with a list of DuelistPlayerHeroStat, each a
 * hero id and uint _hurt.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class DuelistBeginFight
    {
        /// <summary>
        /// byte, the only field of this request.
        /// </summary>
        public byte _form_usage;
    }

    public class DuelistCancelFight
    {
    }

    public class DuelistClearFightEntrance
    {
    }

    public class DuelistFightResult
    {
        /// <summary>
        /// _add_score is int and so may be negative, while _gold and the extra amounts are uint.
        /// </summary>
        public int _add_score;
        public uint _extra_coin;
        public uint _extra_diamond;
        public bool _extra_reward;
        public uint _gold;
        public List<FightPlayerStat> _player_stats = new List<FightPlayerStat>();
        public int _score;
    }

    public class DuelistPlayerHeroStat
    {
        public int _hero_id;
        public uint _hurt;
    }

    public class DuelistQueryOpen
    {
    }

    public class DuelistQueryRankList
    {
    }

    public class DuelistQueryRankListOk
    {
        public int _my_rank;
        public int _my_score;
        /// <summary>
        /// Rows of DuelistRankInfo, each with its own _rank and _score.
        /// </summary>
        public List<DuelistRankInfo> _rank_infos = new List<DuelistRankInfo>();
    }

    public class DuelistQueryScene
    {
    }

    public class DuelistQuerySceneOk
    {
        public uint _duelist_coin;
        public int _duelist_max_score;
        public int _duelist_score;
        public int _my_rank;
    }

    public class DuelistRankInfo
    {
        public int _icon;
        public int _level;
        public string _name;
        public int _rank;
        public int _score;
    }

    public class FightPlayerStat
    {
        /// <summary>
        /// uint _gid here, while the duelist fight messages use a byte _player_id.
        /// </summary>
        public uint _gid;
        public List<DuelistPlayerHeroStat> _hero_stats = new List<DuelistPlayerHeroStat>();
        public int _icon;
        public string _name;
    }
}
