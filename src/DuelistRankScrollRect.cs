/*
 * Feeds DuelistRankItem rows from the duelist leaderboard while only a fixed set of row objects
 * exists. InitData copies the ranking out of the biz and splits it into entries before, inside and
 * after the visible window. It then sizes the scroll range and gives each row its first entry. As
 * rows recycle, GetNextData and GetPreviouData slide the window by one entry and reset the upable
 * and downable flags. GetRefDuelistTitle maps a score to the title drawn on each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class DuelistRankScrollRect : InfiniteScrollRect
{

    DuelistRankItem[] itemArray;

    protected override void Start()
    {
    }

    List<DuelistRankInfo> datas = new List<DuelistRankInfo>();
    List<RefDuelistTitle> refDatas = new List<RefDuelistTitle>();

    /// <summary>
    /// preList, curList and rearList hold, in order, the entries scrolled past, the entries on
    /// screen and the entries still to come.
    /// </summary>
    List<DuelistRankInfo> preList = new List<DuelistRankInfo>();
    List<DuelistRankInfo> curList = new List<DuelistRankInfo>();
    List<DuelistRankInfo> rearList = new List<DuelistRankInfo>();

    public void InitData(DuelistRankDetailBiz _biz)
    {
        datas.Clear();
        for (int i = 0; i < _biz.Model.GetDuelistRankInfos().Count; i++)
        {
            var info = _biz.Model.GetDuelistRankInfos()[i];
            int index = this.datas.Count;
            // Each entry is compared only with the entry stored just before it, and when its rank
            // is lower the two trade places; for example, ranks 2 then 1 are stored as 1, 2.
            if (index != 0 && info._rank < this.datas[index - 1]._rank)
            {
                var theLastInfo = datas[index - 1];
                datas[index - 1] = info;
                info = theLastInfo;
            }

            this.datas.Add(info);
        }

        preList.Clear();
        curList.Clear();
        rearList.Clear();

        content.gameObject.SetActive(true);
        itemArray = content.GetComponentsInChildren<DuelistRankItem>(true);

        curList.AddRange(this.datas.GetRange(0, Mathf.Min(itemArray.Length, datas.Count)));
        if (datas.Count > itemArray.Length)
        {
            rearList.AddRange(
                this.datas.GetRange(itemArray.Length, datas.Count - itemArray.Length)
                );
        }

        // upable is true while entries remain after the window, and downable is true while entries
        // precede it.
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        // Scroll range is row height times entry count minus viewport height, never below zero;
        // rows 100 high, 10 entries and a 400 viewport give 600 above contentMinY.
        float sd = itemArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = this.content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(sd * datas.Count - mRectTransform.rect.height, 0, float.MaxValue);
        this.InitPosition();

        RefDuelistTitle.Foreach((RefDuelistTitle _refData) =>
        {
            int index = this.refDatas.Count;
            if (index != 0 && _refData.Score < this.refDatas[index - 1].Score)
            {
                var theLastInfo = this.refDatas[index - 1];
                this.refDatas[index - 1] = _refData;
                _refData = theLastInfo;
            }

            this.refDatas.Add(_refData);
            return false;
        });

        for (int i = 0; i < itemArray.Length; i++)
        {
            if (i < datas.Count)
            {
                this.itemArray[i].gameObject.SetActive(true);
                this.itemArray[i].InitData(this, datas[i]);
            }
            else
            {
                this.itemArray[i].gameObject.SetActive(false);
            }
        }

    }

    public RefDuelistTitle GetRefDuelistTitle(int curScore)
    {
        // Titles are ordered by Score with the same neighbour swap. The search starts at the
        // second title and returns the first one whose Score exceeds curScore, or null if none
        // does.
        for (int i = 1; i < refDatas.Count; i++)
        {
            if (refDatas[i].Score > curScore)
            {
                return this.refDatas[i];
            }
        }

        return null;
    }

    public DuelistRankInfo GetPreviouData()
    {
        DuelistRankInfo info = null;

        if (this.preList.Count > 0)
        {
            info = this.preList[preList.Count - 1];

            preList.RemoveAt(preList.Count - 1);

            curList.Insert(0, info);

            // The window keeps its size: the entry that enters at the top pushes the last visible
            // entry to the front of rearList.
            rearList.Insert(0, curList[curList.Count - 1]);
            curList.RemoveAt(curList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return info;
    }

    public DuelistRankInfo GetNextData()
    {
        DuelistRankInfo info = null;

        if (this.rearList.Count > 0)
        {
            info = this.rearList[0];

            rearList.RemoveAt(0);

            curList.Add(info);

            preList.Add(curList[0]);
            curList.RemoveAt(0);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return info;
    }
}
