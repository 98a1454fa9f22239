//显示无限滚动列表使用
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加入工会UI类
/// </summary>
public class GuildApplyScrollView : InfiniteScrollRect
{

    /// <summary>
    /// Supplies CurguildList and GetNewRecommendNum; InitInfo must set it before either refresh
    /// method runs.
    /// </summary>
    private GuildApplyListBiz biz;

    #region 公共方法
    /// <summary>
    /// 可申请工会list
    /// </summary>
    private List<GuildSpecificInfo> guildApplyList = new List<GuildSpecificInfo>();

    /// <summary>
    /// Same above/inside/below split as the ranking scroll view, applied to guild entries.
    /// </summary>
    private List<GuildSpecificInfo> preGuildApplyList = new List<GuildSpecificInfo>();// 可申请工会上方列表

    private List<GuildSpecificInfo> currentGuildApplyList = new List<GuildSpecificInfo>();// 可申请工会当前排名列表

    private List<GuildSpecificInfo> rearGuildApplyList = new List<GuildSpecificInfo>();// 可申请工会下方列表

    public GuildApplyListBiz Winbiz()
    {
        return biz;
    }
    public void InitInfo(GuildApplyListBiz _biz) {
        biz = _biz;
    }

	protected override void Start()
	{
        base.Start();
        content.gameObject.SetActive(true);
	}

    /// <summary>
    /// 点击之后刷新
    /// </summary>
    public void NextRefreshList()
    {
        float height = this.infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;

        // contentMaxY grows with the new count while contentMinY is kept from RefreshList, so the
        // scroll start is unchanged. The extra 80 matches RefreshList.
        contentMaxY = contentMinY + Mathf.Clamp(height * biz.CurguildList.Count - mRectTransform.rect.height + 80, 0, float.MaxValue);
        //  添加滚动条数据
        int newRecommendNum = this.biz.GetNewRecommendNum();
        // Appends the last newRecommendNum entries below the window. Example: 40 entries with 20
        // new adds entries 20–39. The count must not exceed the list length, or GetRange throws.
        this.rearGuildApplyList.AddRange(this.biz.CurguildList.GetRange(this.biz.CurguildList.Count-newRecommendNum,newRecommendNum));

        // Only upable is updated; pre and current keep their entries.
        upable = rearGuildApplyList.Count > 0;

        // 列表item赋值
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GuildListGroup viewItem = this.infiniteItemList[i] as GuildListGroup;
            // Rebinds items to the unchanged current window, not to the start of the list, so the
            // visible rows stay put.
            if (i < currentGuildApplyList.Count)
            {
                viewItem.gameObject.SetActive(true);
                viewItem.InitInfo(currentGuildApplyList[i], biz);
            }
            else
            {
                viewItem.gameObject.SetActive(false);
            }
        }

        this.ProcessCrossTopBorder();
    }

    /// <summary>
    /// 根据滚动条的数据更新数据
    /// </summary>
    public void RefreshList() {
        InitPosition();
        guildApplyList.Clear();
        preGuildApplyList.Clear();
        currentGuildApplyList.Clear();
        guildApplyList.AddRange(biz.CurguildList);
        //  添加滚动条数据
        int lenth = Mathf.Min(infiniteItemList.Count, guildApplyList.Count);
        // The window starts at the top with the first min(items, entries) guilds; the rest go to
        // rear.
        this.currentGuildApplyList.AddRange(this.guildApplyList.GetRange(0, lenth));

        rearGuildApplyList.Clear();
        if (guildApplyList.Count > infiniteItemList.Count)
        {
            rearGuildApplyList.AddRange(guildApplyList.GetRange(infiniteItemList.Count, guildApplyList.Count - infiniteItemList.Count));
        }

        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;

        float height = this.infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Same bound as the ranking list plus 80. Example: 100 × 12 − 600 + 80 = 680. With few
        // entries the clamp gives 0 and the content cannot move.
        contentMaxY = contentMinY + Mathf.Clamp(height * biz.CurguildList.Count - mRectTransform.rect.height + 80, 0, float.MaxValue);
        // 列表item赋值
        for (int i = 0; i < infiniteItemList.Count;i++ )
        {
            GuildListGroup viewItem = this.infiniteItemList[i] as GuildListGroup;
            if(i<guildApplyList.Count)
            {
                viewItem.gameObject.SetActive(true);
                // Each item gets the biz as well, which it can use for its own requests.
                viewItem.InitInfo(guildApplyList[i], biz);
            }
            else
            {
                viewItem.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 获取下一个item
    /// </summary>
    /// <returns></returns>
    public GuildSpecificInfo GetNextItem()
    {
        // This placeholder is returned when nothing remains below.
        GuildSpecificInfo heroEquipInfo = new GuildSpecificInfo();
        if (rearGuildApplyList.Count > 0)
        {
            // Shifts the window down by one: the first rear guild enters current, and current's
            // head moves to pre.
            heroEquipInfo = this.rearGuildApplyList[0];
            rearGuildApplyList.RemoveAt(0);
            currentGuildApplyList.Add(heroEquipInfo);
            preGuildApplyList.Add(currentGuildApplyList[0]);
            currentGuildApplyList.RemoveAt(0);
        }
        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;
        return heroEquipInfo;
    }

    /// <summary>
    /// 获取上一个item
    /// </summary>
    /// <returns></returns>
    public GuildSpecificInfo GetLastItem()
    {
        GuildSpecificInfo heroEquipInfo = new GuildSpecificInfo();
        if (preGuildApplyList.Count > 0)
        {
            // Reverse shift: the last pre guild returns to current's front, and current's tail
            // goes back to rear's front.
            heroEquipInfo = this.preGuildApplyList[preGuildApplyList.Count - 1];
            preGuildApplyList.RemoveAt(preGuildApplyList.Count-1);
            currentGuildApplyList.Insert(0, heroEquipInfo);
            rearGuildApplyList.Insert(0, currentGuildApplyList[currentGuildApplyList.Count - 1]);
            currentGuildApplyList.RemoveAt(currentGuildApplyList.Count-1);
        }
        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;
        return heroEquipInfo;
    }

    #endregion

}
