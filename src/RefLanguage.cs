/// <summary>
/// Builds a new RefLanguage around text from RefDataMgr.Instance.language on each call. An empty
/// key returns a blank instance silently; an unknown key logs an error and also returns a blank
/// instance, so the result is never null.
/// </summary>
public class RefLanguage : CatConfigDataBase<RefLanguage>
{
	
	public string  Content;
	

	
	public static RefLanguage GetLanguage(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return new RefLanguage();
		}
		RefLanguage data = null;
		string content;
		if (RefDataMgr.Instance.language.TryGetValue(key, out content))
		{
			data = new RefLanguage();
			data.Content = content;
			return data;
		}
		if (data == null)
		{
			CatDebugger.LogError(string.Format("语言表找不到id={0}的内容,请找策划补充", key));
			return new RefLanguage();
		}
		return data;
	}
}
