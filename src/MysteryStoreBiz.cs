/*
 * Holds two biz classes: MysteryStoreBiz takes a building and keeps nothing, while
 * MysteryStoreViewBiz serves a building view. The view biz casts the building to MysteryStore, so
 * any other building type throws InvalidCastException. It caches the building's data and reference
 * info, returns a new info or upgrade biz on each call, and opens the general shop in mystery
 * mode.
 */
using UniRx;
using NetClient;

/// <summary>
/// 神秘酒馆逻辑层.
/// </summary>
public class MysteryStoreBiz 
{
    public MysteryStoreBiz(BuildingBase _building)
    {
    }
}

public class MysteryStoreViewBiz : CatBizBase
{
    /// <summary>
    /// Only records which view the caller asked for; nothing shown branches on it.
    /// </summary>
    public enum ViewType
    {
        None,
        Info,
        Upgrade,
        Mystery,
    }
    
    public ViewType VType { get; private set; }
    public MysteryStore Building { get; private set; }
    public BuildingData BData { get; private set; }
    public RefBuildingInfo BuildingInfo { get; private set; }

    private MainCityModel mainCityModel;
    private IShopData shopData;
    
    public MysteryStoreViewBiz(BuildingBase _building,ViewType _viewType)
    {
        Building = (MysteryStore)_building;
        VType = _viewType;
        
        BData = Building.buildingData;
        BuildingInfo = RefBuildingInfo.GetRefData(BData.buildingId);

        mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
    }

    protected override void OnDispose() 
    {
        base.OnDispose();
    }
    
    /// <summary>
    /// 打开基本信息.
    /// </summary>
    public BuildingInfoBiz OpenInfo()
    {
        BuildingInfoBiz _bibz = new BuildingInfoBiz(BData);
        return _bibz;
    }

    /// <summary>
    /// 打开升级视图.
    /// </summary>
    public BuildingUpgradeBiz OpenUpgrade()
    {
        BuildingUpgradeBiz _buBiz = new BuildingUpgradeBiz(BData);
        return _buBiz;
    }

    /// <summary>
    /// 打开神秘店.
    /// </summary>
    public void OpenMysterStore()
    {
        GeneralShopBiz.OpenGeneraShop(ShopType.MysteryShop);
    }
}
