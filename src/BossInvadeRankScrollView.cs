/*
 * Keeps a window over the damage rank list that is as large as the row objects under content.
 * RefreshContent splits the data into current and rear parts. GetNextItem and GetLastItem slide
 * the window by one entry and return the entry that comes into view. Co_InitInfo fills the rows
 * one frame later and sets the content's scroll bounds. The upable and downable flags are
 * recomputed after every change, from whether anything remains below or above.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魔王入侵伤害排行列表：行只显示一段数据，preList 是滚过上方的，currentList 是行上的，rearList 是下方的
/// </summary>
public class BossInvadeRankScrollView : InfiniteScrollRect
{
    /// <summary>
    /// Replaced by reference on each refresh; the three window lists hold the same entry objects,
    /// not copies.
    /// </summary>
    private List<BossAttackRankPlayerData> dataList = new List<BossAttackRankPlayerData>();
    private readonly List<BossAttackRankPlayerData> preList = new List<BossAttackRankPlayerData>();
    private readonly List<BossAttackRankPlayerData> currentList = new List<BossAttackRankPlayerData>();
    private readonly List<BossAttackRankPlayerData> rearList = new List<BossAttackRankPlayerData>();
    private Go_BossAttackRankListItem[] itemArray;

    public void RefreshContent(List<BossAttackRankPlayerData> _dataList)
    {
        dataList = _dataList;
        itemArray = content.GetComponentsInChildren<Go_BossAttackRankListItem>(true);

        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        // With 10 rows and 25 entries, current takes entries 0 to 9 and rear takes 10 to 24; with
        // 4 entries, current takes all 4, rear is empty and upable is false.
        int currentCount = Mathf.Min(itemArray.Length, dataList.Count);
        currentList.AddRange(dataList.GetRange(0, currentCount));
        rearList.AddRange(dataList.GetRange(currentCount, dataList.Count - currentCount));
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        content.gameObject.SetActive(dataList.Count > 0);
        // When the view is inactive, no coroutine runs, so the rows keep their previous contents
        // until a refresh arrives while it is active.
        if (dataList.Count > 0 && gameObject.activeInHierarchy)
        {
            StartCoroutine(Co_InitInfo());
        }
    }

    /// <summary>
    /// 下方滚入的一行，窗口下移一格；没有时返回 null
    /// </summary>
    public BossAttackRankPlayerData GetNextItem()
    {
        BossAttackRankPlayerData data = null;
        if (rearList.Count > 0)
        {
            data = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(data);
            // For example, with entries 0 to 9 showing, entry 10 joins the end of current and
            // entry 0 moves to the end of pre, so current always keeps its size.
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return data;
    }

    /// <summary>
    /// 上方滚入的一行，窗口上移一格；没有时返回 null
    /// </summary>
    public BossAttackRankPlayerData GetLastItem()
    {
        BossAttackRankPlayerData data = null;
        if (preList.Count > 0)
        {
            // Takes the nearest entry above, the last one in pre, and pushes current's last entry
            // to the front of rear, which reverses one GetNextItem step exactly.
            data = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, data);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return data;
    }

    // 等一帧布局完成，再从上往下填行
    IEnumerator Co_InitInfo()
    {
        yield return null;
        InitPosition();
        for (int i = 0; i < itemArray.Length; i++)
        {
            // Rows beyond the entries in current are hidden, so a short list never shows stale
            // rows.
            bool used = i < currentList.Count;
            itemArray[i].gameObject.SetActive(used);
            if (used)
            {
                itemArray[i].Init(currentList[i]);
            }
        }
        if (itemArray.Length > 0)
        {
            float sizeY = itemArray[0].GetComponent<RectTransform>().sizeDelta.y;
            contentMinY = content.localPosition.y;
            // With rows 80 high, 25 entries and a 600-high viewport, the content may scroll 2000 -
            // 600 = 1400 above its start; a list shorter than the viewport clamps to 0, so it does
            // not scroll.
            contentMaxY = contentMinY + Mathf.Clamp(sizeY * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        }
    }
}
