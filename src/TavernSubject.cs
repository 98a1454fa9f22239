/*
 * Shows the localized CoomingSoon tip for the recruiting hall; the building argument is not used.
 */
using BuildingShow;

/// <summary>
///   招募处
/// </summary>
public class TavernSubject : IBuildingHandle, ITavern
{
    public TavernSubject()
    {

    }

    public void Execute(BuildingBase _building)        //  招募大厅
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
    }
}
