/*
 * Scrolls a list of quest ids through a fixed pool of QuestInfiniteItem rows. The ids are split
 * into preList above the view, currentList in the visible rows and rearList below. GetNext and
 * GetLast move one id across those lists and reset upable and downable. RefreshContent must run
 * first: it stores the biz and ids and starts Co_InitInfo, which fills the rows one per frame and
 * sets the content scroll range.
 */
using UnityEngine;
using UniRx;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

//使用 InfiniteScrollView 实现
public class QuestScrollRect : InfiniteScrollRect
{
    private List<int> preList = new List<int>();
    private List<int> questList;
    private List<int> currentList = new List<int>();
    private List<int> rearList = new List<int>();

    private QuestBiz biz;

    public void RefreshContent(QuestBiz _biz, List<int> _questList)
    {
        biz = _biz;
        questList = _questList;
        // An empty or null list only hides the content and returns before the three lists are
        // cleared.
        if (questList == null || questList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        // Stopping by name first keeps a single fill coroutine alive when RefreshContent is called
        // again before the last fill ends.
        StopCoroutine("Co_InitInfo");
        StartCoroutine("Co_InitInfo");
    }

    public int GetNext()
    {
        // Returns 0 when nothing is left below. With ids a to f and 4 rows: current a-d, rear e,f;
        // GetNext returns e, leaving pre a, current b-e and rear f.
        int _show = 0;
        if (rearList.Count > 0)
        {
            _show = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(_show);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return _show;
    }

    public int GetLast()
    {
        int _show = 0;
        if (preList.Count > 0)
        {
            _show = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, _show);
            // Mirror of GetNext: the last visible id moves to the front of rearList. From pre a,
            // current b-e, GetLast returns a and restores current a-d.
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return _show;
    }

    public void HideContent()
    {
        StopCoroutine("Co_InitInfo");
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    IEnumerator Co_InitInfo()
    {
        content.gameObject.SetActive(true);
        InitPosition();
        // _min covers having fewer quests than rows, so GetRange never reads past questList.
        int _min = Mathf.Min(infiniteItemList.Count, questList.Count);
        currentList.AddRange(questList.GetRange(0, _min));
        if (questList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(questList.GetRange(infiniteItemList.Count, questList.Count - infiniteItemList.Count));
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            QuestInfiniteItem _itemInfo = infiniteItemList[i] as QuestInfiniteItem;
            _itemInfo.Init(biz);
            if (i < questList.Count)
            {
                _itemInfo.gameObject.SetActive(true);
                _itemInfo.SetContent(questList[i]);
                // Yielding after each filled row spreads SetContent calls over frames; rows beyond
                // the list are hidden without waiting.
                yield return null;
            }
            else
            {
                _itemInfo.gameObject.SetActive(false);
            }
        }
        float _sizeY = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // For 100-high rows, 6 quests and a 400-high view, the range is 600-400=200; when all rows
        // fit, Clamp keeps it at 0.
        contentMaxY = contentMinY + Mathf.Clamp(_sizeY * questList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }
}
