/*
 * Splits a data list into three windows for an infinite scroll rect that reuses a fixed pool of
 * item views: entries already scrolled past above (pre), entries bound to the pooled views
 * (current) and entries still below (rear). RefreshContent stores the list, and InitHeroEquipInfo
 * fills the current window with as many entries as there are pooled views, hides spare views and
 * sets the content's scroll range. GetNextItem and GetLastItem each move one entry across the
 * windows and recompute the upable and downable flags. ResetContentState unbinds every pooled view
 * when the component is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpEquipScrollView : InfiniteScrollRect {

    //从上往下
    List<CombatPowerSecondGuideData> heroEquipList;
    List<CombatPowerSecondGuideData> preHeroEquipList = new List<CombatPowerSecondGuideData>();
    List<CombatPowerSecondGuideData> currentHeroEquipList = new List<CombatPowerSecondGuideData>(); // 当前展示
    List<CombatPowerSecondGuideData> rearHeroEquipList = new List<CombatPowerSecondGuideData>();

    public void RefreshContent(List<CombatPowerSecondGuideData> _heroEquipList)
    {
        // A null list returns before InitHeroEquipInfo, so the views keep whatever they showed
        // before.
        heroEquipList = _heroEquipList;
        if (heroEquipList == null)
            return;

        InitHeroEquipInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ResetContentState();
    }

    void InitHeroEquipInfo()
    {
        content.gameObject.SetActive(true);

        InitPosition();

        preHeroEquipList.Clear();
        currentHeroEquipList.Clear();
        rearHeroEquipList.Clear();

        // Example: with 5 pooled views and 12 entries, current gets entries 0–4, rear gets 5–11
        // and pre stays empty.
        int addLangth = Mathf.Min(infiniteItemList.Count, heroEquipList.Count);
        currentHeroEquipList.AddRange(heroEquipList.GetRange(0, addLangth));

        if (heroEquipList.Count > infiniteItemList.Count) {
            rearHeroEquipList.AddRange(heroEquipList.GetRange(infiniteItemList.Count, heroEquipList.Count - infiniteItemList.Count));
        }

        // Right after a refresh downable is always false, because pre was just cleared; upable is
        // true only when some entries did not fit in the pool.
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        Go_PowerUpListItem item = null;
        for (int i = 0; i < infiniteItemList.Count; i++) {
            // The cast assumes every pooled view is a Go_PowerUpListItem; views beyond the entry
            // count are hidden rather than bound.
            item = infiniteItemList[i] as Go_PowerUpListItem;
            if (i < heroEquipList.Count) {
                item.gameObject.SetActive(true);
                item.Init(heroEquipList[i]);
            } else {
                item.gameObject.SetActive(false);
            }
        }

        // The first pooled view's height is used for every row, so the pool must not be empty and
        // rows are treated as equal height. Example: 100 px rows, 12 entries, 500 px viewport
        // gives a range of 700 px; if all rows fit, the clamp makes it 0 and nothing scrolls.
        var height = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(height * heroEquipList.Count - mRectTransform.rect.height, 0, float.MaxValue);

    }

    /// <summary>
    /// Moves the first rear entry onto the end of current and the first current entry onto the end
    /// of pre, so current keeps its size; returns the entry that came into view, or null when rear
    /// is empty.
    /// </summary>
    public CombatPowerSecondGuideData GetNextItem()
    {
        CombatPowerSecondGuideData result = null;

        if(rearHeroEquipList.Count > 0) {

            result = rearHeroEquipList[0];
            rearHeroEquipList.RemoveAt(0);

            currentHeroEquipList.Add(result);

            preHeroEquipList.Add(currentHeroEquipList[0]);
            currentHeroEquipList.RemoveAt(0);
        }

        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        return result;
    }

    /// <summary>
    /// Mirror of GetNextItem: the last pre entry goes to the front of current and the last current
    /// entry goes to the front of rear; returns null when pre is empty.
    /// </summary>
    public CombatPowerSecondGuideData GetLastItem()
    {
        CombatPowerSecondGuideData result = null;

        if (preHeroEquipList.Count > 0) {
            result = preHeroEquipList[preHeroEquipList.Count - 1];
            preHeroEquipList.RemoveAt(preHeroEquipList.Count - 1);

            currentHeroEquipList.Insert(0, result);

            rearHeroEquipList.Insert(0, currentHeroEquipList[currentHeroEquipList.Count - 1]);
            currentHeroEquipList.RemoveAt(currentHeroEquipList.Count - 1);
        }

        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        return result;
    }

    public void ResetContentState()
    {
        // The null check lets this run on destroy even if the pool was never built.
        if (infiniteItemList != null) {
            Go_PowerUpListItem item = null;
            for (int i = 0; i < infiniteItemList.Count; i++) {
                item = infiniteItemList[i] as Go_PowerUpListItem;
                item.UnInit();
            }

        }
    }


}
