/*
 * Holds trial request and reply data as public fields for MsgBody to encode and fill. Several
 * types keep _type or _times as a byte, so those values must stay within 0 to 255 on decode.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class TriaResult
    {
        public byte _num;
        /// <summary>
        /// Here _type is an int, unlike the byte _type of TrialClient and the progress queries.
        /// </summary>
        public int _type;
    }

    public class TrialBeginFight
    {
        public ushort _trial_id;
    }

    public class TrialClient
    {
        public int _times;
        public byte _type;
    }

    public class TrialFightLose2
    {
        public string _record;
    }

    public class TrialFightWin2
    {
        public string _record;
        /// <summary>
        /// Holds one TriaResult per entry of the JSON array, in order. The list starts empty.
        /// </summary>
        public List<TriaResult> _res = new List<TriaResult>();
    }

    public class TrialFightWin2Ok
    {
        public byte _left_time;
        public GainItemBatch _rewards;
    }

    public class TrialGradeKillsClient
    {
        public uint _kills;
        public uint _power;
        /// <summary>
        /// _trial_id is a uint here but a ushort in TrialBeginFight and TrialQuerySweep2.
        /// </summary>
        public uint _trial_id;
    }

    public class TrialGradeStarClient
    {
        public uint _star;
        public uint _trial_id;
    }

    public class TrialQueryDailyActivity
    {
    }

    public class TrialQueryDailyActivityOk
    {
        public List<TrialClient> _trials = new List<TrialClient>();
    }

    public class TrialQueryGradeKillsProgress
    {
        public byte _type;
    }

    public class TrialQueryGradeKillsProgressOk
    {
        public List<TrialGradeKillsClient> _grades = new List<TrialGradeKillsClient>();
    }

    public class TrialQueryGradeStarProgress
    {
        public byte _type;
    }

    public class TrialQueryGradeStarProgressOk
    {
        public List<TrialGradeStarClient> _grades = new List<TrialGradeStarClient>();
    }

    public class TrialQuerySweep2
    {
        public byte _times;
        public ushort _trial_id;
    }

    public class TrialQuerySweepOk
    {
        /// <summary>
        /// Starts null, unlike the list fields.
        /// </summary>
        public GainItemBatch _rewards;
        public byte _times;
    }
}
