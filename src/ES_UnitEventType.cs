/// <summary>
/// Zero-based enums for unit event kinds and trigger kinds.
/// </summary>
public enum UnitEventType
{
    ChangeTimeShift,
    SummonMonster,
    BossShow,
    DeathSummon,
    SceneBuff
}

public enum UnitTrigger
{
    None,
    GenerateMonster,
    DropItem
}
