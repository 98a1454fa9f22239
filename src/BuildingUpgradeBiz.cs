/*
 * Works out whether one building can be upgraded and sends the upgrade requests. Five reactive
 * flags hold the conditions: team level, the level of a required other building, gold, diamonds
 * and crystals. A subscription to the building's level reloads the rank rows on each level change
 * and re-subscribes to the three currencies. Because UniRx ReactiveProperty sends its current
 * value when subscribed, every flag is filled in during construction. CheckUpgradable turns the
 * flags into an error id. RequestUpGrade sends a normal upgrade request, or, while some building
 * is already upgrading, asks to fast-finish that one.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class BuildingUpgradeBiz : CatBizBase
{
    public BuildingData buildingData { get; private set; }
    public RefBuildingInfo buildingInfo { get; private set; }
    public RefNormalBuildingRank rankInfo { get; private set; }
    public RefNormalBuildingRank nextRankInfo { get; private set; }
    public RefNormalBuildingRank maxRankInfo { get; private set; }

    public ReactiveProperty<bool> upGradeCondition01 { get; private set; }
    public ReactiveProperty<bool> upGradeCondition02 { get; private set; }
    public ReactiveProperty<bool> upGradeCondition03 { get; private set; }
    public ReactiveProperty<bool> upGradeCondition04 { get; private set; }
    public ReactiveProperty<bool> upGradeCondition05 { get; private set; }
    /// <summary>
    /// Clamped to [1, MaxLevel]: level 0 gives 1, and a building at MaxLevel gets MaxLevel rather
    /// than MaxLevel + 1.
    /// </summary>
    public int NextLevel { get { return UnityEngine.Mathf.Clamp(buildingData.level.Value + 1, 1, buildingInfo.MaxLevel); } }

    private Action upGradeCallBack;
    private Action fastUpgradeCallBack;
    private IMainCityData mainCityData;
    private IMainCityNetWork mainCityNet;
    /// <summary>
    /// Currency subscriptions for the current level, released on each level change and on dispose.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    public BuildingUpgradeBiz(BuildingData _data)
    {
        buildingData = _data;
        mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        mainCityNet = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();
        buildingInfo = RefBuildingInfo.GetRefData(buildingData.buildingId);
        int maxRankKey = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingInfo.MaxLevel);
        maxRankInfo = RefNormalBuildingRank.GetRefData(maxRankKey);
        upGradeCondition01 = new ReactiveProperty<bool>(false);
        upGradeCondition02 = new ReactiveProperty<bool>(false);
        upGradeCondition03 = new ReactiveProperty<bool>(false);
        upGradeCondition04 = new ReactiveProperty<bool>(false);
        upGradeCondition05 = new ReactiveProperty<bool>(false);
        // Fires at once with the current level, which sets rankInfo, nextRankInfo and all five
        // flags.
        buildingData.level.Subscribe(x => OnBuildingLevelChange(x));
    }

    /// <summary>
    /// The flags are checked in order, and the first one that fails sets the error id: 1 for team
    /// level, 2 for the required building, 3 for gold, 4 for diamonds, 5 for crystals. The id is 0
    /// and the result true only when all five pass.
    /// </summary>
    public bool CheckUpgradable(out int _errorId)
    {
        bool isUpgradable = true;
        _errorId = 0;
        if (!upGradeCondition01.Value)
        {
            _errorId = 1;
            isUpgradable = false;
        }
        else if (!upGradeCondition02.Value)
        {
            _errorId = 2;
            isUpgradable = false;
        }
        else if (!upGradeCondition03.Value)
        {
            _errorId = 3;
            isUpgradable = false;
        }
        else if (!upGradeCondition04.Value)
        {
            _errorId = 4;
            isUpgradable = false;
        }
        else if (!upGradeCondition05.Value)
        {
            _errorId = 5;
            isUpgradable = false;
        }
        return isUpgradable;
    }

    public void RequestUpGrade(Action _callBack)
    {
        BuildingData data = null;
        // The upgrading building may be a different one. In that case the dialog offers to
        // fast-finish that building, and _callBack is not stored or invoked.
        if (mainCityData.TryGetUpgradingBuilding(out data))
        {
            RefBuildingInfo info = RefBuildingInfo.GetRefData(data.buildingId);
            Action tempFastUpgradeCallBack = () =>
            {
                // Reads the level when the tip is shown, which is after the fast upgrade has
                // already raised it.
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeSucceedTip", GameMessage.GetLang(info.Name), data.level.Value));
            };
            int fastCost = CalCulateFastUpGradeCost(data.buildingId);
            // A cost of zero, meaning 300 s or less remaining, picks the free wording and passes
            // no cost lists to the dialog.
            bool isFast = fastCost == 0;
            string confirmTip = string.Empty;
            if (isFast) confirmTip = GameMessage.GetLang("BuildingFastUpGradeFreeTip", GameMessage.GetLang(info.Name));
            else confirmTip = GameMessage.GetLang("BuildingFastUpGradeTip", GameMessage.GetLang(info.Name));
            GameMessage.CostConfirmCancelBox(confirmTip, () => { }, () =>
            {
                RequestFastUpGrade(data.buildingId, tempFastUpgradeCallBack);
            }, isFast ? null : new List<int>() { 1 }, isFast ? null : new List<int>() { fastCost });
        }
        else
        {
            // Only the latest callback is kept, so a second request overwrites a pending one.
            upGradeCallBack = _callBack;
            mainCityNet.RequestBuildingUpgrade((ushort)buildingData.buildingId, OnBuildingUpgradeCallBack);
        }

    }

    public void RequestFastUpGrade(int _buildingId, Action _callBack)
    {
        // Held in a field, so only the latest pending fast-upgrade callback is invoked.
        fastUpgradeCallBack = _callBack;
        mainCityNet.RequestFastBuildingUpgrade((ushort)_buildingId, FastUpgradeCallBack);
    }

    public int CalCulateFastUpGradeCost(int _buildingId)
    {
        int cost = 0;
        // The cost multiplier comes from general config and falls back to 1.
        float factor = RefGeneral.GetFloatValue("BuildingUpgradeCostFactor", 1);
        int leftTime = mainCityData.GetBuildingData((BuildingType)_buildingId).upGradeRemainTime.Value;
        // The remaining time is split into tiers whose formulas meet at the edges, with factor 1:
        // 300 s gives 0; 1800 s gives 3 + (30 - 5) / 3.1 = 11.06, so 11; 3600 s gives 20.74, so
        // 20; 86400 s gives 20 + 23 × 10 = 250, where the day tier begins. The int cast truncates.
        if (leftTime <= 300)
        {
            cost = 0;
        }
        else if (leftTime <= 3600) //<1h
        {
            cost = (int)((3 + (leftTime / 60f - 5) / 3.1f) * factor);
        }
        else if (leftTime <= 24 * 3600) //<1d
        {
            cost = (int)((20 + (leftTime / 3600f - 1) * 10) * factor);
        }
        else //>1d
        {
            cost = (int)((250 + (leftTime / 86400f - 1) * 130) * factor);
        }
        return cost;
    }

    private void OnBuildingUpgradeCallBack()
    {
        if (upGradeCallBack != null)
        {
            upGradeCallBack();
        }
    }

    private void FastUpgradeCallBack(int _buildingId, int _level)
    {
        // Broadcasts completion itself, since the fast path finishes the upgrade immediately.
        MsgSender.SendMsg(SendType.BuildingUpgradeComplete, _buildingId);
        if (fastUpgradeCallBack != null)
        {
            fastUpgradeCallBack();
        }
    }

    private void OnBuildingLevelChange(int _level)
    {
        // 重新计算建筑升级条件
        int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
        // The current-level row holds the requirements checked below; a missing required building
        // counts as level 1.
        rankInfo = RefNormalBuildingRank.GetRefData(key);
        int nextKey = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, NextLevel);
        nextRankInfo = RefNormalBuildingRank.GetRefData(nextKey);
        BuildingData limitBuildingData = mainCityData.GetBuildingData((BuildingType)rankInfo.LimitBuildingId);
        int limitLevel = limitBuildingData == null ? 1 : limitBuildingData.level.Value;

        // The old currency subscriptions are dropped before new ones are made. Otherwise handlers
        // would pile up and compare against stale costs.
        UGUITool.DisposeSubscribeList(subscribe);
        // Team level and required-building level are only checked on a level change, not when they
        // change later.
        upGradeCondition01.Value = CharacterMgr.Instance.TeamLevel.Value >= rankInfo.TeamLevelNeed ? true : false;
        upGradeCondition02.Value = limitLevel >= rankInfo.LimitBuildingLevel ? true : false;
        // Each new subscription fires immediately and sets flags 3–5 against the new costs.
        subscribe.Add(CurrencyMgr.Instance.GoldCount.Subscribe(x => OnGlodCountChange(x)));
        subscribe.Add(CurrencyMgr.Instance.DiamondCount.Subscribe(x => OnDiamondCountChange(x)));
        subscribe.Add(CurrencyMgr.Instance.CrystalCount.Subscribe(x => OnCrystalCountChange(x)));
    }

    private void OnGlodCountChange(int _count)
    {
        if (_count >= rankInfo.GoldCost)
        {
            upGradeCondition03.Value = true;
        }
        else
        {
            upGradeCondition03.Value = false;
        }
    }

    private void OnDiamondCountChange(int _count)
    {
        if (_count >= rankInfo.DiamondCost)
        {
            upGradeCondition04.Value = true;
        }
        else
        {
            upGradeCondition04.Value = false;
        }
    }

    private void OnCrystalCountChange(int _count)
    {
        if (_count >= rankInfo.CrystalCost)
        {
            upGradeCondition05.Value = true;
        }
        else
        {
            upGradeCondition05.Value = false;
        }
    }


    protected override void OnDispose()
    {
        base.OnDispose();
        // Releases the currency subscriptions for the current level.
        UGUITool.DisposeSubscribeList(subscribe);
    }

}
