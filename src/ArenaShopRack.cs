/// <summary>
/// 竞技场商店的货架：声望商店和奖励（排名兑换）商店
/// </summary>
public enum ArenaShopRack
{
    NormalShop,
    BonusShop,
}
