/*
 * Lays out a hero list for a recycling vertical scroller. The incoming ids are split into heroes
 * that are unlocked or unlockable and heroes that are not, each group is paired into two-hero
 * rows, and the rows are shown through the base class's fixed set of items. The rows live in three
 * lists that together hold heroList in order: preList above the visible items, currentList on them
 * and rearList below. GetNextTwoHero and GetLastTwoHero slide that window by one row and refresh
 * upable and downable, which the base class reads before recycling an item. RefreshContent must
 * run first, because it builds heroList and starts Co_InitHeroInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HeroListScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Height of a row without the marker; Co_InitHeroInfo sums these row heights to size the
    /// scroll range.
    /// </summary>
    public float childMinHeight;			//子项最小高度
    /// <summary>
    /// Height used for the row whose MoreHeroSign is set.
    /// </summary>
    public float childPreferHeight;		//带标记子项的高度

    List<HeroIdSet> preList = new List<HeroIdSet>();
    List<HeroIdSet> currentList = new List<HeroIdSet>();
    List<HeroIdSet> rearList = new List<HeroIdSet>();
    /// <summary>
    /// All rows built by the last successful RefreshContent; null until then.
    /// </summary>
    List<HeroIdSet> heroList;

    public void RefreshContent(List<int> _heroList)
    {
        // A null or empty list returns here, so the rows and layout already shown stay as they
        // were.
        if (_heroList == null || _heroList.Count < 1)
        {
            return;
        }
        if (TryAllocateHeroId(_heroList, out heroList))
        {
            // The window is emptied before the coroutine refills it from heroList.
            preList.Clear();
            currentList.Clear();
            rearList.Clear();
            StartCoroutine(Co_InitHeroInfo());
        }
    }

    public void HideContent()
    {
        // Hides the content and each child, so a later Co_InitHeroInfo shows only the items that
        // are given rows.
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 拖动向上。更新列表
    /// 读表的显示
    /// </summary>
    /// <returns></returns>
    public HeroIdSet GetNextTwoHero()
    {
        // When nothing is left below, the default value is returned: both ids 0 and no marker.
        HeroIdSet hero = new HeroIdSet();
        if (rearList.Count > 0)
        {
            hero = rearList[0];
            rearList.RemoveAt(0);

            // Appending one row and moving the head to preList keeps currentList at the same
            // count.
            currentList.Add(hero);

            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return hero;
    }

    /// <summary>
    /// 下拉更新列表。拿到最后一位heroId的话
    /// </summary>
    /// <returns></returns>
    public HeroIdSet GetLastTwoHero()
    {
        HeroIdSet hero = new HeroIdSet();
        if (preList.Count > 0)
        {
            // Mirror of GetNextTwoHero: the last row above comes back to the front, and the tail
            // of currentList moves to the head of rearList.
            hero = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);

            currentList.Insert(0, hero);

            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return hero;
    }

    private bool TryAllocateHeroId(List<int> _heroList, out List<HeroIdSet> _heroSetList)
    {
        if (_heroList == null || _heroList.Count == 0)
        {
            _heroSetList = null;
            return false;
        }

        _heroSetList = new List<HeroIdSet>();

        List<int> activeList = new List<int>();
        List<int> unactiveList = new List<int>();

        HeroActivedState heroState;
        for (int i = 0; i < _heroList.Count; i++)
        {
            // Both Activable and Actved go to the first group, so unlockable heroes are listed
            // with unlocked ones.
            heroState = GetHeroActivedState(_heroList[i]);
            if (heroState == HeroActivedState.Activable || heroState == HeroActivedState.Actved)
            {
                activeList.Add(_heroList[i]);
            }
            else
            {
                unactiveList.Add(_heroList[i]);
            }
        }

        // Odd counts are padded with id 0 so every row has two slots; for 3 active ids the list
        // becomes [a,b,c,0] and gives rows (a,b) and (c,0).
        if (activeList.Count % 2 == 1)
        {
            activeList.Add(0);
        }

        if (unactiveList.Count % 2 == 1)
        {
            unactiveList.Add(0);
        }

        // Active rows come first, and only the first row of the other group carries MoreHeroSign;
        // 3 active and 2 other ids give three rows, with the marker on the third.
        for (int i = 0; i < activeList.Count; i++)
        {
            if (i % 2 == 0)
            {
                _heroSetList.Add(new HeroIdSet(activeList[i], activeList[i + 1], false));
            }
        }

        for (int i = 0; i < unactiveList.Count; i++)
        {
            if (i % 2 == 0)
            {
                _heroSetList.Add(new HeroIdSet(unactiveList[i], unactiveList[i + 1], i == 0));
            }
        }

        return true;
    }

    /// <summary>
    /// Clears the velocity, puts the first rows on the items, and stacks the items from the
    /// content's top edge downward with the same position math as InitPosition.
    /// </summary>
    IEnumerator Co_InitHeroInfo()
    {
        velocity = 0f;

        if (infiniteItemList == null)
        {
            infiniteItemList = new List<InfiniteItem>();
            InfiniteItem item = null;
            for (int i = 0; i < content.childCount; i++)
            {
                item = content.GetChild(i).GetComponent<InfiniteItem>();
                if (item != null)
                {
                    infiniteItemList.Add(item);
                }
            }
        }

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            infiniteItemList[i].gameObject.SetActive(false);
        }

        // For 10 rows and 6 items, rows 0 to 5 go to currentList and rows 6 to 9 go to rearList.
        int min = Mathf.Min(infiniteItemList.Count, heroList.Count);
        currentList.AddRange(heroList.GetRange(0, min));
        if (heroList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(heroList.GetRange(infiniteItemList.Count, heroList.Count - infiniteItemList.Count));
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        content.gameObject.SetActive(true);

        // Centered pivots and anchors, and content sized to this rect, make content.rect.height /
        // 2 the content's top edge.
        mRectTransform.pivot = mRectTransform.anchorMin = mRectTransform.anchorMax = Vector2.one * 0.5f;
        content.pivot = content.anchorMin = content.anchorMax = Vector2.one * 0.5f;
        content.sizeDelta = mRectTransform.sizeDelta;

        RectTransform lastRect = infiniteItemList[0].mRect;

        content.anchoredPosition = Vector2.zero;

        Vector2 offsetMax = new Vector2(0, content.rect.height / 2f);
        Vector2 newPosition = Vector2.zero;

        HeroListInfiniteItem infiniteItem = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            infiniteItem = infiniteItemList[i] as HeroListInfiniteItem;
            if (i < currentList.Count)
            {
                infiniteItem.gameObject.SetActive(true);
                infiniteItem.Init(currentList[i]);
            }
            else
            {
                infiniteItem.gameObject.SetActive(false);
            }
            if (i == 0)
            {
                // Puts the first item's top edge on the content's top edge: with content height
                // 600 and an item 100 high at pivot 0.5, y = 300 - 50 = 250.
                newPosition = offsetMax - new Vector2(0, 0f + lastRect.rect.height * (1f - lastRect.pivot.y));
                if (newPosition != lastRect.anchoredPosition)
                {
                    lastRect.anchoredPosition = newPosition;
                }
            }
            if (i >= 1)
            {
                float yRate = lastRect.pivot.y;
                // Each next item's top edge meets the previous item's bottom edge; with both items
                // 100 high at pivot 0.5, the second lands at 250 - 50 - 50 = 150.
                newPosition = lastRect.anchoredPosition - new Vector2(0, lastRect.rect.height * yRate) - new Vector2(0, infiniteItemList[i].mRect.rect.height * (1 - infiniteItemList[i].mRect.pivot.y));
                if (newPosition != infiniteItemList[i].mRect.anchoredPosition)
                {
                    infiniteItemList[i].mRect.anchoredPosition = newPosition;
                }
                lastRect = infiniteItemList[i].mRect;
            }
            // One frame passes after each item that was given a row; hidden items are placed
            // without waiting.
            if (i < currentList.Count)
            {
                yield return null;
            }
        }

        // The scroll range starts at the content's current y and grows by one row height per row,
        // minus the viewport height. Three rows, one of them marked at 160 and the others at 100,
        // in a 300-high view give 360 - 300 = 60 above the start. A list shorter than the view
        // clamps to no range.
        contentMinY = contentMaxY = content.localPosition.y;
        for (int i = 0; i < heroList.Count; i++)
        {
            contentMaxY += heroList[i].MoreHeroSign ? childPreferHeight : childMinHeight;
        }
        contentMaxY = Mathf.Clamp(contentMaxY - mRectTransform.rect.height, contentMinY, float.MaxValue);
    }

    HeroActivedState GetHeroActivedState(int _heroId)
    {
        if (_heroId == 0)
        {
            return HeroActivedState.None;
        }
        bool active = HeroModule.BizHero.IsHeroActived(_heroId);
        // Only a locked hero can be Activable, and it needs at least the needShard count from
        // RefHeroStar.
        bool activeble = !active && HeroModule.BizHero.GetBoHeroShardCount(_heroId) >= RefHeroStar.GetRefData(_heroId).needShard;
        return active ? HeroActivedState.Actved : (activeble ? HeroActivedState.Activable : HeroActivedState.Unactiveable);
    }

    public enum HeroActivedState
    {
        None,           //英雄id为0，意味着没有对应数据
        Activable,      //拥有解锁该武将的碎片
        Actved,         //已经解锁武将
        Unactiveable    //不可以解锁武将
    }

    /// <summary>
    /// One scroll row: two hero ids, either of which may be the padding id 0, and MoreHeroSign,
    /// which marks the first row of locked heroes that Co_InitHeroInfo sizes with
    /// childPreferHeight.
    /// </summary>
    public struct HeroIdSet
    {
        public int HeroId01;
        public int HeroId02;
        public bool MoreHeroSign;

        public HeroIdSet(int _hero01, int _hero02, bool _moreSign)
        {
            HeroId01 = _hero01;
            HeroId02 = _hero02;
            MoreHeroSign = _moreSign;
        }
    }
}
