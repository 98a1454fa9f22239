/// <summary>
/// 特定用途的关卡id。UGC基地的浏览编辑和UGC战斗用同一个关卡，由NewUGCDungeonStage.Mode区分。
/// </summary>
public enum DungeonID
{
    UGCEDITOR = EDungeonType.UGCMode
}
