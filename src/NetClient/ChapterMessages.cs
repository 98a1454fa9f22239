/*
 * Declares chapter and custom-pass message shapes as plain field holders; reward lists start empty
 * and GainItemBatch fields start null.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class ChapterStarReward
    {
        /// <summary>
        /// byte here, but CustomPassReward sends _chapter_id as ushort.
        /// </summary>
        public byte _chapter_id;
        public byte _type;
    }

    public class CustomPassBuyTimes
    {
        public byte _buy_times;
        public ushort _custom_pass_id;
    }

    public class CustomPassExtraDrop
    {
        public ushort _custom_pass_id;
    }

    public class CustomPassExtraDropOk
    {
        public List<OtherItem2> _drop = new List<OtherItem2>();
    }

    public class CustomPassFight
    {
        public ushort _custom_pass_id;
    }

    public class CustomPassFightOk
    {
        public List<OtherItem2> _bosses_reward = new List<OtherItem2>();
        public List<OtherItem2> _spawns_reward = new List<OtherItem2>();
    }

    public class CustomPassQueryRankList
    {
    }

    public class CustomPassQueryRankListOk
    {
        /// <summary>
        /// The caller's own star count and rank; CustomPassRankInfo rows carry the same pair as
        /// _num_stars and _rank.
        /// </summary>
        public int _my_num_stars;
        public int _my_rank;
        public List<CustomPassRankInfo> _rank_infos = new List<CustomPassRankInfo>();
    }

    public class CustomPassRankInfo
    {
        public int _icon;
        public int _level;
        public string _name;
        public int _num_stars;
        public int _rank;
    }

    public class CustomPassResult2
    {
        public string _record;
        /// <summary>
        /// byte in this request, int in CustomPassResult2Ok.
        /// </summary>
        public byte _star;
        public bool _win;
    }

    public class CustomPassResult2Ok
    {
        /// <summary>
        /// All three batches are separate references, each null until assigned.
        /// </summary>
        public GainItemBatch _bosses_reward;
        public GainItemBatch _extra_reward;
        public GainItemBatch _spawns_reward;
        public int _star;
    }

    public class CustomPassReward
    {
        public ushort _chapter_id;
        public byte _node_index;
    }

    public class CustomPassStarReward
    {
        public uint _star;
    }

    public class CustomPassSweep
    {
        public ushort _custom_pass_id;
        /// <summary>
        /// byte, so one request covers at most 255.
        /// </summary>
        public byte _times;
    }

    public class CustomPassSweepOk
    {
        /// <summary>
        /// List of GainItemBatch, a separate batch per entry rather than one merged batch.
        /// </summary>
        public List<GainItemBatch> _rewards = new List<GainItemBatch>();
    }
}
