/// <summary>
/// 公会日志里的任命类型，与任命后的职位（GuildJob）同号。
/// </summary>
public enum GuildLogType
{
    AppointToGL = 1,//任命为会长
    AppointToVGL = 2,//任命为副会长
    AppointToEL = 3,//任命为精英
    AppointToML = 4,//任命为普通成员
}
