/// <summary>
/// Combat power guide entries keyed by id, with a firstGuide value, unlock level, type, text,
/// quantify flag, name and icon. A miss is logged and returns a blank row.
/// </summary>
public class RefPowerSubDic : CatConfigDataBase<RefPowerSubDic>
{
	
	[PrimaryKey] public int  id;
	public int  firstGuide;
	public int  unlockLevel;
	public CombatPowerSecondGuideType  type;
	public string  guideDes;
	public bool  isQuantify;
	public string  guideName;
	public string  icon;
	

	
	public static RefPowerSubDic GetRefData(int _id)
	{
		RefPowerSubDic data = null;
		
		data = GetDataByKey(_id);
		
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefPowerSubDic doesn't exist key : {0}", _id));
			data = new RefPowerSubDic();
		}
		
		return data;
	}
}
