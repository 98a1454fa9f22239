using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The damage rank list of the boss raid: preList holds the players scrolled past above the rows,
/// currentList those on the rows, rearList those below.
/// </summary>
public class BossInvadeRankScrollView : InfiniteScrollRect
{
    private List<BossAttackRankPlayerData> dataList = new List<BossAttackRankPlayerData>();
    private readonly List<BossAttackRankPlayerData> preList = new List<BossAttackRankPlayerData>();
    private readonly List<BossAttackRankPlayerData> currentList = new List<BossAttackRankPlayerData>();
    private readonly List<BossAttackRankPlayerData> rearList = new List<BossAttackRankPlayerData>();

    public void RefreshContent(List<BossAttackRankPlayerData> _dataList)
    {
        dataList = _dataList ?? new List<BossAttackRankPlayerData>();
        Go_BossAttackRankListItem[] itemArray = content.GetComponentsInChildren<Go_BossAttackRankListItem>(true);

        InitPosition();
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        int currentCount = Mathf.Min(itemArray.Length, dataList.Count);
        currentList.AddRange(dataList.GetRange(0, currentCount));
        rearList.AddRange(dataList.GetRange(currentCount, dataList.Count - currentCount));
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < itemArray.Length; i++)
        {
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
            contentMaxY = contentMinY + Mathf.Clamp(sizeY * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        }
    }

    /// <summary>
    /// 下面滚进来的玩家，没有时为null
    /// </summary>
    public BossAttackRankPlayerData GetNextItem()
    {
        BossAttackRankPlayerData data = null;
        if (rearList.Count > 0)
        {
            data = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(data);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return data;
    }

    /// <summary>
    /// 上面滚进来的玩家，没有时为null
    /// </summary>
    public BossAttackRankPlayerData GetLastItem()
    {
        BossAttackRankPlayerData data = null;
        if (preList.Count > 0)
        {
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
}
