/// <summary>
/// none sits last at 4, so a default TrapBaseType is baseTarget, not none.
/// </summary>
public enum TrapBaseType
{
    baseTarget,
    baseSelf,
    followSelf,
    followTarget,
    none

}
