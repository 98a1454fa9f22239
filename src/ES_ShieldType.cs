/// <summary>
/// Two zero-based enums naming shield base stats and shield kinds.
/// </summary>
public enum ShieldLifeBase
{
    phyAtk,
    magAtk,
    phyDef,
    magDef,
    hpMax
}

public enum ShieldType
{
    phy,
    mag,
    sArm,
    phyMag,
    hit
}
