/// <summary>
/// Explicit 0 and 1, so a default value is Throw.
/// </summary>
public enum TrapAppearType
{
    Throw = 0,
    Chant = 1	
}
