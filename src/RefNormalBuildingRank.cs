/// <summary>
/// Building rank rows keyed by ID, with requirements, costs, housing space, prefab and time cost.
/// Both lookups log a miss and return a blank row instead of null.
/// </summary>
public class RefNormalBuildingRank : CatConfigDataBase<RefNormalBuildingRank>
{
	
	[PrimaryKey] public int  ID;
	public string  IconId;
	public int  TeamLevelNeed;
	public int  LimitBuildingId;
	public int  LimitBuildingLevel;
	public int  GoldCost;
	public int  CrystalCost;
	public int  DiamondCost;
	public int  HousingSpace;
	public string  PrefabName;
	public int  PointLevelLimit;
	public string  Tips;
	public int TimeCost;
	

	
	public static RefNormalBuildingRank GetRefData(int id)
	{
		RefNormalBuildingRank data = null;
		data = GetDataByKey(id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefNormalBuildingInfo doesn't exist key : {0}", id));
			data = new RefNormalBuildingRank();
		}
		return data;
	}
	
	/// <summary>
	/// The key packs building and level: building 12 at level 5 gives 12*1000+5 = 12005. Levels
	/// must stay under 1000, or the key lands on another building's range.
	/// </summary>
	public static RefNormalBuildingRank GetRefData(int _buildingId, int _buildingLevel)
	{
		int key = _buildingId * 1000 + _buildingLevel;
		RefNormalBuildingRank data = null;
		data = GetDataByKey(key);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefNormalBuildingInfo doesn't exist key : {0}", key));
			data = new RefNormalBuildingRank();
		}
		return data;
	}
}
