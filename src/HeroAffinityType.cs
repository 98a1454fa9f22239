/// <summary>
/// fight aliases hero, so both equal zero, while pyx is one.
/// </summary>
public enum HeroAffinityType
{
    hero = 0,
    pyx = 1,
    // 与英雄羁绊（同战）
    fight = hero
}
