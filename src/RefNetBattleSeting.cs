/*
 * Network battle settings keyed by id: a third-person camera toggle, a scene centre stored as
 * three floats, a radius and local Y/Z factors, plus dungeon hero ids. A miss is logged and yields
 * a blank row.
 */
using System;
using System.Collections.Generic;

public class RefNetBattleSeting : CatConfigDataBase<RefNetBattleSeting>
{
	
	[PrimaryKey] public int  id;
	public bool  useTpsCamera;
	public float  tpsSceneCenterPosX;
	public float  tpsSceneCenterPosY;
	public float  tpsSceneCenterPosZ;
	public float  tpsSceneR;
	public float  tpsFactorLocalY;
	public float  tpsFactorLocalZ;
	public List<Int32>  dungeonHeroIds;
	

	
	public static RefNetBattleSeting GetRefData(int _id)
	{
		RefNetBattleSeting data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefNetBattleSeting doesn't exist key : {0}", _id));
			data = new RefNetBattleSeting();
		}
		return data;
	}
}
