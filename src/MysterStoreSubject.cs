/*
 * Opens the general shop in mystery shop mode and ignores the building argument.
 */
using BuildingShow;

/// <summary>
/// 神秘商店
/// </summary>
public class MysterStoreSubject : IBuildingHandle, IMysteryStore
{
    public MysterStoreSubject()
	{
		
	}

    public void Execute(BuildingBase _building)
    {
        GeneralShopBiz.OpenGeneraShop(ShopType.MysteryShop, null, null);
    }
}
