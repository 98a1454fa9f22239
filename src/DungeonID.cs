/// <summary>
/// 特殊地下城在 stagecfg 表中的 id：UGC 城堡编辑和 UGC 战斗用同一个场景行
/// </summary>
public enum DungeonID
{
    UGCEDITOR = EDungeonType.UGCMode,
}
