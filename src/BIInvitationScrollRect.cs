/*
 * Scroll rect for invitation notifies that keeps more data than rows by splitting the data into
 * three lists: before, inside and after the visible window. RefreshContent fills the window from
 * the start and sets the upable and downable flags. The coroutine then fills the rows and computes
 * the scroll bounds. GetNext and GetLast slide the window by one, giving recycled rows the notify
 * that just entered the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BIInvitationScrollRect : InfiniteScrollRect
{
    private List<BIInviteJoinNotify> notifyList;

    private BIInvitationInfiniteItem[] itemArray;

    private List<BIInviteJoinNotify> preList = new List<BIInviteJoinNotify>();
    private List<BIInviteJoinNotify> currentList = new List<BIInviteJoinNotify>();
    private List<BIInviteJoinNotify> rearList = new List<BIInviteJoinNotify>();

    private BIInvitationListBiz biz;

    /// <summary>
    /// Null or empty data hides the content and stops here.
    /// </summary>
    public void RefreshContent(BIInvitationListBiz _biz, List<BIInviteJoinNotify> _notifyList) {

        biz = _biz;
        biz.SetDefaultPlayerId();

        notifyList = _notifyList;

        if (notifyList == null || notifyList.Count < 1) {
            content.gameObject.SetActive(false);
            return;
        }

        content.gameObject.SetActive(true);

        //获取子item列表
        itemArray = content.GetComponentsInChildren<BIInvitationInfiniteItem>(true);

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        //设置数据list
        int currentCount = Mathf.Min(itemArray.Length, notifyList.Count);
        currentList.AddRange(notifyList.GetRange(0, currentCount));
        if (notifyList.Count > itemArray.Length) {
            rearList.AddRange(notifyList.GetRange(itemArray.Length, notifyList.Count - itemArray.Length));
        }

        // upable reports data after the window and downable data before it; both are recomputed
        // after every window move.
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        StartCoroutine(Co_InitInfo());
    }

    /// <summary>
    /// Moves the first item after the window to the window's end and the window's first item to the
    /// end of preList, sliding everything forward by one.
    /// </summary>
    public BIInviteJoinNotify GetNext() {
        BIInviteJoinNotify notify = new BIInviteJoinNotify();

        if (rearList.Count > 0) {
            notify = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(notify);

            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        } 

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return notify;
    }

    /// <summary>
    /// Mirror of GetNext: the last item before the window enters at its front and the window's last
    /// item moves to the front of rearList.
    /// </summary>
    public BIInviteJoinNotify GetLast() {
        BIInviteJoinNotify notify = new BIInviteJoinNotify();

        if (preList.Count > 0) {
            notify = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, notify);

            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return notify;
    }

    public void HideContent() {
        content.gameObject.SetActive(false);

        for (int i = 0; i < content.childCount; ++i) {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame before laying out; every row gets Init, rows without data are deactivated,
    /// and one frame is yielded per filled row.
    /// </summary>
    IEnumerator Co_InitInfo() {
        yield return null;

        content.gameObject.SetActive(true);

        //初始位置
        InitPosition();

        for (int i = 0; i < itemArray.Length; ++i) {
            itemArray[i].Init(biz);

            if (i < notifyList.Count) {
                itemArray[i].gameObject.SetActive(true);
                itemArray[i].SetContent(notifyList[i]);
                yield return null;
            } else {
                itemArray[i].gameObject.SetActive(false);
            }
        }

        // Every row is assumed to be as tall as the first. Example: height 100, 8 notifies and a
        // 400 viewport allow 400 units of scrolling; 3 notifies give a negative value clamped to
        // 0.
        float sizeY = itemArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp((sizeY * (notifyList.Count) - mRectTransform.rect.height), 0, float.MaxValue);
    }
}
