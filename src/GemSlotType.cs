/// <summary>
/// Gem slot colours valued one to five, matching GemType colour for colour.
/// </summary>
public enum GemSlotType
{
    Green = 1,
    Blue = 2,
    Purple = 3,
    Orange = 4,
    Red = 5
}
