/// <summary>
/// 营地中的一个建筑位：位置id和摆在上面的建筑(空位为null)。
/// </summary>
public class CampUnitData
{
    /// <summary>
    /// Identifies this slot within the camp. Both fields are public and can be reassigned after
    /// construction.
    /// </summary>
    public int mPosId;
    public CampBuildingData mBuilding;

    public CampUnitData(int _posId, CampBuildingData _building)
    {
        mPosId = _posId;
        mBuilding = _building;
    }
}
