/// <summary>
/// The systems that open with the team level, by their id in the function-open table
/// (RefFunctionOpen).
/// </summary>
public enum FunctionOpen
{
    HeroRune = 3,
    HeroLevelUp = 4,
    EquipStrength = 7,
    Equip = 8,
    Rafflearena = 13,
    HeroBreakUp = 19,
    MysteryShop = 20,
    Smelter = 21,
    EquipRefine = 25,
    Bosses = 28,
    HeroTraining = 33,
    HeroSkillTraining = 34,
    Tower = 35,
    TrialSystem = 36,
    UniqueEquip = 37,
    DailyQuest = 40,
    Achievement = 42,
    Duelist = 44,
    Rob = 45,
    EquipStarUp = 46,
    GuildShop = 49,
}
