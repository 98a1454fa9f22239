/// <summary>
/// UGC地图模型持有的BoUGCItem种类
/// </summary>
public enum BoUGCItemType
{
    // 玩家自己
    ME,
    // 当前对手
    CurOpponent,
    // 浮岛阵营卡组
    UGCCard_Island,
    // 陆地阵营卡组
    UGCCard_Land
}
