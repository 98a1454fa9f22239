/*
 * Mystery store item rows keyed by ID, with a building level and type. GetRefData logs a miss and
 * returns a blank row instead of null.
 */
using System;

public class RefMysteryStoreItem : CatConfigDataBase<RefMysteryStoreItem>
{
	
	[PrimaryKey] public int  ID;
	public int  BuildingLevel;
	public MysteryStoreItemType  Type;
	

	
	public static RefMysteryStoreItem GetRefData(int id)
	{
		RefMysteryStoreItem data = null;
		data = GetDataByKey(id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefMysteryStoreItem doesn't exist key : {0}", id));
			data = new RefMysteryStoreItem();
		}
		return data;
	}
}
