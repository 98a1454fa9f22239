/*
 * Feeds guild log entries to a fixed pool of recycled rows by splitting the data into three
 * queues. preList holds entries scrolled past, currentList the entries bound to rows, and rearList
 * those still ahead. RefreshContent clears the queues, and InitInfo fills the rows and sets the
 * content's scroll bounds. As rows recycle, GetNext and GetLast move one entry between queues and
 * update upable and downable. RefreshLogNotify appends a pushed entry or rebuilds from the biz.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildLogScrollRect: InfiniteScrollRect
{
    // 数据
    private List<ClientGuildLog> logList;
    private List<ClientGuildLog> preList    = new List<ClientGuildLog>();
    private List<ClientGuildLog> currentList = new List<ClientGuildLog>();
    private List<ClientGuildLog> rearList   = new List<ClientGuildLog>();

    // 单格的高度
    private float sizeY;

    private GuildLogBiz biz;

    /// <summary>
    /// 初始化显示
    /// </summary>
    public void RefreshContent(List<ClientGuildLog> _logList,
                               GuildLogBiz _biz = null)
    {
        logList = _logList;
        biz = _biz;

        // A null or empty list hides the content and returns before the queues are cleared, so no
        // row is filled.
        if (logList == null || logList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        InitInfo();
    }

    /// <summary>
    /// 由服务器触发的刷新
    /// </summary>
    public void RefreshLogNotify(ClientGuildLog _log)
    {
        // minY is one row past the lower scroll bound. The reload path calls biz, so
        // RefreshContent must have been given a non-null biz beforehand.
        float minY = contentMinY + sizeY;
        if (content.localPosition.y <= minY) // 如果当前位置不在可显示的到底部的区域
        {
            // 重新加载整个列表
            RefreshContent(biz.QueryGuildLogList(), biz);
        }
        else // 可以没有边界的追加底部元素,向上移动一格, 添加到rearList队
        {
            // Raising the upper bound by one row lets the content scroll far enough to reveal the
            // new entry. Queuing it in rearList makes GetNext hand it out when a row recycles.
            contentMaxY += sizeY;

            rearList.Add(_log);
            logList.Add(_log);
        }
    }

    public void Dispose()
    {
        GuildLogInfinitem infinitem = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            infinitem = infiniteItemList[i] as GuildLogInfinitem;
            infinitem.Dispose();
            infinitem.gameObject.SetActive(false);
        }

    }

    #region 前后队数据不够用进行补充显示，具体提供前后队列数据的接口
    /// <summary>
    /// Example: 10 logs and 6 rows start with currentList holding logs 0-5 and rearList 6-9.
    /// GetNext returns log 6, leaving preList [0], currentList 1-6 and rearList 7-9. With rearList
    /// empty it returns a fresh ClientGuildLog and moves nothing.
    /// </summary>
    public ClientGuildLog GetNext()
    {
        ClientGuildLog data = new ClientGuildLog();
        if (rearList.Count > 0)
        {
            // 将首元素+1
            data = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(data);

            // 将尾元素-1
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return data;
    }

    /// <summary>
    /// Reverse of GetNext: the last entry of preList joins the front of the window, and the
    /// window's last entry returns to the head of rearList.
    /// </summary>
    public ClientGuildLog GetLast()
    {
        ClientGuildLog data = new ClientGuildLog();
        if (preList.Count > 0)
        {
            // 前列减一
            data = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, data);

            // 后列加1
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return data;
    }
    #endregion

    #region 初始基础方法
    void InitInfo()
    {
        content.gameObject.SetActive(true);

        InitPosition();

        // Only the first rows get data; any entries beyond the row count wait in rearList, and
        // rows without data are hidden in the loop below.
        int toIntNum = Mathf.Min(infiniteItemList.Count, logList.Count);
        currentList.AddRange(logList.GetRange(0, toIntNum));

        if (logList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(logList.GetRange(infiniteItemList.Count, logList.Count - infiniteItemList.Count));
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        GuildLogInfinitem item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as GuildLogInfinitem;
            if (i < logList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetContent(logList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // 最小区域是content初始的坐标为底线，（为了展示前列
        // 而Y的最大值是，元素总和 - 展示区域的高度， 能到达的最大距离<得到content的值再决定>
        sizeY = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Example: rows 100 high, 10 logs and a 600-high viewport give contentMaxY = contentMinY +
        // 400. With 4 logs the difference is negative and clamps to 0, so the content cannot
        // scroll. Height is read from the first row, so all rows are taken as equal.
        contentMaxY = contentMinY + Mathf.Clamp(sizeY * logList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }   
    #endregion
}
