// 战争学院
using UnityEngine.EventSystems;


using UniRx;

public class WarCollege : UnStableBuilding
{
    /// <summary>
    /// Inherits UnStableBuilding's upgrade-condition tracking unchanged.
    /// </summary>
    public WarCollege(BuildingData _data):base(_data)
    {

    }
}
