// 公会


public class Union : UnStableBuilding
{
    /// <summary>
    /// Inherits UnStableBuilding's upgrade-condition tracking unchanged.
    /// </summary>
    public Union(BuildingData _bData) : base(_bData)
    {
      
    }
}
