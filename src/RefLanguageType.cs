/// <summary>
/// Language type rows keyed by string id, with a display name and phpId, read from
/// RefDataMgr.Instance.languageType. A miss is logged and gives a blank row.
/// </summary>
public class RefLanguageType : CatConfigDataBase<RefLanguageType>
{
	
	[PrimaryKey] public string  id;
	public string  displayName;
	public string  phpId;
	

	
	public static RefLanguageType GetRefData(string _id)
	{
		RefLanguageType data = null;
		RefDataMgr.Instance.languageType.TryGetValue(_id, out data);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefLanguageType doesn't exist key : {0}", _id));
			data = new RefLanguageType();
		}
		return data;
	}
}
