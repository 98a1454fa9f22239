/*
 * Handles the crystal collector by wrapping the building in a BuildingViewBiz, pointing the main
 * city view at it on MainStage, and opening BuildingViewWin either way.
 */
using BuildingShow;

public class CrystalCollectSubject : IBuildingHandle, ICrystalCollector
{
    public CrystalCollectSubject()
    {

    }

    public void Execute(BuildingBase _building)
    {
        BuildingViewBiz biz = new BuildingViewBiz(_building, BuildingViewBiz.ViewType.None);
        MainStage ms = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (ms != null)
        {
            ms.MainCityPresent.LookAtBuilding((BuildingType)_building.buildingData.buildingId, null);
        }
        Singleton<UIWindowController>.Instance.OpenWindow("BuildingViewWin", biz);
    }
}
