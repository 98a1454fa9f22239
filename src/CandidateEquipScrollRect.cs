/*
 * Backs a recycling list of replaceable equipment. A fixed set of CandidateEquipControl rows shows
 * a window of the equipment list, and three lists track what lies above, inside and below that
 * window. RefreshContent fills the window from the top and sets the scroll range. GetNextItem and
 * GetLastItem shift the window by one row and return the equipment the recycled row should now
 * show. ResetContentState empties everything when the panel closes, so RefreshContent must run
 * again before scrolling.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可替换装备的循环列表，每行一件装备。preList 为滚出上方的装备，currentList 对应显示中的行，rearList 为下方未显示的装备
/// </summary>
public class CandidateEquipScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Holds its own copy of the items, so later changes to the caller's list do not alter what is
    /// shown.
    /// </summary>
    private List<HeroEquip> equipList = new List<HeroEquip>();

    private List<HeroEquip> preList = new List<HeroEquip>();
    private List<HeroEquip> currentList = new List<HeroEquip>();
    private List<HeroEquip> rearList = new List<HeroEquip>();

    public void RefreshContent(List<HeroEquip> _equipList)
    {
        content.gameObject.SetActive(true);
        InitPosition();
        equipList.Clear();
        equipList.AddRange(_equipList);
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        // Example: 5 rows and 12 items give 5 shown and 7 in rearList, while 3 items give 3 shown
        // and leave the last 2 rows hidden.
        int count = Mathf.Min(infiniteItemList.Count, equipList.Count);
        currentList.AddRange(equipList.GetRange(0, count));
        if (equipList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(equipList.GetRange(infiniteItemList.Count, equipList.Count - infiniteItemList.Count));
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        float sizeY = infiniteItemList[0].mRect.rect.height;
        contentMinY = content.localPosition.y;
        // The scroll range is item count times row height minus viewport height, clamped at zero
        // so a short list cannot scroll. For example, 12 rows of 100 in a 500 viewport give 700.
        contentMaxY = contentMinY + Mathf.Clamp(sizeY * equipList.Count - mRectTransform.rect.height, 0, float.MaxValue);

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            CandidateEquipControl item = infiniteItemList[i] as CandidateEquipControl;
            if (i < currentList.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(currentList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 关闭界面时回到列表顶部并清空数据，下次打开重新填充
    /// </summary>
    public void ResetContentState()
    {
        equipList.Clear();
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        if (infiniteItemList != null && infiniteItemList.Count > 0)
        {
            InitPosition();
        }
        upable = false;
        downable = false;
    }

    /// <summary>
    /// 向下滚动一行：rear 的第一件进入显示，显示中的第一件移入 pre；没有下一件时返回 null
    /// </summary>
    public HeroEquip GetNextItem()
    {
        HeroEquip result = null;
        if (rearList.Count > 0)
        {
            result = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(result);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return result;
    }

    /// <summary>
    /// This reverses GetNextItem: the last item of preList re-enters at the top, and the bottom
    /// shown item goes back to the front of rearList. It returns null when already at the top.
    /// </summary>
    public HeroEquip GetLastItem()
    {
        HeroEquip result = null;
        if (preList.Count > 0)
        {
            result = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, result);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return result;
    }
}
