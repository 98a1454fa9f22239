/// <summary>
/// A single Execute method that acts on the BuildingBase passed in.
/// </summary>
public interface IBuildingHandle
{
    void Execute(BuildingBase _building);
}
