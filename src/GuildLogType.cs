/// <summary>
/// 公会日志类型（与 RefGuildLog 的 LogTypeID 对应）：任命为会长、副会长、精英、成员
/// </summary>
public enum GuildLogType
{
    AppointToGL = 1,
    AppointToVGL = 2,
    AppointToEL = 3,
    AppointToML = 4,
}
