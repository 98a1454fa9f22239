/// <summary>
/// Zero-based trap effect kinds from Buff at 0 to IntervalHurt at 4.
/// </summary>
public enum StageTrapType
{
    Buff,
    Dot,
    Shield,
    Shoot,
    IntervalHurt
}
