namespace NetClient
{
    public class TaskAchievement
    {
        public int _type;
        public uint _val;
    }

    public class TaskQueryAchievement
    {
    }

    public class TaskQueryAchievementPandect
    {
    }

    public class TaskQueryAchievementScoreRewards2
    {
    }

    public class TaskQueryComplete
    {
        public uint _task_id;
    }

    public class TaskQueryDaily
    {
    }

    public class TaskQueryDailyVitalityRewards2
    {
    }

    public class TaskQueryMainLine
    {
    }

    public class TaskQueryStoreAchievementShow
    {
        public string _show_info;
    }
}
