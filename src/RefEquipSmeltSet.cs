/// <summary>
/// Smelt settings keyed by quality id, holding cost and equipRate; GetRefData logs a missing key
/// and returns an empty row with zero cost and rate.
/// </summary>
public class RefEquipSmeltSet : CatConfigDataBase<RefEquipSmeltSet>
{
	[PrimaryKey]
	public int qualityId;
	public int cost;
	public float equipRate;
	
	public static RefEquipSmeltSet GetRefData(int _id)
	{
		RefEquipSmeltSet k_ret = null;
		k_ret = GetDataByKey(_id);
		
		if (k_ret == null)
		{
			CatDebugger.LogError(string.Format("RefEquipSmeltSetdoesn't exist key : {0}", _id));
			k_ret = new RefEquipSmeltSet();
		}
		
		return k_ret;
	}
}
