/// <summary>
/// The option of a unit's boss-show event.
/// </summary>
public enum BossShowOptionType
{
    None = 0,
}
