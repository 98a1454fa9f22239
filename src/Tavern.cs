// 酒馆
using UniRx;

public class Tavern : UnStableBuilding
{

    /// <summary>
    /// Inherits UnStableBuilding's upgrade-condition tracking unchanged.
    /// </summary>
    public Tavern(BuildingData _data) : base(_data)
    {

    }
}
