/*
 * Maps a model key to lists of skill, buff and state ids. GetRefData logs a miss and returns a
 * blank row, whose lists are not initialized here.
 */
using System;
using System.Collections.Generic;

public class RefHeroAllEffect : CatConfigDataBase<RefHeroAllEffect>
{
	
	[PrimaryKey] public int  model;
	public List<Int32>  mobaskillandSpecialid;
	public List<Int32>  skillallid;
	public List<Int32>  buffid;
	public List<Int32>  stateid;
	

	
	public static RefHeroAllEffect GetRefData(int id)
	{
		RefHeroAllEffect data = null;
		data = GetDataByKey(id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefHeroAllEffect doesn't exist key : {0}", id));
			data = new RefHeroAllEffect();
		}
		return data;
	}
}
