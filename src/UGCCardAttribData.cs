/// <summary>
/// Holds three strings for one attribute row (icon sprite name, value text and display name), fixed
/// at construction and exposed read-only.
/// </summary>
public class UGCCardAttribData
{
	private string mAttribIcon;
	private string mAttribVal;
	private string mAttribName;

    public UGCCardAttribData(string icon, string val, string name)
	{
		mAttribIcon = icon;
		mAttribVal = val;
		mAttribName = name;
	}

	public string AttribIcon
	{
		get
		{
			return mAttribIcon;
		}
	}

	public string AttribVal
	{
		get
		{
			return mAttribVal;
		}
	}

	public string AttribName
	{
		get
		{
			return mAttribName;
		}
	}
}
