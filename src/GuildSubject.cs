/*
 * Shows the localized CoomingSoon tip; the building argument is not used.
 */
using BuildingShow;

public class GuildSubject : IBuildingHandle, IUion
{
    public GuildSubject()
    {

    }

    public void Execute(BuildingBase _building)        //  联盟
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
    }
}
