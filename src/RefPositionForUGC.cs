/*
 * UGC placement slots keyed by id, each with a camp side, build type, button and icon data,
 * position and rotation strings, and trap id lists. The three id getters share one builder that
 * fills the defender, attacker and combined id lists in a single pass. Whichever getter runs first
 * builds all three lists, and later calls reuse the same cached lists.
 */
using System;
using System.Collections.Generic;

public class RefPositionForUGC : CatConfigDataBase<RefPositionForUGC>
{
	
	[PrimaryKey] public int  id;
	public CampType  campType;
	public BuildType  buildType;
	public string  relationButton;
	public string  emptyIcon;
	public float  iconScale;
	public string  position;
	public string  rotation;
	public List<Int32>  relationTrap;
	public List<Int32>  UseableTrapType;
	

	
	private static List<int> mDefPositionIds;
	private static List<int> mAtkPositionIds;  
	private static List<int> mAllPositionIds;
	
	
	public static RefPositionForUGC GetRefData(int _id)
	{
		RefPositionForUGC data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefPositionForUGC doesn't exist key : {0}", _id));
			data = new RefPositionForUGC();
		}
		return data;
	}
	
	public static List<int> GetDefPositionIds()
	{
		if(mDefPositionIds == null)
		{
			BuildAllPositionId();
		}
		return mDefPositionIds;
	}
	
	public static List<int> GetAtkPositionIds()
	{
		if(mAtkPositionIds == null)
		{
			BuildAllPositionId();
		}
		return mAtkPositionIds;
	}
	
	public static List<int> GetAllPositionIds()
	{
		if(mAllPositionIds == null)
		{
			BuildAllPositionId();
		}
		return mAllPositionIds;
	}

	
	private static void BuildAllPositionId()
	{
		mDefPositionIds = new List<int>();
		mAtkPositionIds = new List<int>();
		mAllPositionIds = new List<int>();
		var em = GetEnumerator();
		while(em.MoveNext())
		{
			var item = em.Current;
			// A row whose campType is neither defSide nor atkSide is left out of every list,
			// including the combined one.
			if (item.campType == CampType.defSide)
			{
				mDefPositionIds.Add(item.id);
			}
			else if (item.campType == CampType.atkSide)
			{
				mAtkPositionIds.Add(item.id);
			}
		}
		// The comparator returns 1 when data1 <= data2, which gives descending order: 3, 7, 5
		// becomes 7, 5, 3.
		mDefPositionIds.Sort((data1, data2) =>
		{
			if(data1 <= data2)
			{
				return 1;
			}
			return -1;
		});
		mAtkPositionIds.Sort((data1, data2) =>
		{
			if(data1 <= data2)
			{
				return 1;
			}
			return -1;
		});
		mAllPositionIds.AddRange(mDefPositionIds);
		mAllPositionIds.AddRange(mAtkPositionIds);
		// Sorted again so defender and attacker ids interleave in one descending order instead of
		// staying in two blocks.
		mAllPositionIds.Sort((data1, data2) =>
		{
			if(data1 <= data2)
			{
				return 1;
			}
			return -1;
		});
	}
	
	public static IEnumerator<RefPositionForUGC> GetEnumerator()
	{
		return GetEnumeratorT();
	}
}
