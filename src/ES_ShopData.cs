public enum ShopType
{
	None = -1,
	ReputationShop = 3,	//声望商店
	ConvenientBuyShop = 4,	//便捷购买商店
	MysteryShop = 5,	//神秘商店
	UGCShop = 6, //领地商店
	WelfareShop = 7, //福利商店
    DuelistShop = 8, //排位商店
    TowerShop = 9,   // 试炼商店
	GuildShop = 10, //公会商店
}

public enum ShopCondType
{
	/// <summary>
	/// None is 1 and RankNeed is 2, so zero matches no member.
	/// </summary>
	None = 1,
	RankNeed,	//声望等级需求
}

public enum ShopPriceType
{
	PriceConst,	//固定值
	ChangeByBuyTimes, //根据购买次数变化
	ProbabilityChange, //概率变化
}
