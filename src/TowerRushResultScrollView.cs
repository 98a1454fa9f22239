/*
 * Windows the biz's sweep result list over a fixed pool of recycled rows using three lists:
 * entries scrolled past above (pre), entries currently shown in rows (current), and entries still
 * below (rear). InitInfo must set the biz before RefreshList, which copies
 * TowerBiz.TowerResulInfoList, fills the rows and sets the scroll bounds. GetNextItem and
 * GetLastItem each move one entry between the lists as a row is recycled, and they keep upable and
 * downable in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerRushResultScrollView : InfiniteScrollRect
{
	private TowerBiz biz;
	
	/// <summary>
	/// A full copy of the biz's result list, taken on each refresh.
	/// </summary>
	private List<TowerResulInfo> guildApplyList = new List<TowerResulInfo>();
	private List<TowerResulInfo> preGuildApplyList = new List<TowerResulInfo>();
	private List<TowerResulInfo> currentGuildApplyList = new List<TowerResulInfo>();
	private List<TowerResulInfo> rearGuildApplyList = new List<TowerResulInfo>();
	
	public TowerBiz Winbiz()
	{
		return biz;
	}
	
	public void InitInfo(TowerBiz _biz)
	{
		biz = _biz;
		
	}
	
	protected override void Start()
	{
		base.Start();
		content.gameObject.SetActive(true);
	}
	
	public void RefreshList()
	{
		this.InitPosition();
		
		guildApplyList.Clear();
		preGuildApplyList.Clear();
		this.currentGuildApplyList.Clear();
		
		guildApplyList.AddRange(biz.TowerResulInfoList);
		
		// Example: 5 rows and 12 results put entries 0 to 4 in current and 5 to 11 in rear, with
		// pre empty.
		int currentShowGuildCount = Mathf.Min(infiniteItemList.Count, guildApplyList.Count);
		
		currentGuildApplyList.AddRange(guildApplyList.GetRange(0, currentShowGuildCount));
		
		rearGuildApplyList.Clear();
		
		if(guildApplyList.Count > infiniteItemList.Count)
		{
			rearGuildApplyList.AddRange(guildApplyList.GetRange(infiniteItemList.Count, guildApplyList.Count - infiniteItemList.Count));
		}
		
		
        // upable is true while entries remain below; downable is true while entries lie above.
        this.upable = this.rearGuildApplyList.Count > 0;
        this.downable = this.preGuildApplyList.Count > 0;
		
        // Takes the row height from the first pooled row, so the pool must hold at least one row.
        float itemHeight = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Example: rows 100 high, 12 entries and a 400-high view give a maximum 800 above the
        // minimum. When all entries fit, the clamp keeps the range at 0.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * biz.TowerResulInfoList.Count - mRectTransform.rect.height,0, float.MaxValue);
		
        TowerRushResultItem item;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as TowerRushResultItem;
			
            if (i < guildApplyList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitInfo(guildApplyList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
	}
	
    /// <summary>
    /// Moves the first rear entry to the end of current and the first current entry to pre.
    /// Example: pre [], current [0..4], rear [5..11] returns 5 and leaves pre [0] and current
    /// [1..5]. With rear empty it returns a new TowerResulInfo and changes nothing.
    /// </summary>
    public TowerResulInfo GetNextItem()
    {
        TowerResulInfo info = new TowerResulInfo();

        if (rearGuildApplyList.Count > 0)
        {
            info = rearGuildApplyList[0];
            rearGuildApplyList.RemoveAt(0);
            currentGuildApplyList.Add(info);
			
            preGuildApplyList.Add(currentGuildApplyList[0]);
            currentGuildApplyList.RemoveAt(0);
        }
        this.upable = this.rearGuildApplyList.Count > 0;
        this.downable = this.preGuildApplyList.Count > 0;
        return info;
    }

    /// <summary>
    /// The reverse of GetNextItem. It moves the last pre entry to the front of current and the last
    /// current entry to the front of rear, and with pre empty it returns a new TowerResulInfo.
    /// </summary>
    public TowerResulInfo GetLastItem()
    {
        TowerResulInfo info = new TowerResulInfo();

        if (preGuildApplyList.Count > 0)
        {
            info = preGuildApplyList[preGuildApplyList.Count - 1];
            preGuildApplyList.RemoveAt(preGuildApplyList.Count - 1);
            currentGuildApplyList.Insert(0, info);
			
            rearGuildApplyList.Insert(0,currentGuildApplyList[currentGuildApplyList.Count -1]);
            currentGuildApplyList.RemoveAt(currentGuildApplyList.Count -1);
        }
        this.upable = this.rearGuildApplyList.Count > 0;
        this.downable = this.preGuildApplyList.Count > 0;

        return info;
    }
}
