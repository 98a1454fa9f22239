
/// <summary>
/// 当点击建筑后弹出的界面的所有业务
/// </summary>
public class BuildingViewBiz : CatBizBase
{
    public enum ViewType
    {
        None,
        Info,
        Station,
        Upgrade
    }

    public ViewType viewType { get; private set; }
    public StationBuilding building { get; private set; }
    public RefBuildingInfo buildingInfo { get; private set; }
    public BuildingData buildingData { get; private set; }

    public BuildingViewBiz(BuildingBase _building, ViewType _viewType)
    {
        // The cast throws InvalidCastException when the building is not a StationBuilding.
        building = (StationBuilding)_building;
        buildingData = _building.buildingData;
        viewType = _viewType;
        // Static config row for this building type, read from the building id.
        buildingInfo = RefBuildingInfo.GetRefData(buildingData.buildingId);
    }

    /// <summary>
    /// Each Open call builds a new business object over the same BuildingData. The caller holds and
    /// disposes it.
    /// </summary>
    public BuildingInfoBiz OpenInfo()
    {
        BuildingInfoBiz biz = new BuildingInfoBiz(buildingData);
        return biz;
    }

    public GeneralBuildingUpgradeBiz OpenUpgrade()
    {
        GeneralBuildingUpgradeBiz biz = new GeneralBuildingUpgradeBiz(buildingData);
        return biz;
    }

    public BuildingStationBiz OpenStation()
    {
        BuildingStationBiz biz = new BuildingStationBiz(buildingData);
        return biz;
    }

}
