/// <summary>
/// Gathers what a building info view needs for one building: its saved data, its static info, the
/// rank row for its level and the attribute rows for its current and next point level. The rows are
/// looked up once in the constructor, while point, pointLevel and IsMaxLevel read the BuildingData
/// live.
/// </summary>
public class BuildingInfoBiz : CatBizBase 
{
    public BuildingInfoBiz(BuildingData _data)
    { 
        buildingData = _data;
        buildingInfo = RefBuildingInfo.GetRefData(_data.buildingId);
        rankInfo = RefNormalBuildingRank.GetRefData(buildingData.buildingId, buildingData.level.Value);

        buildingAttribute = RefBuildingAttribute.GetRefdata(buildingData.buildingId, buildingData.pointLevel);

        RefBuildingAttribute highPointRef = RefBuildingAttribute.GetHighestPointRefdataByBuildingId(buildingData.buildingId);
        maxPointLevel = highPointRef.pointLevel;

        // Treats attribute row ids as consecutive and clamps the next id into [current, highest],
        // so the top row's next row is itself: id 205 with highest 210 gives 206, and id 210 gives
        // 210.
        int nextRefId = UnityEngine.Mathf.Clamp(buildingAttribute.id + 1, buildingAttribute.id, highPointRef.id);
        buildingAttributeNext = RefBuildingAttribute.GetRefdata(nextRefId);
    }

    public BuildingData buildingData { get; private set; }
    public RefBuildingInfo buildingInfo { get; private set; }
    public RefNormalBuildingRank rankInfo { get; private set; }

    public RefBuildingAttribute buildingAttribute { get; private set; }
    public RefBuildingAttribute buildingAttributeNext { get; private set; }

    public int point
    {
        get { return buildingData != null ? buildingData.point : 0; }
    }

    public int pointLevel
    {
        get { return buildingData != null ? buildingData.pointLevel : 0; }
    }

    public int maxPointLevel { get; private set; }

    public bool IsMaxLevel
    {
        // Uses the level read live, unlike rankInfo, which keeps the level from construction.
        get { return buildingData.level.Value >= buildingInfo.MaxLevel; }
    }

    ~BuildingInfoBiz()
    {
    }
}
