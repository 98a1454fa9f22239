/*
 * Hero training rows keyed by Id, holding a grade requirement, stat limits and per-tier rage
 * chances, item ids and costs. GetRefData is a direct lookup with a blank fallback.
 * GetDataByActorLevel scans every row to find the tier that an actor level qualifies for.
 */
using System;
using System.Collections.Generic;

public class RefHeroTrain : CatConfigDataBase<RefHeroTrain>
{
	
	[PrimaryKey] public int  Id;
	public int  GradeNeed;
	public int  HpLimit;
	public int  PhyAtLimit;
	public int  MagAtLimit;
	public int  PhyDfLimit;
	public int  MagDfLimit;
	public List<float>  NormalRagePer;
	public List<float>  SeniorRagePer;
	public List<float>  PrimeRagePer;
	public List<Int32>  NormalRageId;
	public List<Int32>  NormalRageCost;
	public List<Int32>  SeniorRageId;
	public List<Int32>  SeniorRageCost;
	public List<Int32>  PrimeRageid;
	public List<Int32>  PrimeRageCost;
	

	
	public static RefHeroTrain GetRefData(int _id)
	{
		RefHeroTrain data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefHeroTrain doesn't exist key : {0}", _id));
			data = new RefHeroTrain();
		}
		return data;
	}
	
	/// <summary>
	/// Picks the row with the largest GradeNeed not above _level. For example, GradeNeed 10, 20 and
	/// 30 with level 25 give the 20 row. A GradeNeed of zero or less never matches, and the first
	/// row seen wins a tie. A level below every GradeNeed logs an error and returns null.
	/// </summary>
	public static RefHeroTrain GetDataByActorLevel(int _level)
	{
		RefHeroTrain data = null;
		RefHeroTrain item = null;
		int limitLevel = 0;
		foreach(var refData in GetAll())
		{
			item = refData;
			if (item.GradeNeed > limitLevel && item.GradeNeed <= _level)
			{
				limitLevel = item.GradeNeed;
				data = item;
			}
		}
		if (data == null)
		{
			CatDebugger.LogError(string.Format("Can not find suitable data, level: {0}", _level));
		}
		return data;
	}

    /// <summary>
    /// Exposes the base-class enumerator over all rows.
    /// </summary>
    public static IEnumerator<RefHeroTrain> GetEnumerator()
    {
        return GetEnumeratorT();
    }
}
