/*
 * Building type that only passes its data to UnStableBuilding.
 */
using UnityEngine;
using UniRx;
/// <summary>
/// 排行榜.
/// </summary>
public class Rank : UnStableBuilding
{
    public Rank(BuildingData _bData) : base(_bData)
    {
    }
}
