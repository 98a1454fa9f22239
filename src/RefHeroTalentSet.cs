/*
 * Hero talent rows, each tied to a hero (id) and a break level through a composite primary key.
 * GetRefData builds that key directly. GetAllRefDataByHeroId groups every row by hero into a
 * static dictionary on its first call and serves later calls from it.
 */
using System;
using System.Collections.Generic;

public class RefHeroTalentSet : CatConfigDataBase<RefHeroTalentSet>
{
	
	[PrimaryKey] public int  uId;
	public int  id;
	public int  breakId;
	public List<ActorPropertyType>  varValueList;
	public int  isPercent;
	public List<Int32>  varValue;
	public List<ActorPropertyType>  varPerList;
	public List<Int32>  varPer;
	public int  teamBuffId;
	

	
	private static Dictionary<int, List<RefHeroTalentSet>> heroIdRefDataDict; 
	
	
	public static RefHeroTalentSet GetRefData(int _heroId, int _breakLevel)
	{
		// For example, hero 12 at break level 3 gives 12*100+3 = 1203. Break levels must stay
		// within 0–99 to keep heroes' keys apart. A miss returns null.
		int key = _heroId * 100 + _breakLevel;
		RefHeroTalentSet data = null;
		data = GetDataByKey(key);
		return data;
	}
	public static List<RefHeroTalentSet> GetAllHeroTalent()
	{
		return new List<RefHeroTalentSet>(GetAll());
	}
	public static List<RefHeroTalentSet> GetAllRefDataByHeroId(int _heroId)
	{
		if (heroIdRefDataDict == null)
		{
			heroIdRefDataDict = new Dictionary<int, List<RefHeroTalentSet>>();
			List<RefHeroTalentSet> list = GetAllHeroTalent();
			List<RefHeroTalentSet> refList = null;
			RefHeroTalentSet item = null;
			for (int start_index = 0, list_Count = list.Count; start_index < list_Count; start_index++)
			{
				item = list[start_index];
				if (!heroIdRefDataDict.TryGetValue(item.id, out refList))
				{
					refList = new List<RefHeroTalentSet>();
					heroIdRefDataDict[item.id] = refList;
				}
				refList.Add(item);
			}
		}
		// The cache is built once and never refreshed. A hero with no rows throws
		// KeyNotFoundException from this indexer.
		return heroIdRefDataDict[_heroId];
	}
}
