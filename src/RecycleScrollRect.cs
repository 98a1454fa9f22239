/*
 * Feeds rows of item stacks to a fixed pool of row views in an infinite scroll list. RefreshItem
 * splits the stacks into rows of four, shows the first rows and keeps the rest in rearItemList.
 * GetNextData and GetLastData then shift one row at a time between the preceding, current and
 * following lists, so the visible window keeps its size while scrolling, and they keep the upable
 * and downable flags in step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 回收滚动条
/// </summary>
public class RecycleScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// 装备合成类
    /// </summary>
    public CombineBiz Biz { get; private set; }

    /// <summary>
    /// Items per row; GetList starts a new OneLineData at every multiple of this.
    /// </summary>
    private const int OneLineNum = 4;
    //一行四个数据,对应行中store里有5行,数据相应,所以这行记录数据.
    private List<OneLineData> itemList = new List<OneLineData>();
    /// <summary>
    /// 刚进来时的中间,加上pre记录的值后共5行
    /// </summary>
    private List<OneLineData> curItemList = new List<OneLineData>();
    //与真正处在的行相比，记录它上面一行
    private List<OneLineData> preItemList = new List<OneLineData>();
    //在需要用到的时候，再将rearData补充，increase
    private List<OneLineData> rearItemList = new List<OneLineData>();

    /// <summary>
    /// 播赋值combine类
    /// </summary>
    /// <param name="_biz"></param>
    public void SetCombineBiz(CombineBiz _biz)
    {
        this.Biz = _biz;
    }

    /// <summary>
    /// 刷新装备滚动条
    /// </summary>
    public void RefreshItem(List<ItemStack> _list)
    {
        if (_list == null)
        {
            return;
        }

        InitPosition();
        // All window lists are rebuilt from scratch, so a refresh starts with nothing in
        // preItemList.
        itemList.Clear();
        curItemList.Clear();
        preItemList.Clear();
        rearItemList.Clear();

        GetList(_list);
        // Example: 10 stacks give 3 rows (4, 4, 2); with 5 pooled views, 3 rows are shown,
        // rearItemList stays empty and 2 views are hidden. With 30 stacks (8 rows), 5 are shown
        // and 3 wait in rearItemList.
        int initItemNum = Mathf.Min(itemList.Count, infiniteItemList.Count);
        curItemList.AddRange(itemList.GetRange(0, initItemNum));
        if (itemList.Count > infiniteItemList.Count)
        {
            rearItemList.AddRange(itemList.GetRange(infiniteItemList.Count, itemList.Count - infiniteItemList.Count));
        }

        // upable means rows remain below to scroll into; downable is false right after a refresh
        // since preItemList is empty.
        upable = rearItemList.Count > 0;
        downable = preItemList.Count > 0;

        RecycleInfiniteItem item = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as RecycleInfiniteItem;
            if (i < curItemList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetData(curItemList[i].lineItemList);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // Content height counts every row, not only the pooled ones, using the first pooled view's
        // height, which requires at least one pooled view; contentMaxY is clamped at 0 when all
        // rows fit in the viewport.
        float itemHeight = infiniteItemList[0].mRect.rect.height;
        float contentHeight = itemHeight * itemList.Count;
        contentMinY = 0f;
        contentMaxY = Mathf.Max(contentMinY, contentHeight - mRectTransform.rect.height);
    }

    /// <summary>
    /// 往上滚动一行Item
    /// </summary>
    /// <returns></returns>
    public OneLineData GetNextData()
    {
        OneLineData oneData = new OneLineData();
        // When no row remains below, an empty OneLineData is returned and the lists are unchanged.
        if (rearItemList.Count > 0)
        {
            oneData = rearItemList[0];
            rearItemList.RemoveAt(0);

            // One row enters at the bottom and one leaves at the top, so curItemList keeps its
            // length.
            curItemList.Add(oneData);
            preItemList.Add(curItemList[0]);
            curItemList.RemoveAt(0);
        }

        upable = rearItemList.Count > 0;
        downable = preItemList.Count > 0;

        return oneData;
    }

    /// <summary>
    /// 往下滚动一行Item
    /// </summary>
    /// <returns></returns>
    public OneLineData GetLastData()
    {
        OneLineData oneData = new OneLineData();
        // Mirror of GetNextData: the last row of preItemList moves to the top of the window and
        // the window's bottom row goes to the front of rearItemList; an empty row is returned when
        // nothing precedes.
        if (preItemList.Count > 0)
        {
            oneData = preItemList[preItemList.Count - 1];
            preItemList.RemoveAt(preItemList.Count - 1);

            curItemList.Insert(0, oneData);
            rearItemList.Insert(0, curItemList[curItemList.Count - 1]);
            curItemList.RemoveAt(curItemList.Count - 1);
        }

        upable = rearItemList.Count > 0;
        downable = preItemList.Count > 0;

        return oneData;
    }

    /// <summary>
    /// 得到顺序表
    /// </summary>
    private void GetList(List<ItemStack> _itemList)
    {
        for (int i = 0, len = _itemList.Count; i < len; i++)
        {
            // Example: stacks 0 to 3 fill the first row and stack 4 starts the second, since 4 % 4
            // is 0.
            int index = i % OneLineNum;
            if (index == 0)
            {
                OneLineData data = new OneLineData();
                itemList.Add(data);
            }
            itemList[itemList.Count - 1].AddItemStack(_itemList[i]);
        }
    }
}


/// <summary>
/// 以行为基本数据内容
/// </summary>
public class OneLineData
{
    /// <summary>
    /// 随物品装备变化而变化
    /// </summary>
    public List<ItemStack> lineItemList = new List<ItemStack>();

    public OneLineData()
    {
    }

    /// <summary>
    /// 向一行中加入物品
    /// </summary>
    public void AddItemStack(ItemStack item)
    {
        lineItemList.Add(item);
    }
}
