/*
 * Handles the administration hall by wrapping the building in a BuildingViewBiz with no view type,
 * pointing the main city view at it when the stage is MainStage, and opening BuildingViewWin
 * either way.
 */
using BuildingShow;

public class AdministrationHallSubject : IBuildingHandle, IAdministrationHall
{
    public AdministrationHallSubject()
    {

    }

    public void Execute(BuildingBase _building)        //  管理指挥中心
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
