/// <summary>
/// Guild log rows keyed by log type id, with content text and an IsNoticeAppoint flag. A miss is
/// logged and yields a blank row instead of null.
/// </summary>
public class RefGuildLog : CatConfigDataBase<RefGuildLog>
{
	
	[PrimaryKey] public int  LogTypeID;
	public string  Content;
	public int  IsNoticeAppoint;
	

	
	public static RefGuildLog GetRefData(int _id)
	{
		RefGuildLog data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefGuildLog doesn't exist key : {0}", _id));
			data = new RefGuildLog();
		}
		return data;
	}
}
