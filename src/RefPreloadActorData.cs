/*
 * Per-stage preload data keyed by stageId, giving actor ids and need counts. GetRefData logs a
 * missing stage and returns a blank row, whose lists are not set here.
 */
using System;
using System.Collections.Generic;

public class RefPreloadActorData : CatConfigDataBase<RefPreloadActorData>
{
	
	[PrimaryKey] public int  stageId;
	public List<Int32>  actorIds;
	public List<Int32>  needCounts;
	

	
	public static RefPreloadActorData GetRefData(int _id)
	{
		RefPreloadActorData data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefPreloadActorData doesn't exist key : {0}", _id));
			data = new RefPreloadActorData();
		}
		return data;
	}
}
