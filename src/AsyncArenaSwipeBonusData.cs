/// <summary>
/// 竞技场扫荡/排名奖励的一项：物品和数量
/// </summary>
public struct AsyncArenaSwipeBonusData
{
    public int mItemId;
    public int mItemNum;
}
