/// <summary>
/// Looks up a music value by string key in RefDataMgr.Instance.music. When the key is absent it
/// logs and returns defaultValue, which is empty unless the caller passes one.
/// </summary>
public class RefMusic : CatConfigDataBase<RefMusic>
{
	
	[PrimaryKey] public string  Key;
	public string  Value;
	

	
	public static string GetStringValue(string key, string defaultValue = "")
	{
		if (RefDataMgr.Instance.music.ContainsKey(key))
		{
			return RefDataMgr.Instance.music[key].Value;
		}
		CatDebugger.LogError("RefMusic.GetStringValue: not find key = " + key);
		return defaultValue;
	}
}
