/*
 * Hands out, one at a time, the achievement ids the model had waiting to be shown when this object
 * was built. It works on a copy, so popping ids leaves the model's list as is.
 * ProcessAchievementShowComplete reports each shown id to the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementShowBiz : CatBizBase
{
	private QuestModel model;
	private List<int> newGetAchievementList;

    public AchievementShowBiz()
    {
        model = PersistentMgr.Instance.GetInterface<QuestModel>();
		newGetAchievementList = new List<int>(model.GetWaitForShowAchievementList());
    }

	/// <summary>
	/// Pops the oldest id, or returns 0 once none remain.
	/// </summary>
	public int GetAchievementShowId()
	{
		int showId = 0;
		if (newGetAchievementList.Count > 0)
		{
			showId = newGetAchievementList[0];
			newGetAchievementList.RemoveAt(0);
		}
		return showId;
	}
	
	public void ProcessAchievementShowComplete(int _id)
	{
		model.AddShowedAchievementToServer(_id);
	}
}
