/// <summary>
/// Hero panel sections that can show a red point, numbered zero to six.
/// </summary>
public enum HeroRedPointType
{
    HeroSkill,
    HeroInfo,
    HeroEquip,
    HeroUniqueWeapons,
    HeroRune,
    HeroTrain,
    HeroBreak
}
