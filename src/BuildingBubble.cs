/// <summary>
/// 建筑气泡类型，数值越小显示优先级越高；Flag 为比较的起始值
/// </summary>
public enum BuildingBubble
{
    UnLock,
    StationReward,
    LuckDraw,
    Mail,
    Activity,
    Flag
}
