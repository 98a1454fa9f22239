/// <summary>
/// 营地里玩家拥有的一种建筑(总部、兵营或陷阱)及其数量和等级。
/// </summary>
public class CampBuildingData : UGCBuildingData
{
    /// <summary>
    /// Adds nothing of its own; every argument goes straight to the UGCBuildingData constructor in
    /// the same order.
    /// </summary>
    public CampBuildingData(BuildType _buildType, int _buildingClass, int _num, int _level) : base(_buildType, _buildingClass, _num, _level)
    {
    }
}
