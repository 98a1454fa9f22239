/*
 * Holds tower request and reply data as public fields for MsgBody to encode and fill. The query
 * and require types are empty. The replies carry progress, rank, sweep and reward lists along with
 * GainItemBatch rewards.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class TowerBeginFight
    {
        /// <summary>
        /// A byte, so 0 to 255 here, while TowerProgress and TowerSweepResult hold _tower_id as an
        /// int.
        /// </summary>
        public byte _tower_id;
    }

    public class TowerFightLose2
    {
        public string _record;
    }

    public class TowerFightWin2
    {
        public string _record;
        /// <summary>
        /// _stars is a byte here, but an int in TowerFightWinOk2 and a ushort in TowerProgress.
        /// </summary>
        public byte _stars;
    }

    public class TowerFightWinOk2
    {
        public GainItemBatch _rewards;
        public int _stars;
    }

    public class TowerProgress
    {
        public ushort _stars;
        public int _tower_id;
    }

    public class TowerProgress2
    {
        /// <summary>
        /// _history_star and _star are ushort, 0 to 65535.
        /// </summary>
        public ushort _history_star;
        public ushort _star;
        public int _tower_id;
    }

    public class TowerQueryGainStarReward
    {
        public ushort _stars;
    }

    public class TowerQueryGainStarRewardOk
    {
        public List<OtherItem2> _rewards = new List<OtherItem2>();
    }

    public class TowerQueryProgress
    {
    }

    public class TowerQueryProgress2
    {
    }

    public class TowerQueryProgress2Ok
    {
        public int _reset_count;
        /// <summary>
        /// The list starts empty, so a reply decoded without it still gives an empty list.
        /// </summary>
        public List<TowerProgress2> _tower_set = new List<TowerProgress2>();
    }

    public class TowerQueryProgressOk
    {
        public List<OtherItem2> _daily_rewards = new List<OtherItem2>();
        public List<OtherItem2> _tmr_rewards = new List<OtherItem2>();
        public List<TowerProgress> _tower_set = new List<TowerProgress>();
    }

    public class TowerQueryRankList
    {
    }

    public class TowerQueryRankListOk
    {
        public int _my_layer;
        public int _my_rank;
        public List<TowerRankInfo> _rank_infos = new List<TowerRankInfo>();
    }

    public class TowerQueryStarRewards
    {
    }

    public class TowerQueryStarRewardsOk
    {
        public List<int> _list = new List<int>();
    }

    public class TowerRankInfo
    {
        public int _icon;
        public int _layer;
        public int _level;
        public string _name;
        public int _rank;
    }

    public class TowerRequireReset
    {
    }

    public class TowerRequireSweep
    {
    }

    public class TowerRequireSweepOk
    {
        public List<TowerSweepResult> _res = new List<TowerSweepResult>();
    }

    public class TowerSweepResult
    {
        /// <summary>
        /// Starts null, unlike the list fields.
        /// </summary>
        public GainItemBatch _rewards;
        public int _tower_id;
    }
}
