/// <summary>
/// Glyph definitions keyed by id, giving icon, quality, attribute, type, value and name keys; a
/// missing id is logged and an empty row returned.
/// </summary>
public class RefGlyphs : CatConfigDataBase<RefGlyphs>
{
	[PrimaryKey]
	public int id;
	public string icon;
	public int quality;
	public ActorPropertyType attr;
	public int type;
	public float value;
	public string GlyphsNameKey;
	public string name;
	public int ifPer;

	public static RefGlyphs GetRefData(int _id)
	{
		RefGlyphs k_ret = null;
		k_ret = GetDataByKey(_id);

		if (k_ret == null)
		{
			CatDebugger.LogError(string.Format("RefGlyphs doesn't exist key : {0}", _id));
			k_ret = new RefGlyphs();
		}

		return k_ret;
	}
}
