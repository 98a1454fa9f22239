/*
 * Shows the localized CoomingSoon tip; the building argument is not used.
 */
using BuildingShow;

public class PVPStudySubject : IBuildingHandle, IWarCollege
{
    public PVPStudySubject()
    {

    }

    public void Execute(BuildingBase _building)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
    }
}
