
// 建筑解锁业务类
public class BuildingUnlockBiz : CatBizBase
{
    /// <summary>
    /// The building record, kept by reference.
    /// </summary>
    public BuildingData Data { get; private set; }

    private RefNormalBuildingRank rankInfo;

    public BuildingUnlockBiz(BuildingData _data)
    {
        Data = _data;
        // The rank row is looked up once, for the level at construction time.
        rankInfo = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(Data.buildingId, Data.level.Value));
    }

    // 处于等待解锁的状态
    public bool IsWaitForUnLock
    {
        get
        {
            // A level above zero means the building is already unlocked.
            if (Data.level.Value > 0)
                return false;

            // 当前主角等级
            return CharacterMgr.Instance.TeamLevel.Value >= rankInfo.TeamLevelNeed;
        }
    }
}
