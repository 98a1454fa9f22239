//显示无限滚动列表使用
using System.Collections.Generic;
using UnityEngine;

public class GeneralRanklScrollView : InfiniteScrollRect
{

    /// <summary>
    /// Source of curInfoList; InitInfo must set it before RefreshList runs.
    /// </summary>
    private GeneralRankBiz biz; 

    /// <summary>
    /// 排行list
    /// </summary>
    private List<GeneralRankInfo> heroEquipList = new List<GeneralRankInfo>();

    /// <summary>
    /// The three lists split the ranking into entries above, inside and below the window of pooled
    /// items. GetNextItem and GetLastItem move one entry at a time without changing current's size.
    /// </summary>
    private List<GeneralRankInfo> preHeroEquipList = new List<GeneralRankInfo>();// 排行上方列表

    private List<GeneralRankInfo> currentHeroEquipList = new List<GeneralRankInfo>();// 排行当前排名列表

    private List<GeneralRankInfo> rearHeroEquipList = new List<GeneralRankInfo>();// 排行下方列表

    protected override void Start()
    {
        this.content.gameObject.SetActive(true);
    }

    public GeneralRankBiz Winbiz()
    {
        return this.biz;
    }

    public void InitInfo(GeneralRankBiz _biz)
    {
        biz = _biz;

    }
    
    /// <summary>
    /// 根据滚动条的数据更新数据
    /// </summary>
    public void RefreshList()
    {
        InitPosition();
        heroEquipList.Clear();
        preHeroEquipList.Clear();
        currentHeroEquipList.Clear();
        heroEquipList.AddRange(biz.curInfoList);
        //  添加滚动条数据
        int lenth = Mathf.Min(infiniteItemList.Count, heroEquipList.Count);
        // The window starts at the top with the first min(items, entries) rows. Example: 10 items
        // and 25 entries give rows 0–9 here and rows 10–24 in rear.
        this.currentHeroEquipList.AddRange(this.heroEquipList.GetRange(0, lenth));

        rearHeroEquipList.Clear();
        if (heroEquipList.Count > infiniteItemList.Count)
        {
            rearHeroEquipList.AddRange(heroEquipList.GetRange(infiniteItemList.Count, heroEquipList.Count - infiniteItemList.Count));
        }
        // upable is true while rows remain below the window; downable is true once rows have moved
        // above it, so it is false after a refresh.
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        // Reads item 0's height, so the pool must hold at least one item. The content may move
        // height × entries − viewport height past its start, clamped at zero. Example: 100 × 25 −
        // 600 = 1900.
        float height = this.infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(height * biz.curInfoList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        // 列表item赋值
        for (int i = 0; i < infiniteItemList.Count;i++ )
        {
            GeneralRankGroup viewItem = this.infiniteItemList[i] as GeneralRankGroup;
            // When there are fewer entries than pooled items, the spare items are hidden.
            if(i<heroEquipList.Count)
            {
                viewItem.gameObject.SetActive(true);
                viewItem.InitInfo(heroEquipList[i]);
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
    public GeneralRankInfo GetNextItem()
    {
        // This placeholder is returned when no row is left below.
        GeneralRankInfo heroEquipInfo = new GeneralRankInfo(0);
        if (rearHeroEquipList.Count > 0)
        {
            // Slides the window down by one: the first rear row joins the end of current, and
            // current's first row moves to the end of pre. With rows 0–9 shown it returns row 10,
            // leaving rows 1–10 shown and row 0 in pre.
            heroEquipInfo = this.rearHeroEquipList[0];
            rearHeroEquipList.RemoveAt(0);
            currentHeroEquipList.Add(heroEquipInfo);
            preHeroEquipList.Add(currentHeroEquipList[0]);
            currentHeroEquipList.RemoveAt(0);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
        return heroEquipInfo;
    }

    /// <summary>
    /// 获取上一个item
    /// </summary>
    /// <returns></returns>
    public GeneralRankInfo GetLastItem()
    {
        GeneralRankInfo heroEquipInfo = new GeneralRankInfo(0);
        if (preHeroEquipList.Count > 0)
        {
            // Mirror of GetNextItem: the last pre row returns to the front of current, and
            // current's last row goes to the front of rear.
            heroEquipInfo = this.preHeroEquipList[preHeroEquipList.Count - 1];
            preHeroEquipList.RemoveAt(preHeroEquipList.Count-1);
            currentHeroEquipList.Insert(0, heroEquipInfo);
            rearHeroEquipList.Insert(0, currentHeroEquipList[currentHeroEquipList.Count - 1]);
            currentHeroEquipList.RemoveAt(currentHeroEquipList.Count-1);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
        return heroEquipInfo;
    }

}
