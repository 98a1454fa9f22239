/// <summary>
/// The dungeon stage of a UGC castle battle: a dungeon whose map, buildings and monster cards come
/// from the UGC map, run by NewUGCBattleManager.
/// </summary>
public class NewUGCDungeonStage : DungeonStage
{
}
