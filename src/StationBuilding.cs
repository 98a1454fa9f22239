// 大本营CD建筑
using UniRx;

public class StationBuilding : UnStableBuilding
{
    public StationBuilding(BuildingData _buildingData)
        : base(_buildingData)
    {
        // The base constructor's level subscription has already invoked the overridden
        // OnBuildingLevelChange, because a ReactiveProperty emits its current value on subscribe.
        // stationable must be created here, before CheckStationable writes its Value.
        stationable = new ReactiveProperty<bool>(false);
        CheckStationable();

        // The finalizer detaches this handler.
        buildingData.BuildingStationStateChangeEvent += CheckStationable;
    }

    private RefProductBuildingRank productRankInfo;

    public ReactiveProperty<bool> stationable { get; private set; }

    ~StationBuilding()
    {
       buildingData.BuildingStationStateChangeEvent -= CheckStationable;
    }

    public override void OpenFunctionList()
    {
        // 可领取状态下
        // 点击建筑头上的领取按钮
        if (buildingData.stationState == BuildingStationState.Award)
        {
            mainCityModel.RequestGetStationReward(buildingData.buildingId, null);
            return;
        }

        base.OpenFunctionList();
    }

    //建筑升级后
    protected override void OnBuildingLevelChange(int _level)
    {
        base.OnBuildingLevelChange(_level);
        // Rank data is looked up only for levels above zero; at level 0 productRankInfo keeps its
        // previous value.
        if (buildingData.level.Value > 0) {
            int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
            productRankInfo = RefProductBuildingRank.GetRefData(key);
        }
    }

    private void CheckStationable()
    {
        if (buildingInfo.CanBeStationed)
        {
            switch (buildingData.stationState)
            {
                case BuildingStationState.Award:
                    stationable.Value = true;
                    break;
                case BuildingStationState.Vacant:
                    stationable.Value = BuildingStationBiz.CanStation(buildingData.buildingId);
                    break;
                case BuildingStationState.Stationing:
                    stationable.Value = false;
                    break;
            }
        }
        else
        {
            stationable.Value = false;
        }

        // The red dot shows when the building is unlocked and can either be stationed or be
        // upgraded.
        redpointState.Value = isUnLocked && (stationable.Value|| upgradable.Value);
    }
}
