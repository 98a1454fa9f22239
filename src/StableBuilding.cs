// 有CD，不能升级的建筑
using UniRx;

public class StableBuilding: BuildingBase
{
    /// <summary>
    /// Hands the data to the base constructor and adds no behaviour.
    /// </summary>
    public StableBuilding(BuildingData _data): base(_data)
    {
        
    }
}
