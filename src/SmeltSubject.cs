/*
 * Closes ResourceWin and MainWin, then opens SmelterViewWin; the building argument is not used.
 */
using BuildingShow;

public class SmeltSubject : IBuildingHandle, ISmelt
{
    public SmeltSubject()
    {

    }

    public void Execute(BuildingBase _building)        // 冶炼厂
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("SmelterViewWin");
    }
}
