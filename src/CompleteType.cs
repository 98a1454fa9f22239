/// <summary>
/// Dungeon completion conditions, from None at zero to SurvivalMode at ten.
/// </summary>
public enum CompleteType
{
    None,
    KillBoss,
    KillMonster,
    KillSpecifiedMonster,
    DefenceMode,
    ProtectMode,
    SiegeMode,
    EscapeMode,
    InterceptMode,
    RescueMode,
    SurvivalMode,
}
