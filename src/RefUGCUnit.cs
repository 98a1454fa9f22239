using LitJson;
/// <summary>
/// UGC地块
/// </summary>
public class RefUGCUnit : CatConfigDataBase<RefUGCUnit> {
	
	[PrimaryKey]
	public int id;

	/// <summary>
	/// 类型(禁止,地面,空地?)
	/// </summary>
	public UGCUnitType type;
	
	/// <summary>
	/// 空间类型（陆地：0，空中：1，海洋：2，火山：3，熔岩：4）
	/// </summary>
	public string spaceType;
	
	/// <summary>
	/// 块的宽度
	/// </summary>
	public int unit_x;
	
	/// <summary>
	/// 块的高度
	/// </summary>
	public int unit_z;

	public RefUGCUnit()
	{ }
	
	/// <summary>
	/// A miss logs and returns a default unit of size 0 by 0 with a null spaceType.
	/// </summary>
	public static RefUGCUnit GetRefData(int id)
	{
		RefUGCUnit _result = null;
		_result = GetDataByKey(id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefUGCUnit doesn't exist key : {0}",  id));
			_result = new RefUGCUnit();
		}
		return _result;
	}

}
