/*
 * Drives the guild join-request list as an infinite scroll over a fixed pool of
 * GuildJoinRequestInfiniteItem rows. It uses the same three lists as the hero selection list:
 * preList for requests scrolled past, currentList for requests bound to rows, and rearList for
 * requests still below. The lists work per request, with no grouping. RefreshContent stores the
 * biz and list, clears the lists and calls InitInfo, which binds the first rows and sets the
 * scroll bounds. Rows call GetNext and GetLast as they recycle, and each call moves one request
 * and updates upable and downable.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加入申请无限滚动组件
/// </summary>
public class GuildJoinRequestScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// 加入请求列表 
    /// </summary>
    List<JoinRequestInfo> applyList;
    GuildOperationBiz biz;

    List<JoinRequestInfo> preList = new List<JoinRequestInfo>();
    List<JoinRequestInfo> currentList = new List<JoinRequestInfo>();
    List<JoinRequestInfo> rearList = new List<JoinRequestInfo>();

    /// <summary>
    /// 更新招募列表
    /// </summary>
    public void RefreshContent(GuildOperationBiz _biz, List<JoinRequestInfo> _applyList)
    {
        biz = _biz;
        applyList = _applyList;

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        InitInfo();
    }

    /// <summary>
    /// 获取下一个数据对象
    /// </summary>
    public JoinRequestInfo GetNext()
    {
        // When rearList is empty, a new JoinRequestInfo is returned and the lists are not changed.
        // The calling row ignores it when its PlayerInstId is not positive.
        JoinRequestInfo _itemStack = new JoinRequestInfo();
        if (rearList.Count > 0)
        {
            _itemStack = rearList[0];
            rearList.RemoveAt(0);

            currentList.Add(_itemStack);

            // The oldest current request moves to preList, so currentList stays the same size as
            // the pool.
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
    public JoinRequestInfo GetLast()
    {
        JoinRequestInfo _itemStack = new JoinRequestInfo();

        if (preList.Count > 0)
        {
            // This mirrors GetNext: the newest request in preList becomes the first current
            // request, and the last current request returns to the front of rearList.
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

    void InitInfo()
    {
        content.gameObject.SetActive(true);

        InitPosition();

        // Example: 4 pool rows and 7 requests put requests 0 to 3 in currentList and requests 4 to
        // 6 in rearList.
        int initCount = Mathf.Min(infiniteItemList.Count, applyList.Count);
        currentList.AddRange(applyList.GetRange(0, initCount));

        if (applyList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(applyList.GetRange(infiniteItemList.Count, applyList.Count - infiniteItemList.Count));
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GuildJoinRequestInfiniteItem infiniteItemItem = infiniteItemList[i] as GuildJoinRequestInfiniteItem;

            // Indexing applyList directly matches currentList here, because the first set of rows
            // always starts at index 0.
            if (i < applyList.Count)
            {
                infiniteItemItem.gameObject.SetActive(true);
                infiniteItemItem.Init(biz, applyList[i]);
            }
            else
            {
                infiniteItemItem.gameObject.SetActive(false);
            }
        }

        //设定Content的边界
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Example: row height 120, 7 requests and a viewport of 480 give a scroll range of 360. A
        // list shorter than the viewport clamps to 0.
        contentMaxY = contentMinY + Mathf.Clamp((itemHeight * applyList.Count) - mRectTransform.rect.height, 0, float.MaxValue);
    }
}
