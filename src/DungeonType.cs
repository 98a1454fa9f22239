/// <summary>
/// Obsolete list of six dungeon modes; any reference to it raises an obsolete warning.
/// </summary>
[System.Obsolete("这个类型和EDungeonType重复，废弃")]
public enum DungeonType
{
    None,
    SinglePlayer,
    MultiPlayer,
    AsyncBattle,
    UGCMode,
    Tower
}
