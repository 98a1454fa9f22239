/*
 * Shows the player's heroes as an infinite scroll list, packing them into rows of five
 * (HeroHelpGroup). A fixed pool of GuildHeroSelectInfiniteItem rows displays those groups. The
 * groups are split across three lists: preList holds groups scrolled past above, currentList holds
 * groups bound to pool rows, and rearList holds groups still below. GetNext and GetLast move one
 * group between the lists as a row recycles, and they update the upable and downable flags.
 * RefreshContent clears the lists, regroups the data and calls InitInfo, which binds the first
 * groups and sets the content scroll bounds.
 */
using UnityEngine;
using System.Collections.Generic;
using static HeroModule;

/// <summary>
/// 助力英雄无限滚动
/// </summary>
public class GuildHeroSelecScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Heroes per row. This matches the five cells each GuildHeroSelectInfiniteItem builds.
    /// </summary>
    const int OneLineNum = 5;
    List<HeroHelpGroup> itemList;
    GuildMutualHelpBiz biz;

    List<HeroHelpGroup> preList = new List<HeroHelpGroup>();
    List<HeroHelpGroup> currentList = new List<HeroHelpGroup>();
    List<HeroHelpGroup> rearList = new List<HeroHelpGroup>();

    public class HeroHelpGroup
    {
        public List<BoHero> HeroIDArray;

        public void Add(BoHero _itemStack)
        {
             if (HeroIDArray == null)
             {
                  HeroIDArray = new List<BoHero>();
             }
             
              HeroIDArray.Add(_itemStack);
        }
    }
    
    public GuildMutualHelpBiz Biz() 
    {
	    return biz;
    }

    /// <summary>
    /// 更新英雄列定
    /// </summary>
    public void RefreshContent(List<BoHero> _itemStackList, GuildMutualHelpBiz _biz)
    {
        // An empty or null list hides the content and leaves the stored biz and lists unchanged.
        if (_itemStackList == null || _itemStackList.Count == 0)
        {
            content.gameObject.SetActive(false);
            return;
        }
        biz = _biz;
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        itemList = AllocItemStack(_itemStackList, OneLineNum);

        InitInfo();
    }

    /// <summary>
    /// 更新英雄列定数据
    /// </summary>
    List<HeroHelpGroup> AllocItemStack(List<BoHero> _itemList, int _quota)
    {
        if (_itemList == null || _itemList.Count == 0)
        {
            return null;
        }
        
        List<HeroHelpGroup> itemStackList = new List<HeroHelpGroup>();

        for (int iter = _itemList.Count, i = 0; i < iter; i++)
        {
            // A new group starts at every multiple of the quota. Example: 12 heroes with quota 5
            // start groups at i = 0, 5 and 10, giving sizes 5, 5 and 2.
            int index = i % _quota;

            if (index == 0)
            {
                HeroHelpGroup group = new HeroHelpGroup();
                itemStackList.Add(group);
            }

            itemStackList[itemStackList.Count - 1].Add(_itemList[i]);
        }

        return itemStackList;
    }

    void InitInfo() 
    {
        content.gameObject.SetActive(true);

        InitPosition();

        // Example: with 6 pool rows and 10 groups, currentList takes groups 0 to 5 and rearList
        // takes groups 6 to 9.
        int initCount = Mathf.Min(infiniteItemList.Count, itemList.Count);
        currentList.AddRange(itemList.GetRange(0, initCount));

        if (itemList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(itemList.GetRange(infiniteItemList.Count, itemList.Count - infiniteItemList.Count));
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GuildHeroSelectInfiniteItem infiniteItemItem = infiniteItemList[i] as GuildHeroSelectInfiniteItem;

            if (i < currentList.Count)
            {
                infiniteItemItem.gameObject.SetActive(true);

                infiniteItemItem.Init(currentList[i]);
            }
            else
            {
                infiniteItemItem.gameObject.SetActive(false);
            }
        }

        //设定Content的边界
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Example: row height 100, 10 groups and a viewport of 400 give a scroll range of 600.
        // When the rows fit in the viewport, the clamp gives 0, so there is no scrolling.
        contentMaxY = contentMinY + Mathf.Clamp((itemHeight * itemList.Count) - mRectTransform.rect.height, 0, float.MaxValue);
    }

    /// <summary>
    /// 获取下一个数据对象
    /// </summary>
    public HeroHelpGroup GetNext() 
    {
        // When rearList is empty, a fresh group with a null HeroIDArray is returned and the lists
        // are not changed, so the receiving row hides all of its cells.
        HeroHelpGroup _itemStack = new HeroHelpGroup();
        if (rearList.Count > 0)
        {
            _itemStack = rearList[0];
            rearList.RemoveAt(0);

            currentList.Add(_itemStack);

            // Moving the front group to preList keeps currentList the same size as the pool.
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return _itemStack;
    }

    /// <summary>
    /// 获取上一个数据对象
    /// </summary>
    public HeroHelpGroup GetLast() 
    {
        HeroHelpGroup _itemStack = new HeroHelpGroup();

        if (preList.Count > 0)
        {
            // This mirrors GetNext: the last group in preList becomes the first current group, and
            // the last current group goes back to the front of rearList.
            _itemStack = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);

            currentList.Insert(0, _itemStack);

            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return _itemStack;
    }

}
