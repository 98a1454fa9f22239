/*
 * Holds task and achievement request and reply data as public fields for MsgBody to encode and
 * fill. The query types are empty. The replies carry lists of uint ids, TaskAchievement entries,
 * GlobalCount entries and totals.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class TaskAchievement
    {
        public int _type;
        public uint _val;
    }

    public class TaskGlobalCountNotify
    {
        public List<GlobalCount> _count_set = new List<GlobalCount>();
    }

    public class TaskQueryAchievement
    {
    }

    public class TaskQueryAchievementOk
    {
        /// <summary>
        /// Both id lists start empty and are filled from JSON arrays in order. Decoding a negative
        /// number into either one throws OverflowException.
        /// </summary>
        public List<uint> _task_set = new List<uint>();
        public List<uint> _completed_set = new List<uint>();
        /// <summary>
        /// A string field accepts any JSON value, and a value that is not a string is kept as its
        /// text form.
        /// </summary>
        public string _show_info;
    }

    public class TaskQueryAchievementPandect
    {
    }

    public class TaskQueryAchievementPandectOk
    {
        public List<TaskAchievement> _achievement_set = new List<TaskAchievement>();
        public uint _got_score;
    }

    public class TaskQueryAchievementScoreRewards2
    {
    }

    public class TaskQueryAchievementScoreRewardsOk2
    {
        public uint _got_score;
    }

    public class TaskQueryComplete
    {
        public uint _task_id;
    }

    public class TaskQueryCompleteOk
    {
        public uint _task_id;
    }

    public class TaskQueryDaily
    {
    }

    public class TaskQueryDailyOk
    {
        public List<uint> _task_set = new List<uint>();
        public List<uint> _completed_set = new List<uint>();
        public uint _got_vitality;
    }

    public class TaskQueryDailyVitalityRewards2
    {
    }

    public class TaskQueryDailyVitalityRewardsOk2
    {
        public uint _got_vitality;
    }

    public class TaskQueryMainLine
    {
    }

    public class TaskQueryMainLineOk
    {
        public List<uint> _task_set = new List<uint>();
    }

    public class TaskQueryStoreAchievementShow
    {
        public string _show_info;
    }
}
