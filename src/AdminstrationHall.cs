/*
 * Declares this hall as a StationBuilding that adds nothing to its base.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 行政大厅
/// </summary>
public class AdminstrationHall : StationBuilding
{
    public AdminstrationHall(BuildingData _bData)
        : base(_bData)
    {
    }
}
