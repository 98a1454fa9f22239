/*
 * Works out the float island's rank records and its unlock counts from a BuildingData and keeps
 * them current as the building level changes. The constructor fills every value for the current
 * level and then subscribes to the level property, and OnLevelChange repeats the same lookups for
 * each new level. The finalizer disposes that subscription.
 */
using System;
using UniRx;
using UnityEngine;

public class FloatIslandInfoBiz : CatBizBase
{

    public FloatIslandInfoBiz(BuildingData _bData)
    {
        buildingData = _bData;
        buildingInfo = RefBuildingInfo.GetRefData(buildingData.buildingId);
        //刷新信息
        int rankKey = CatMathUtil.GetBuildingRankKey(buildingData.buildingId , buildingData.level.Value);
        buildingRankInfo = RefNormalBuildingRank.GetRefData(rankKey);
        floatIslandRankInfo = RefFloatIslandRank.GetRefData(buildingData.level.Value);
        cardUnLockCount = RefFloatIslandRank.CountUnLockedMonsterCard(buildingData.level.Value);
        // cardUnLockCount adds monster cards and global skills together, so it is more than the
        // monster card count alone.
        cardUnLockCount += RefFloatIslandRank.CountUnLockGlobalSkill(buildingData.level.Value);
        trapUnLockCount = RefFloatIslandRank.CountUnLockedTrap(buildingData.level.Value);
        // A ReactiveProperty emits its current value on subscribe, so OnLevelChange also runs once
        // right here and recomputes the values set above for the same level.
        levelSubscribe = buildingData.level.Subscribe(x => OnLevelChange(x));

    }
    //属性

    public BuildingData buildingData { get; private set; }

    public RefBuildingInfo buildingInfo { get; private set; }

    public RefNormalBuildingRank buildingRankInfo { get; private set; }

    public RefFloatIslandRank floatIslandRankInfo { get; private set; }

    public int cardUnLockCount { get; private set; }//战棋卡牌解锁数量

    public int trapUnLockCount { get; private set; }//战棋陷阱解锁数量

    //方法

    private void OnLevelChange(int _level)
    {
        int rankKey = CatMathUtil.GetBuildingRankKey(buildingData.buildingId , _level);
        buildingRankInfo = RefNormalBuildingRank.GetRefData(rankKey);
        floatIslandRankInfo = RefFloatIslandRank.GetRefData(_level);
        // This reads buildingData.level.Value and not _level. A UniRx ReactiveProperty stores the
        // new value before it notifies, so both are equal during the callback.
        cardUnLockCount = RefFloatIslandRank.CountUnLockedMonsterCard(buildingData.level.Value);
        cardUnLockCount += RefFloatIslandRank.CountUnLockGlobalSkill(buildingData.level.Value);
        trapUnLockCount = RefFloatIslandRank.CountUnLockedTrap(buildingData.level.Value);
    }

    //析构
    ~FloatIslandInfoBiz()
    {
        // The level subscription is disposed only here, when the finalizer runs.
        if (levelSubscribe != null)
        {
            levelSubscribe.Dispose();
        }
    }

    private IDisposable levelSubscribe;
}
