/// <summary>
/// A unit's arm: land or air, and melee, siege or ranged.
/// </summary>
public enum ArmsType
{
    LandMeele = 0,
    LandSiege,
    LandRange,
    FlyMeele,
    FlyRange,
    FlySiege,
}
