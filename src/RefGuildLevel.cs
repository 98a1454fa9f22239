/// <summary>
/// Guild level rows keyed by level, giving exp and member cap. GetRefData logs a miss and returns a
/// blank row, so it never returns null.
/// </summary>
public class RefGuildLevel : CatConfigDataBase<RefGuildLevel>
{
	
	[PrimaryKey] public int  level;
	public int  exp;
	public int  maxMember;
	

	
	public static RefGuildLevel GetRefData(int _id)
	{
		RefGuildLevel data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefGuildLevel doesn't exist key : {0}", _id));
			data = new RefGuildLevel();
		}
		return data;
	}
}
