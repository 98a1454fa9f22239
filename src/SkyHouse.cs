/*
 * Building type that only passes its data to UnStableBuilding.
 */
using UnityEngine;
using UniRx;

public class SkyHouse : UnStableBuilding
{
    public SkyHouse(BuildingData _data) : base(_data)
    {
    }
}
