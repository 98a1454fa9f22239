/*
 * Shows the localized CoomingSoon tip; the building argument is not used.
 */
using BuildingShow;

public class PVEStudySubject : IBuildingHandle, IBeastTraining
{
    public PVEStudySubject()
    {

    }
    
    public void Execute(BuildingBase _building)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
    }
}
