
//水晶收集站的业务类
public class CrystalCollector : StationBuilding
{
    /// <summary>
    /// Passes the building data through to StationBuilding.
    /// </summary>
    public CrystalCollector(BuildingData _buildingData) : base(_buildingData)
    {
    }
}
