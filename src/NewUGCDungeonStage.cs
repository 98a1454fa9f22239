/// <summary>
/// The dungeon stage of a UGC castle battle: a dungeon whose map, buildings and monster cards come
/// from the UGC map, run by NewUGCBattleManager.
/// </summary>
public class NewUGCDungeonStage : DungeonStage
{
    /// <summary>
    /// 进入UGC场景的方式：浏览基地，或掠夺(与其他玩家对战)
    /// </summary>
    public enum StageMode
    {
        View,
        Rob
    }

    /// <summary>
    /// 玩家对战即掠夺其他玩家的基地
    /// </summary>
    public static class EMode
    {
        public const StageMode PlayerBattle = StageMode.Rob;
    }

    public static StageMode Mode = StageMode.View;

    /// <summary>
    /// 新手引导进行到的阶段，引导地图按它加载
    /// </summary>
    public static int CurrentGuidePhase = 0;

    /// <summary>
    /// 换完队伍回到已开始的战斗
    /// </summary>
    public void ContinueFight()
    {
        NewUGCBattleManager battleMgr = BattleMgr as NewUGCBattleManager;
        if (battleMgr != null && battleMgr.battlePhase != NewUGCBattleManager.BattlePhase.Over)
        {
            battleMgr.StartFight();
        }
    }
}
