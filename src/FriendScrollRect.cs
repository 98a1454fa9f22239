/*
 * Feeds a fixed pool of recycled rows from a friend list split into three windows: preList,
 * friends scrolled past above; currentList, friends in rows; rearList, friends still below.
 * RefreshContent resets the windows and starts Co_InitInfo. Co_InitInfo sizes the view, stacks the
 * rows, fills the windows, binds rows one per frame and sets the scroll limits. GetNext and
 * GetLast then move one friend between windows per recycle, keeping currentList's size, and update
 * the base class's upable/downable flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 背景是基于对象 
/// </summary>
public class FriendScrollRect : InfiniteScrollRect
{

    public float preferHeight;
    public float minHeight;

    private List<Friend> preList = new List<Friend>();
    private List<Friend> currentList = new List<Friend>();
    private List<Friend> rearList = new List<Friend>();
    private List<Friend> friendList;

    private FriendListBiz biz;
    

    public void RefreshContent(FriendListBiz _biz,List<Friend> _friendList,bool _isMin)
    {
        biz = _biz;
        friendList = _friendList;

        // An empty or null list hides the content and leaves the three windows as they were.
        if (friendList == null || friendList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        StartCoroutine(Co_InitInfo(_isMin));
    }

    public Friend GetNext()
    {
        Friend tem = default(Friend);
        // Moves rear's head into current and current's head into pre. Example: pre [], current
        // [A,B,C], rear [D,E] returns D and leaves pre [A], current [B,C,D], rear [E]. With rear
        // empty, it returns default and nothing moves.
        if (rearList.Count > 0)
        {
            tem = rearList[0];
            rearList.RemoveAt(0);

            currentList.Add(tem);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        // upable holds while friends remain below; downable holds while friends remain above.
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return tem;
    }

    public Friend GetLast()
    {
        Friend tem = default(Friend);
        // Mirror of GetNext: pre's tail moves to current's front and current's tail to rear's
        // front. From the example above it returns A and restores pre [], current [A,B,C], rear
        // [D,E].
        if (preList.Count > 0)
        {
            tem = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);

            currentList.Insert(0, tem);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return tem;
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    IEnumerator Co_InitInfo(bool _isMin)
    {
        // Waits one frame before sizing and laying out.
        yield return null;
        content.gameObject.SetActive(true);
        if (_isMin)
        {
            mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, minHeight);
            content.sizeDelta = new Vector2(content.sizeDelta.x, minHeight);
            content.anchoredPosition3D = Vector3.zero;
        }
        else
        {
            mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, preferHeight);
            content.sizeDelta = new Vector2(content.sizeDelta.x, preferHeight);
            content.anchoredPosition3D = Vector3.zero;
        }
        InitPosition();
        // Example: 8 rows and 3 friends put 3 friends in currentList and none in rearList, and
        // rows 3 to 7 are hidden below.
        int minCount = Mathf.Min(infiniteItemList.Count, friendList.Count);
        currentList.AddRange(friendList.GetRange(0, minCount));
        if (friendList.Count > infiniteItemList.Count)
        {
            rearList.AddRange
            (
                friendList.GetRange(infiniteItemList.Count, friendList.Count - infiniteItemList.Count)
            );
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        FriendInfiniteItem friendInfiniteItem = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            friendInfiniteItem = infiniteItemList[i] as FriendInfiniteItem;
            friendInfiniteItem.Init(biz);
            if (i < friendList.Count)
            {
                friendInfiniteItem.gameObject.SetActive(true);
                friendInfiniteItem.SetContent(friendList[i]);
                // Yields after each bound row, spreading the binding over frames.
                yield return null;
            }
            else
            {
                friendInfiniteItem.gameObject.SetActive(false);
            }
        }

        float sizeY = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // Scroll range is every row at the first row's height minus the viewport height, clamped
        // to at least 0. Example: rows 100 high, 12 friends and a 500 viewport allow 700 of
        // travel.
        contentMaxY = contentMinY + Mathf.Clamp(sizeY * (friendList.Count) - mRectTransform.rect.height, 0, float.MaxValue);
    }
    protected void InitPosition()
    {
        if(infiniteItemList == null)
        {
            // The list is rebuilt from the current content children on every call; children
            // without InfiniteItem are skipped.
            infiniteItemList = new List<InfiniteItem>();
        }
        RectTransform firstRect = null;
        infiniteItemList.Clear();
        InfiniteItem tItem = null;
        for (int i = 0; i < content.childCount; i++)
        {
            tItem = content.GetChild(i).GetComponent<InfiniteItem>();
            if (tItem != null)
            {
                infiniteItemList.Add(tItem);
                if (firstRect == null)
                {
                    firstRect = tItem.mRect;
                }
            }
        }
        // Aims the content's top edge at the viewport's offsetMax.y, measured in the parent's
        // space, by subtracting the share of content height above its pivot.
        content.position = mRectTransform.parent.TransformPoint(new Vector3(mRectTransform.rect.center.x, mRectTransform.offsetMax.y - (1 - content.pivot.y) * content.rect.height, 0));
        Vector3 pos = content.TransformPoint(content.rect.center.x, content.rect.height * .5f, 0);
        RectTransform preRect = firstRect;

        firstRect.position = pos;
        for (int i = 1; i < infiniteItemList.Count; i++)
        {
            float y = preRect.pivot.y;
            tItem = infiniteItemList[i];
            // Each row goes below the previous one by the previous height times the pivot, plus
            // this height times (1 - pivot). Example: pivots 0.5 and heights 100 give a step of
            // 100.
            tItem.mRect.localPosition = preRect.localPosition - new Vector3(0, preRect.rect.height * y + tItem.mRect.rect.height * (1 - y));
            preRect = tItem.mRect;
        }
    }

}
