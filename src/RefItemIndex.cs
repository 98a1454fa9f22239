/// <summary>
/// Item acquisition index rows keyed by id, giving type, icon, order, name and escriptic strings.
/// GetRefData logs a miss and returns a blank row instead of null.
/// </summary>
public class RefItemIndex : CatConfigDataBase<RefItemIndex>
{
	
	[PrimaryKey] public int  id;
	public ItemAcquiringType  type;
	public string  icon;
	public int  order;
	public string  name;
	public string  escriptic;
	

	
	public static RefItemIndex GetRefData(int _id)
	{
		RefItemIndex data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefItemIndex doesn't exist key : {0}", _id));
			data = new RefItemIndex();
		}
		return data;
	}
}
