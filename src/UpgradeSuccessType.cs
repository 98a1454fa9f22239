/// <summary>
/// Zero-based upgrade kinds, so StarLevel is 0 and the default.
/// </summary>
public enum UpgradeSuccessType
{
    StarLevel,
    RankLevel,
    PhaseLevel,
    BreakLevel
}
