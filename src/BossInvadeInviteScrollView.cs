using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players the raid leader may invite: the rows show a window of them; preList holds those
/// scrolled past above the rows, currentList those on the rows, rearList those below.
/// </summary>
public class BossInvadeInviteScrollView : InfiniteScrollRect
{
    private List<BIInviteeData> dataList = new List<BIInviteeData>();
    private readonly List<BIInviteeData> preList = new List<BIInviteeData>();
    private readonly List<BIInviteeData> currentList = new List<BIInviteeData>();
    private readonly List<BIInviteeData> rearList = new List<BIInviteeData>();
    private Go_BossAttackInviteItem[] itemArray;
    private BossInvadeInviteBiz biz;

    public void RefreshContent(List<BIInviteeData> _dataList, BossInvadeInviteBiz _biz)
    {
        biz = _biz;
        dataList = _dataList ?? new List<BIInviteeData>();
        itemArray = content.GetComponentsInChildren<Go_BossAttackInviteItem>(true);

        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        int currentCount = Mathf.Min(itemArray.Length, dataList.Count);
        currentList.AddRange(dataList.GetRange(0, currentCount));
        rearList.AddRange(dataList.GetRange(currentCount, dataList.Count - currentCount));
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        content.gameObject.SetActive(dataList.Count > 0);
        if (dataList.Count > 0 && gameObject.activeInHierarchy)
        {
            StartCoroutine(Co_InitInfo());
        }
    }

    /// <summary>
    /// The player that scrolls in below, moving the window down one; an empty one (PlayerId 0) when
    /// none is left.
    /// </summary>
    public BIInviteeData GetNextItem()
    {
        BIInviteeData data = new BIInviteeData();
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
    /// The player that scrolls in above, moving the window up one; an empty one when none is left.
    /// </summary>
    public BIInviteeData GetLastItem()
    {
        BIInviteeData data = new BIInviteeData();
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

    // One frame for the layout to settle, then the rows are filled from the top.
    IEnumerator Co_InitInfo()
    {
        yield return null;
        InitPosition();
        for (int i = 0; i < itemArray.Length; i++)
        {
            bool used = i < currentList.Count;
            itemArray[i].gameObject.SetActive(used);
            if (used)
            {
                itemArray[i].Init(currentList[i], biz);
            }
        }
        if (itemArray.Length > 0)
        {
            float sizeY = itemArray[0].GetComponent<RectTransform>().sizeDelta.y;
            contentMinY = content.localPosition.y;
            contentMaxY = contentMinY + Mathf.Clamp(sizeY * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        }
    }
}
