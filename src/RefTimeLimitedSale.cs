/*
 * Holds a time-limited sale's shown price and the item IDs and counts it grants, keyed by activity
 * ID.
 */
using System.Collections.Generic;
using LitJson;

public class RefTimeLimitedSale : CatConfigDataBase<RefTimeLimitedSale>
{
	[PrimaryKey]
	public int Id;//活动ID

	public int PriceShow;//原价

	public List<int> ItemId;//道具ID

	public List<int> ItemNum;//道具数量

	public RefTimeLimitedSale()
	{ }

	public static RefTimeLimitedSale GetRefData(int _id)
	{
		RefTimeLimitedSale _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			// A miss is only logged; the method then returns null, so callers must check for it.
			CatDebugger.LogError(string.Format("RefTimeLimitedSale doesn't exist key : {0}", _id));
		}
		return _result;
		
	}
}
