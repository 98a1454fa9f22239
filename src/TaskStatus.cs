/// <summary>
/// 活动任务状态：1 未完成，2 可领奖，3 已领奖
/// </summary>
public enum TaskStatus
{
    NotReward = 1,
    CanReward = 2,
    Rewarded = 3,
}
