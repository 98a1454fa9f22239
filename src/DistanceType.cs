/// <summary>
/// Target choice by distance or by absolute or scaled HP, with None first.
/// </summary>
public enum DistanceType
{
    None,
    DistanceFarthest,
    DistanceNear,
    HpMax,
    HpMin,
    HpMaxScale,
    HpMinScale,
}
