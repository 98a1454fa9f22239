/*
 * Opens the luck draw window for a building, with a biz built from the current luck draw data.
 */
using BuildingShow;

public class LuckDrawSubject : IBuildingHandle, ILuckDraw
{
    public LuckDrawSubject()
    {

    }

    public void Execute(BuildingBase _building)
    {
        ILuckDrawData drawData = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        ILuckDrawNetwork drawNetwork = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawNetwork>();
        LuckDrawBiz biz = new LuckDrawBiz(drawData.GetLuckDrawData());

        MainStage ms = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (ms != null)
        {
            // The window opens and the shadow strength drops to 0 only inside this callback, so
            // nothing opens when the stage is not MainStage.
            ms.MainCityPresent.LookAtBuilding((BuildingType)_building.buildingData.buildingId, delegate
            {
                Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", biz);
                SingletonMonoBehaviour<CityWeatherManager>.Instance.SetShadowStrength(0);
            });
        }
    }
}
