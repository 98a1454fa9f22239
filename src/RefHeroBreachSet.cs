/*
 * Hero breach rows keyed by id, giving percent and base stat gains, a required level, item cost
 * lists and a shard cost. GetRefData returns the lookup unchanged, so a miss gives null with no
 * log.
 */
using System;
using System.Collections.Generic;

public class RefHeroBreachSet : CatConfigDataBase<RefHeroBreachSet>
{
	
	[PrimaryKey] public int  id;
	public int  maxHpPer;
	public int  physAtkPer;
	public int  magicAtkPer;
	public int  physDefPer;
	public int  magicDefPer;
	public int  maxHpBase;
	public int  physAtkBase;
	public int  magicAtkBase;
	public int  physDefBase;
	public int  magicDefBase;
	public int  needLv;
	public List<Int32>  itemId;
	public List<Int32>  itemNum;
	public int  heroShard;
	

	
	public static RefHeroBreachSet GetRefData(int _id)
	{
		RefHeroBreachSet data = null;
		data = GetDataByKey(_id);
		
		return data;
	}
}
