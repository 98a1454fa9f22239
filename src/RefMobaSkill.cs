/*
 * Moba skill rows keyed by Id, with a cooldown and a skill id list. GetMobaSkill logs a miss and
 * returns a blank row rather than null.
 */
using System;
using System.Collections.Generic;

public class RefMobaSkill : CatConfigDataBase<RefMobaSkill>
{
	
	[PrimaryKey] public int  Id;
	public int  skillCD;
	public List<Int32>  mobaSkill;
	

	
	public static RefMobaSkill GetMobaSkill(int _id)
	{
		RefMobaSkill data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("no mobaSkill id -> {0}", _id));
			data = new RefMobaSkill();
		}
		return data;
	}
}
