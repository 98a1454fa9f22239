/// <summary>
/// Hero training tiers None, Normal, Advanced and Extreme, zero to three.
/// </summary>
public enum HeroTrainType
{
    None,
    Normal,
    Advanced,
    Extreme
}
