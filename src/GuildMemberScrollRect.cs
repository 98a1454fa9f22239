/*
 * Feeds guild members to a fixed pool of recycled rows through three queues. preList holds members
 * scrolled past, currentList the members bound to rows, and rearList those still ahead.
 * RefreshContent stores the biz and list and clears the queues, then InitInfo fills the rows and
 * sets the scroll bounds. As rows recycle, GetNext and GetLast move one member between queues and
 * update upable and downable. The biz is handed to each row so the rows can act on members and
 * hear member changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberScrollRect : InfiniteScrollRect
{
    // 数据
    private List<GuildMember> memberList;
    private GuildBaseInfoBiz biz;

    private List<GuildMember> preList = new List<GuildMember>();
    private List<GuildMember> currentList = new List<GuildMember>();
    private List<GuildMember> rearList = new List<GuildMember>();

    /// <summary>
    /// 初始化显示
    /// </summary>
    public void RefreshContent(GuildBaseInfoBiz _biz, List<GuildMember> _memberList)
    {
        biz = _biz;
        memberList = _memberList;

        // A null or empty list hides the content and returns before the queues are cleared, so no
        // row is filled.
        if (memberList == null || memberList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        InitInfo();
    }

    public void Dispose()
    {
        GuildMemberInfiniteItem infinitem = null;

        // The null check lets Dispose run even when the row list was never created.
        if (infiniteItemList != null)
        {
            for (int i = 0; i < infiniteItemList.Count; i++)
            {
                infinitem = infiniteItemList[i] as GuildMemberInfiniteItem;
                infinitem.Dispose();
                infinitem.gameObject.SetActive(false);
            }
        }
    }

    #region 前后队数据不够用进行补充显示，具体提供前后队列数据的接口
    /// <summary>
    /// Example: 25 members and 8 rows start with currentList holding 0-7 and rearList 8-24. GetNext
    /// returns member 8, leaving preList [0], currentList 1-8 and rearList 9-24. With rearList
    /// empty it returns a blank GuildMember, which the rows detect by PlayerId 0.
    /// </summary>
    public GuildMember GetNext()
    {
        GuildMember data = new GuildMember();
        if (rearList.Count > 0)
        {
            // 将首元素-1
            data = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(data);

            // 将尾元素+1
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
    public GuildMember GetLast()
    {
        GuildMember data = new GuildMember();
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

        // Only the first rows get data; members beyond the row count wait in rearList, and rows
        // without data are hidden in the loop below.
        int toIntNum = Mathf.Min(infiniteItemList.Count, memberList.Count);
        currentList.AddRange(memberList.GetRange(0, toIntNum));

        if (memberList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(memberList.GetRange(infiniteItemList.Count, memberList.Count - infiniteItemList.Count));
        }

        upable   = rearList.Count > 0;
        downable = preList.Count  > 0;

        GuildMemberInfiniteItem item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as GuildMemberInfiniteItem;
            if (i < memberList.Count)
            {
                item.gameObject.SetActive(true);
                // Each filled row receives this biz, which it uses for button actions and
                // member-change events.
                item.SetContent(this.biz, memberList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // 最小区域是content初始的坐标为底线，（为了展示前列
        // 而Y的最大值是，元素总和 - 展示区域的高度， 能到达的最大距离<得到content的值再决定>
        float sizeY = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Example: rows 120 high, 10 members and a 600-high viewport give contentMaxY =
        // contentMinY + 600. If members fill no more than the viewport, the clamp makes both
        // bounds equal and the content stays put.
        contentMaxY = contentMinY + Mathf.Clamp(sizeY * memberList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }
    #endregion
}
