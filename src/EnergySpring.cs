
//法力泉水的业务类
public class EnergySpring : StationBuilding
{
    /// <summary>
    /// Passes the building data through to StationBuilding.
    /// </summary>
    public EnergySpring(BuildingData _bData) : base(_bData) { }
}
