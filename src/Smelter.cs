/*
 * Building type that only passes its data to UnStableBuilding.
 */
using UnityEngine;
using UniRx;

public class Smelter : UnStableBuilding
{
    public Smelter(BuildingData _bData)
        : base(_bData)
    {
    }
}
