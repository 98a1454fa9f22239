/*
 * Drives a recycled scroll list of rank entries by splitting the data into three queues.
 * preHeroEquipList holds entries scrolled past, currentHeroEquipList holds the entries bound to
 * the visible item views, and rearHeroEquipList holds entries not yet shown. InitInfo must be
 * called before Start, because Start reads rankBiz to fill the queues, bind the views and set the
 * scroll limits. GetNextItem and GetLastItem each shift one entry across the window and keep
 * upable and downable in step with the queues.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RanklistScrollView : InfiniteScrollRect
{
    AsyncArenaRankBiz rankBiz;
    private List<RankInfo> heroEquipList = new List<RankInfo>();
    private List<RankInfo> preHeroEquipList = new List<RankInfo>();
    private List<RankInfo> currentHeroEquipList = new List<RankInfo>();
    private List<RankInfo> rearHeroEquipList = new List<RankInfo>();

    protected override void Start()
    {
        //队伍列表
        heroEquipList = rankBiz.rankInfoList;

        InitPosition();

        content.gameObject.SetActive(true);
        preHeroEquipList.Clear();
        currentHeroEquipList.Clear();
        // Example: 10 entries and 6 item views give 6 current entries (0..5) and 4 rear entries
        // (6..9), with pre empty.
        int amount = Mathf.Min(infiniteItemList.Count, heroEquipList.Count);
        currentHeroEquipList.AddRange(heroEquipList.GetRange(0, amount));

        rearHeroEquipList.Clear();
        if (heroEquipList.Count > infiniteItemList.Count)
        {
            rearHeroEquipList.AddRange(heroEquipList.GetRange(infiniteItemList.Count, heroEquipList.Count - infiniteItemList.Count));
        }
        // upable is true while rear entries remain; downable stays false until something has been
        // scrolled past.
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        // Assumes at least one item view and that every view has the same height as the first.
        float itemHeight = (infiniteItemList[0].GetComponent<RectTransform>()).sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Example: item height 100, 10 entries and a 500-high viewport give contentMaxY =
        // contentMinY + 500. A list shorter than the viewport clamps to 0, so it cannot scroll.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * rankBiz.RanklistCount - mRectTransform.rect.height, 0, float.MaxValue);

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            // Each item view is cast to RankGroup; views beyond the entry count are hidden rather
            // than bound.
            RankGroup nItemObj = infiniteItemList[i] as RankGroup;
            if (i < heroEquipList.Count)
            {
                nItemObj.gameObject.SetActive(true);
                nItemObj.InitInfo(heroEquipList[i]);
            }
            else
            {
                nItemObj.gameObject.SetActive(false);
            }
        }
    }

    public AsyncArenaRankBiz Biz
    {
        get
        {
            return rankBiz;
        }
    }

    public void InitInfo(AsyncArenaRankBiz _rankBiz)
    {
        rankBiz = _rankBiz;
    }

    /// <summary>
    /// Slides the window down by one entry. The first rear entry joins the end of current, and the
    /// head of current moves to pre. It returns the entry that came into view, or null when nothing
    /// is left below.
    /// </summary>
    public RankInfo GetNextItem()
    {
        RankInfo data = null;
        if (rearHeroEquipList.Count > 0)
        {
            data = rearHeroEquipList[0];
            rearHeroEquipList.RemoveAt(0);                                      //剔除就有的
            currentHeroEquipList.Add(data);                                     //添加新的
            preHeroEquipList.Add(currentHeroEquipList[0]);
            currentHeroEquipList.RemoveAt(0);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
        return data;
    }

    /// <summary>
    /// Mirror of GetNextItem. The last pre entry goes back to the front of current, and the tail of
    /// current goes to the front of rear. It returns null when nothing has been scrolled past.
    /// </summary>
    public RankInfo GetLastItem()
    {
        RankInfo data = null;
        if (preHeroEquipList.Count > 0)
        {
            data = preHeroEquipList[preHeroEquipList.Count - 1];
            preHeroEquipList.RemoveAt(preHeroEquipList.Count - 1);              //剔除就有的
            currentHeroEquipList.Insert(0, data);                               //添加新的
            rearHeroEquipList.Insert(0, currentHeroEquipList[currentHeroEquipList.Count - 1]);  //填充空位
            currentHeroEquipList.RemoveAt(currentHeroEquipList.Count - 1);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        return data;
    }
}
