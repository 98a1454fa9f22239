/*
 * Shows a friend list in a scroll view that reuses a fixed pool of Go_ChatFriend item views from
 * InfiniteScrollRect. The friend data is split into three lists: entries before the visible
 * window, entries bound to item views, and entries after it. GetNextItem and GetLastItem slide
 * that window by one entry and update the base upable/downable flags. InitInfo must supply the
 * ChatWinBiz before QueryFriendList or RefreshList, which read from it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
public class ChatFriendScrollView : InfiniteScrollRect
{

    private List<ChatFriendData> chatFriendList;
    private ChatWinBiz chatBiz;
    private List<ChatFriendData> preChatFriendList = new List<ChatFriendData>();
    private List<ChatFriendData> currentChatFriendList = new List<ChatFriendData>();
    private List<ChatFriendData> rearChatFriendList = new List<ChatFriendData>();

    public ChatWinBiz GetBiz()
    {
        return chatBiz;
    }

    public void InitInfo(ChatWinBiz _chatBiz)
    {
        chatBiz = _chatBiz;
        InitPosition();
    }


    public void SetIsBinding()
    {
        Go_ChatFriend item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as Go_ChatFriend;
            item.SetBinding();
        }
    }

    protected override void Awake()
    {
        base.Awake();


    }
    protected override void Start()
    {

    }
    private void QueryFriendListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            RefreshList();
        }
    }

    public void QueryFriendList()
    {
        // Pooled views stay hidden while the request is pending; QueryFriendListCallBack rebuilds
        // the list only when the query succeeds.
        for (int i = infiniteItemList.Count - 1; i >= 0; i--)
        {
            infiniteItemList[i].gameObject.SetActive(false);
        }
        chatBiz.QueryFriendList(QueryFriendListCallBack);
    }

    public void RefreshList()
    {
        InitPosition();
        chatFriendList = chatBiz.GetFriendList();
        // A null list leaves the views as they were.
        if (chatFriendList == null)
            return;
        content.gameObject.SetActive(true);
        preChatFriendList.Clear();
        currentChatFriendList.Clear();
        // With 5 item views and 12 friends, the first 5 are bound, the other 7 go to the rear list
        // and upable becomes true; with 3 friends, all 3 are bound and 2 views are hidden.
        int count = Mathf.Min(infiniteItemList.Count, chatFriendList.Count);
        currentChatFriendList.AddRange(chatFriendList.GetRange(0, count));

        rearChatFriendList.Clear();
        if (chatFriendList.Count > infiniteItemList.Count)
        {
            rearChatFriendList.AddRange(chatFriendList.GetRange(infiniteItemList.Count, chatFriendList.Count - infiniteItemList.Count));
        }
        upable = rearChatFriendList.Count > 0;
        downable = preChatFriendList.Count > 0;

        // Reads the height of the first pooled item, so the pool must hold at least one view.
        float height = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;

        contentMinY = content.localPosition.y;
        // The scroll range is total row height minus the viewport height, floored at 0: rows of
        // 100 for 12 friends in a 450 viewport give 750.
        contentMaxY = contentMinY + Mathf.Clamp(height * chatFriendList.Count - mRectTransform.rect.height, 0, float.MaxValue);

        Go_ChatFriend item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as Go_ChatFriend;

            if (i < chatFriendList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitInfo(chatFriendList[i]);

            }
            else
            {
                item.gameObject.SetActive(false);
            }

        }

    }

    /// <summary>
    /// 获取下一个
    /// </summary>
    /// <returns></returns>
    public ChatFriendData GetNextItem()
    {

        // Returns an empty ChatFriendData when the rear list is empty, so callers get a non-null
        // item even at the end of the list.
        ChatFriendData resultItem = new ChatFriendData();
        if (rearChatFriendList.Count > 0)
        {
            //拖动了一个物品的后面
            resultItem = rearChatFriendList[0];
            //后面的一个物品变成了当前物品
            rearChatFriendList.RemoveAt(0);
            //下一个物品加入当前物品
            currentChatFriendList.Add(resultItem);
            //当前第一个物品加入前一个物品列表
            preChatFriendList.Add(currentChatFriendList[0]);
            //之前的当前物品移除当前物品
            currentChatFriendList.RemoveAt(0);

        }
        upable = rearChatFriendList.Count > 0;
        downable = preChatFriendList.Count > 0;
        return resultItem;
    }

    /// <summary>
    /// 获取前一个item
    /// </summary>
    /// <returns></returns>
    public ChatFriendData GetLastItem()
    {

        // Mirror of GetNextItem: moves the last entry before the window to the window's front and
        // pushes the window's last entry onto the front of the rear list.
        ChatFriendData resultItem = new ChatFriendData();
        if (preChatFriendList.Count > 0)
        {
            //拖动了一个物品的后面
            resultItem = preChatFriendList[preChatFriendList.Count - 1];
            //后面的一个物品变成了当前物品
            preChatFriendList.RemoveAt(preChatFriendList.Count - 1);
            //上一个物品加入当前物品头部
            currentChatFriendList.Insert(0, resultItem);
            //当前物品加入下一个列表的头部
            rearChatFriendList.Insert(0, currentChatFriendList[currentChatFriendList.Count - 1]);
            //移除最后一个当前物品
            currentChatFriendList.RemoveAt(currentChatFriendList.Count - 1);
        }
        upable = rearChatFriendList.Count > 0;
        downable = preChatFriendList.Count > 0;
        return resultItem;
    }
}
