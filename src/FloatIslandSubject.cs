/*
 * Opens the floating island view for a building. It reads the trap and card score levels from the
 * player's own UGC item and builds a FloatIslandViewBiz with them. It points the main city view at
 * the building on MainStage, then opens FloatIslandViewWin either way.
 */
using BuildingShow;

public class FloatIslandSubject : IBuildingHandle, IFloatIsland
{
    //IFloatIsland  飘浮之岛
    public FloatIslandSubject()
    {

    }

    public void Execute(BuildingBase _building)        //  飘浮之岛
    {
        //UGC陷阱 卡牌等级
        BoUGCItem boUGCItem = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);

        // Both levels are read into plain ints here, so the view biz gets their values at this
        // moment.
        int trapScoreLevel = boUGCItem.mTrapScoreLevel.Value;
        int cardScoreLevel = boUGCItem.mCardScoreLevel.Value;

        FloatIslandViewBiz biz = new FloatIslandViewBiz(_building, FloatIslandViewBiz.ViewType.None,trapScoreLevel,cardScoreLevel);
        MainStage ms = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (ms != null)
        {
            ms.MainCityPresent.LookAtBuilding((BuildingType)_building.buildingData.buildingId, null);
        }
        Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandViewWin", biz);
    }
}
