/// <summary>
/// 物品模块的常量
/// </summary>
public static class ItemModule
{
    /// <summary>
    /// 便捷购买商店中的商品ID
    /// </summary>
    public static class BoPurchase
    {
        /// <summary>
        /// 体力
        /// </summary>
        public const int GameStamina = 4003;
    }
}
