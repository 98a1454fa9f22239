// 需要资源升级的建筑
using System.Collections.Generic;

using UnityEngine;
using UniRx;

public class UnStableBuilding : BuildingBase
{
    public UnStableBuilding(BuildingData _data) : base(_data)
    {
        upgradable = new ReactiveProperty<bool>(false);
        // ReactiveProperty emits its current value on subscribe, so OnBuildingLevelChange runs
        // once here, inside the constructor, before any subclass constructor body. After that it
        // runs again on each level change.
        _data.level.Subscribe(x => OnBuildingLevelChange(x));
    }

    public ReactiveProperty<bool> upgradable { get; private set; }
    protected RefNormalBuildingRank buildingRankInfo;

    private bool conditionTeamLv;
    private bool conditionLimitBuildingLv;
    private bool conditionGold;
    private bool conditionDiamond;
    private bool conditionCrystal;

    /// <summary>
    /// Holds the subscriptions tied to the current level's rank data; they are disposed and
    /// replaced whenever the level changes.
    /// </summary>
    private List<System.IDisposable> subscribe = new List<System.IDisposable>();

    ~UnStableBuilding()
    {

    }

    public override void OpenFunctionList()
    {
        base.OpenFunctionList();
    }

    //建筑升级后
    protected virtual void OnBuildingLevelChange(int _level)
    {
        // Disposes the previous level's subscriptions first so callbacks tied to the old rank data
        // stop firing.
        UGUITool.DisposeSubscribeList(subscribe);

        // At or beyond max level all flags become false, so CheckUpgradable yields false.
        if (_level >= buildingInfo.MaxLevel)
        {
            conditionTeamLv = conditionLimitBuildingLv = conditionGold = conditionDiamond = conditionCrystal = false;
            CheckUpgradable();
        }
        else
        {
            int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, _level);
            // buildingRankInfo must be assigned before the subscriptions below, because each
            // handler reads it.
            buildingRankInfo = RefNormalBuildingRank.GetRefData(key);

            // 资源判定
            subscribe.Add(buildingData.isUpgrading.Subscribe(x => OnUpgradingStateChange(x)));
            subscribe.Add(CharacterMgr.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x)));
            subscribe.Add(CurrencyMgr.Instance.GoldCount.Subscribe(x => OnGlodChange(x)));
            subscribe.Add(CurrencyMgr.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
            subscribe.Add(CurrencyMgr.Instance.CrystalCount.Subscribe(x => OnCrystalChange(x)));

            // Without a limiting building, conditionLimitBuildingLv is treated as met.
            if (buildingRankInfo.LimitBuildingId > 0)
            {
                BuildingData limitBuilding = mainCityModel.GetBuildingData((BuildingType)buildingRankInfo.LimitBuildingId);
                // The immediate emission sets conditionLimitBuildingLv from the limiting
                // building's current level, and later emissions keep it current.
                subscribe.Add(limitBuilding.level.Subscribe(x => OnLimitedBuildingLevelChange(x)));
            }
            else
            {
                conditionLimitBuildingLv = true;
                CheckUpgradable();
            }
        }
    }

    private void OnUpgradingStateChange(bool _isUpgrading)
    {
        CheckUpgradable();
    }

    private void OnTeamLevelChange(int _level)
    {
        // Example: TeamLevelNeed 12 with team level 11 gives false, and with level 12 gives true.
        conditionTeamLv = _level >= buildingRankInfo.TeamLevelNeed;

        CheckUpgradable();
    }

    private void OnLimitedBuildingLevelChange(int _level)
    {
        conditionLimitBuildingLv = _level >= buildingRankInfo.LimitBuildingLevel;

        CheckUpgradable();
    }

    private void OnGlodChange(int _count)
    {
        conditionGold = _count >= buildingRankInfo.GoldCost;

        CheckUpgradable();
    }

    private void OnDiamondChange(int _count)
    {
        conditionDiamond = _count >= buildingRankInfo.DiamondCost;

        CheckUpgradable();
    }

    private void OnCrystalChange(int _count)
    {
        conditionCrystal = _count >= buildingRankInfo.CrystalCost;

        CheckUpgradable();
    }

    private void CheckUpgradable()
    {
        bool conditionMaxLv = buildingData.level.Value >= buildingInfo.MaxLevel;
        bool conditionRes = conditionGold && conditionDiamond && conditionCrystal;
       
        // All conditions must hold: not upgrading, below max level, team level met, limit-building
        // level met, and enough gold, diamond and crystal. A single currency short, e.g. 90 gold
        // against a GoldCost of 100, makes it false.
        upgradable.Value = !buildingData.isUpgrading.Value && !conditionMaxLv && conditionTeamLv && conditionLimitBuildingLv && conditionRes;
        redpointState.Value = isUnLocked && upgradable.Value;
    }

}
