/// <summary>
/// Gem colours one to five; with no zero member, a default value matches none of them.
/// </summary>
public enum GemType
{
    Green = 1,
    Blue = 2,
    Purple = 3,
    Orange = 4,
    Red = 5,
}
