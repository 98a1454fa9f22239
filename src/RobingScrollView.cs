/*
 * Shows a robbery record list with a fixed set of recycled RobingRecordItem rows. The data is
 * split into three windows: records above the rows, records on the rows, and records still below.
 * RefreshContent resets the windows and scroll bounds, then a coroutine reveals records one at a
 * time and scrolls. GetNextItem and GetLastItem move one record between windows as rows wrap, and
 * keep upable and downable matching what is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetClient;
public class RobingScrollView : InfiniteScrollRect
{
    private List<RobingRecordModel.RobingRecordItemModel> predataList = new List<RobingRecordModel.RobingRecordItemModel>();
    private List<RobingRecordModel.RobingRecordItemModel> currentdataList = new List<RobingRecordModel.RobingRecordItemModel>();
    private List<RobingRecordModel.RobingRecordItemModel> reardataList = new List<RobingRecordModel.RobingRecordItemModel>();

    private List<RobingRecordModel.RobingRecordItemModel> dataList;
    private RobingRecordItem[] itemSlotArray;
    /// <summary>
    /// -1 marks that the content's starting y has not been captured yet.
    /// </summary>
    private float fristP = -1f;

    private string stopCode;

    public void RefreshContent(RobBiz robBiz, RobingRecordModel model)
    {
        dataList = model.list;
        if (null == dataList)
        {
            return;
        }

        content.gameObject.SetActive(true);

        itemSlotArray = content.GetComponentsInChildren<RobingRecordItem>(true);

        predataList.Clear();
        currentdataList.Clear();
        // With 5 rows and 8 records, rows hold records 0 to 4, records 5 to 7 wait in
        // reardataList, and upable is true.
        int count = Mathf.Min(itemSlotArray.Length, dataList.Count);
        currentdataList.AddRange(dataList.GetRange(0, count));
        reardataList.Clear();
        if (dataList.Count > itemSlotArray.Length)
        {
            reardataList.AddRange(dataList.GetRange(itemSlotArray.Length, dataList.Count - itemSlotArray.Length));
        }

        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            itemSlotArray[i].gameObject.SetActive(false);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        // The starting y is captured on the first refresh only and reused as the minimum for every
        // later one.
        if (fristP == -1)
        {
            fristP = content.localPosition.y;
        }


        #region 获得返回的状态信息
        var refdata = RefUniformItem.GetRefdata(robBiz.selCurrentFragmentID);
        // Stop code 1 takes the selected fragment's name as an argument; other codes use the text
        // alone.
        if (model.GetStopCode == 1)
        {
            stopCode = GameMessage.GetLang("RobingStopCode_" + model.GetStopCode, GameMessage.GetLang(refdata.Name));
        }
        else
        {
            stopCode = GameMessage.GetLang("RobingStopCode_" + model.GetStopCode);
        }
        #endregion

        // At least one row slot is required here. With a row height of 100, 8 records and a
        // 300-high viewport, the maximum is 500 above the minimum; when all records fit, the clamp
        // keeps it equal to the minimum.
        var height = itemSlotArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = fristP;
        contentMaxY = contentMinY + Mathf.Clamp(height * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);

        // Dragging stays off until the reveal coroutine finishes.
        disableDrag = true;

        content.gameObject.SetActive(true);
        InitPosition();

        StartCoroutine(InitdataInfo());
    }

    IEnumerator InitdataInfo()
    {
        // Records with a slot are shown one by one at 0.3 s intervals. From the fourth record on,
        // each one also scrolls the content about 200 units, in steps of 0.016 s.
        for (int i = 0; i < dataList.Count; i++)
        {
            if (i < itemSlotArray.Length)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                itemSlotArray[i].InitRecord(dataList[i]);
            }

            // With three records or fewer, no scrolling happens, and the stop message and drag
            // unlock come with the last record.
            if (dataList.Count <= 3 && i == dataList.Count - 1)
            {
                disableDrag = false;
                GameMessage.TipsMessage(stopCode, 200f, 1f);
                yield return null;
            }
            //这边根据动画速度调整items完成显示的（要求当前只能显示3个以内的item）位置
            if (i > 2)
            {
                var time = 0.3f;
                var speed = (200f / time);
                while (time >= 0)
                {
                    time -= 0.016f;
                    // 200 / 0.3 × 0.016 gives about 10.7 per step. Running the step about 19 times
                    // until time drops below zero gives roughly 200 in total.
                    addOffsetY = speed * 0.016f;
                    // With four or more records, the unlock and message come when the last
                    // record's scroll ends.
                    if (time <= 0 && i == dataList.Count - 1)
                    {
                        disableDrag = false;
                        GameMessage.TipsMessage(stopCode, 200f, 1f);
                    }
                    yield return null;
                }
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    public RobingRecordModel.RobingRecordItemModel GetNextItem()
    {
        RobingRecordModel.RobingRecordItemModel redata50Model = null;

        // With rows on records 0 to 4 and 5 to 7 below, this returns 5, leaves rows on 1 to 5 and
        // moves 0 into predataList. With nothing below, it returns null and changes nothing.
        if (reardataList.Count > 0)
        {
            redata50Model = reardataList[0];
            reardataList.RemoveAt(0);

            currentdataList.Add(redata50Model);

            predataList.Add(currentdataList[0]);
            currentdataList.RemoveAt(0);
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        return redata50Model;
    }

    public RobingRecordModel.RobingRecordItemModel GetLastItem()
    {
        RobingRecordModel.RobingRecordItemModel redata50Model = null;

        // This mirrors GetNextItem: the last record above goes back to the front of the rows, and
        // the last row record goes back to the front of reardataList.
        if (predataList.Count > 0)
        {
            redata50Model = predataList[predataList.Count - 1];
            predataList.RemoveAt(predataList.Count - 1);

            currentdataList.Insert(0, redata50Model);

            reardataList.Insert(0, currentdataList[currentdataList.Count - 1]);
            currentdataList.RemoveAt(currentdataList.Count - 1);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        return redata50Model;
    }

}
