/*
 * Drives a recycled-row list of guild hero shard help requests, fed from
 * GuildMutualHelpBiz.mutualHelpHeroList. RefreshList runs whenever the biz raises
 * RefreshHeroHelpList and splits the list into entries before, inside and after the visible rows.
 * GetNextItem and GetLastItem move one entry across those boundaries per scroll step.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildMutualHelpScrollRect : InfiniteScrollRect
{
	private GuildMutualHelpBiz biz = null;

	private List<MutualHelpHero> guildApplyList = new List<MutualHelpHero>();

	private List<MutualHelpHero> preGuildApplyList = new List<MutualHelpHero>();

	private List<MutualHelpHero> currentGuildApplyList = new List<MutualHelpHero>();

	private List<MutualHelpHero> rearGuildApplyList = new List<MutualHelpHero>();

	public GuildMutualHelpBiz Winbiz()
	{
		return biz;
	}

	/// <summary>
	/// Binds the biz and subscribes to its hero list event. OnDestroy unsubscribes only if a biz
	/// was set.
	/// </summary>
	public void InitInfo(GuildMutualHelpBiz _biz)
	{
		biz = _biz;
		biz.RefreshHeroHelpList += RefreshList;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (biz != null)
		{
			biz.RefreshHeroHelpList -= RefreshList;
		}
	}

	protected override void Start()
	{
		base.Start();
		content.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the windows from scratch and resets the position, so pre is always empty
	/// afterwards. Example: 4 rows and 3 heroes show 3 rows, hide the fourth, and leave rear empty.
	/// </summary>
	public void RefreshList()
	{
		base.InitPosition();
		guildApplyList.Clear();
		preGuildApplyList.Clear();
		currentGuildApplyList.Clear();
		guildApplyList.AddRange(biz.mutualHelpHeroList);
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
		// Scroll range is total list height minus viewport height, floored at 0. For example,
		// 80-high rows, 10 heroes and a 500 viewport give 300.
		contentMaxY = contentMinY + Mathf.Clamp(y * (float)biz.mutualHelpHeroList.Count - mRectTransform.rect.height, 0f, float.MaxValue);
		for (int i = 0; i < infiniteItemList.Count; i++)
		{
			GuildHeroHelpInfiniteItem guildHeroHelpInfiniteItem = infiniteItemList[i] as GuildHeroHelpInfiniteItem;
			if (i < guildApplyList.Count)
			{
				guildHeroHelpInfiniteItem.gameObject.SetActive(true);
				guildHeroHelpInfiniteItem.InitInfo(guildApplyList[i]);
			}
			else
			{
				guildHeroHelpInfiniteItem.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When rear is empty it returns the default value and only refreshes the flags. Otherwise the
	/// shown count stays unchanged while one entry moves rear→current→pre.
	/// </summary>
	public MutualHelpHero GetNextItem()
	{
		MutualHelpHero result = default(MutualHelpHero);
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
	/// Reverse step: the newest pre entry goes back to the top of current, and current's bottom
	/// entry returns to the front of rear.
	/// </summary>
	public MutualHelpHero GetLastItem()
	{
		MutualHelpHero result = default(MutualHelpHero);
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
