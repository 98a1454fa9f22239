/// <summary>
/// The kinds of activity mission the Lua side asks UtilGame.GoMissionForType to jump to, by number
/// from 1 in this order.
/// </summary>
public enum ActivityMissionType
{
    NormalLevel = 1,
    EliteLevel,
    HeroTry,
    EquipUpgrade,
    HeroBreak,
    PyxUpgrade,
    UgcCardUpgrade,
    Boss,
    Arena,
    Trial,
    Tower,
    UgcChallenge,
    DuelWin,
    DiamondSummon,
    SummonScore,
    PyxCompound,
    EquipCompound
}
