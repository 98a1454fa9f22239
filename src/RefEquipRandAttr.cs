/*
 * Random equipment attribute rows, each naming an attribute with a weight, a percent flag and
 * bounds lBound..uBound. Besides keyed lookup, the class exposes the row count and an enumerator
 * for callers that scan every row.
 */
using System;
using System.Collections.Generic;
public class RefEquipRandAttr : CatConfigDataBase<RefEquipRandAttr>
{
	[PrimaryKey]
	public int id;
    public int quality;
	public ActorPropertyType attribute;
	public int attrWeight;
	public int isPencent;
	public int lBound;
	public int uBound;
	
	/// <summary>
	/// A missing id is logged and an empty row is returned, so its attribute and flags hold default
	/// values.
	/// </summary>
	public static RefEquipRandAttr GetRefData(int _id)
	{
		RefEquipRandAttr k_ret = null;
		k_ret = GetDataByKey(_id);
		
		if (k_ret == null)
		{
			CatDebugger.LogError(string.Format("RefEquipRandAttr doesn't exist key : {0}", _id));
			k_ret = new RefEquipRandAttr();
		}
		
		return k_ret;
	}
	
	public static int GetCount()
    {
        return CatConfigDataBase<RefEquipRandAttr>.Count();
    }

    public static IEnumerator<RefEquipRandAttr> GetEnumerator()
    {
        return CatConfigDataBase<RefEquipRandAttr>.GetEnumeratorT();
    }
}
