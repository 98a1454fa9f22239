/// <summary>
/// Starts at 1 (UnLimit), so a zero limit names no member.
/// </summary>
public enum GoodBuyLimit
{
    UnLimit =1 ,            // 无限制
    DailyCountLimit,        // 每日限制次数
    ArenaResetable,         // 竞技场每天限制购买次数
    OnlyOnce                // 只购买一次
}
