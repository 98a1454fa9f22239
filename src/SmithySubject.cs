/*
 * Closes ResourceWin and MainWin, then opens SmelterViewWin, the same steps as the smelter; the
 * building is unused.
 */
using BuildingShow;

public class SmithySubject : IBuildingHandle, ISmithy
{
    public SmithySubject()
    {

    }

    public void Execute(BuildingBase _building)
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("SmelterViewWin");
    }
}
