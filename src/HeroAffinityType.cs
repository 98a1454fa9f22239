/// <summary>
/// hero is 0 and is the default; pyx is 1.
/// </summary>
public enum HeroAffinityType
{
    hero = 0,
    pyx = 1
}
