/*
 * Declares this building as an UnStableBuilding with no members beyond its constructor.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 行会
/// </summary>
public class BeastAssociation : UnStableBuilding
{
    public BeastAssociation(BuildingData _data)
        : base(_data)
    {
    }
}
