/// <summary>
/// A camp building the player may edit from its position's button.
/// </summary>
public class EditableUGCBuilding : UGCBuildingData
{
    public EditableUGCBuilding(BuildType _buildType, int _buildingClass, int _num, int _level) : base(_buildType, _buildingClass, _num, _level)
    {
    }
}
