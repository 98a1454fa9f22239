/*
 * Holds a prepared list of station random rewards, together with the building and the rank row for
 * its current level, for a reward view to read.
 */
using System.Collections.Generic;

public class BuildingStationRandomRewardBiz : CatBizBase    
{
    public BuildingStationRandomRewardBiz(List<BuildingStationBiz.RandomRewardStruct> _rewardList, BuildingData _buildingData)
    {
        rewardList = _rewardList;
        buildingData = _buildingData;

        int rankKeyID = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
        rankInfo = RefNormalBuildingRank.GetRefData(rankKeyID);
    }
    
    public BuildingData buildingData { get; private set; }
    public int point
    {
        get { return buildingData.point; }
    }
    public RefNormalBuildingRank rankInfo
    {
        get;
        private set;
    }

    public List<BuildingStationBiz.RandomRewardStruct> rewardList;

    public List<BuildingStationBiz.RandomRewardStruct> GetRewardList()
    {
        // Returns the stored list itself, not a copy, so edits by the caller change this object's
        // rewardList.
        return rewardList;
    }
}
