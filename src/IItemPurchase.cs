/// <summary>
/// 道具购买的统一接口（供购买弹出框使用）
/// </summary>
public interface IItemPurchase
{
    // 购买
    void Purchase(int itemNum);
}
