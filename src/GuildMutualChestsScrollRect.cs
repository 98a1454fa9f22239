/*
 * Drives a recycled-row list of guild chest help requests. InitInfo binds the scroll rect to a
 * GuildMutualHelpBiz and subscribes RefreshList to its RefreshChestHelpList event, and OnDestroy
 * removes that subscription again. RefreshList copies the biz's chest list and splits it into
 * three windows: before, shown and after the visible rows. GetNextItem and GetLastItem then shift
 * one entry between these windows as rows scroll, keeping upable and downable in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildMutualChestsScrollRect : InfiniteScrollRect
{
	private GuildMutualHelpBiz biz = null;

	/// <summary>
	/// Full copy of biz.mutualHelpChestsList taken on each RefreshList; the three lists below
	/// partition it as before, shown and after.
	/// </summary>
	private List<MutualHelpChests> guildApplyList = new List<MutualHelpChests>();

	private List<MutualHelpChests> preGuildApplyList = new List<MutualHelpChests>();

	private List<MutualHelpChests> currentGuildApplyList = new List<MutualHelpChests>();

	private List<MutualHelpChests> rearGuildApplyList = new List<MutualHelpChests>();

	public GuildMutualHelpBiz Winbiz()
	{
		return biz;
	}

	/// <summary>
	/// Must run before the biz raises RefreshChestHelpList, because RefreshList reads biz.
	/// </summary>
	public void InitInfo(GuildMutualHelpBiz _biz)
	{
		biz = _biz;
		biz.RefreshChestHelpList += RefreshList;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (biz != null)
		{
			biz.RefreshChestHelpList -= RefreshList;
		}
	}

	protected override void Start()
	{
		base.Start();
		content.gameObject.SetActive(true);
	}

	/// <summary>
	/// Needs at least one row in infiniteItemList, since row 0 gives the row height. Example: 5
	/// rows and 12 chests give current 0..4 and rear 5..11, so upable is true and downable false.
	/// </summary>
	public void RefreshList()
	{
		base.InitPosition();
		guildApplyList.Clear();
		preGuildApplyList.Clear();
		currentGuildApplyList.Clear();
		guildApplyList.AddRange(biz.mutualHelpChestsList);
		int count = Mathf.Min(infiniteItemList.Count, guildApplyList.Count);
		currentGuildApplyList.AddRange(guildApplyList.GetRange(0, count));
		rearGuildApplyList.Clear();
		if (guildApplyList.Count > infiniteItemList.Count)
		{
			rearGuildApplyList.AddRange(guildApplyList.GetRange(infiniteItemList.Count, guildApplyList.Count - infiniteItemList.Count));
		}
		upable = rearGuildApplyList.Count > 0;
		downable = preGuildApplyList.Count > 0;
		float y = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
		contentMinY = content.localPosition.y;
		// Scroll range is total list height minus viewport height, floored at 0. With 100-high
		// rows, 12 chests and a 400 viewport the range is 800; with 3 chests it is 0.
		contentMaxY = contentMinY + Mathf.Clamp(y * (float)biz.mutualHelpChestsList.Count - mRectTransform.rect.height, 0f, float.MaxValue);
		for (int i = 0; i < infiniteItemList.Count; i++)
		{
			GuildChestsInfiniteItem guildChestsInfiniteItem = infiniteItemList[i] as GuildChestsInfiniteItem;
			if (i < guildApplyList.Count)
			{
				guildChestsInfiniteItem.gameObject.SetActive(true);
				guildChestsInfiniteItem.InitInfo(guildApplyList[i]);
			}
			else
			{
				guildChestsInfiniteItem.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Slides the window one step forward: the first waiting entry joins the shown end, and the
	/// oldest shown entry moves to pre. It returns the type's default and moves nothing when rear
	/// is empty.
	/// </summary>
	public MutualHelpChests GetNextItem()
	{
		MutualHelpChests result = default(MutualHelpChests);
		if (rearGuildApplyList.Count > 0)
		{
			result = rearGuildApplyList[0];
			rearGuildApplyList.RemoveAt(0);
			currentGuildApplyList.Add(result);
			preGuildApplyList.Add(currentGuildApplyList[0]);
			currentGuildApplyList.RemoveAt(0);
		}
		upable = rearGuildApplyList.Count > 0;
		downable = preGuildApplyList.Count > 0;
		return result;
	}

	/// <summary>
	/// Mirror of GetNextItem: the last pre entry returns to the shown front, and the last shown
	/// entry goes back to the head of rear.
	/// </summary>
	public MutualHelpChests GetLastItem()
	{
		MutualHelpChests result = default(MutualHelpChests);
		if (preGuildApplyList.Count > 0)
		{
			result = preGuildApplyList[preGuildApplyList.Count - 1];
			preGuildApplyList.RemoveAt(preGuildApplyList.Count - 1);
			currentGuildApplyList.Insert(0, result);
			rearGuildApplyList.Insert(0, currentGuildApplyList[currentGuildApplyList.Count - 1]);
			currentGuildApplyList.RemoveAt(currentGuildApplyList.Count - 1);
		}
		upable = rearGuildApplyList.Count > 0;
		downable = preGuildApplyList.Count > 0;
		return result;
	}
}
