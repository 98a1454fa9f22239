/*
 * Feeds a recycling chat list. InitInfo stores the chat window biz, and RefreshInfo splits the
 * messages into shown rows and those below and sets the scroll range. GetNextItem and GetLastItem
 * move one message between the three lists as rows are recycled. Start is overridden as empty, so
 * the base class's Start is not run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 聊天内容列表：消息分成滑过的、正在显示的和后面的三段，复用固定数量的 GoPlayerChat
/// </summary>
public class ChatScrollView : InfiniteScrollRect
{
    private ChatWinBiz chatBiz;
    private List<ChatData> preChatList = new List<ChatData>();
    private List<ChatData> currentChatList = new List<ChatData>();
    private List<ChatData> rearChatList = new List<ChatData>();

    public ChatWinBiz ChatBiz()
    {
        return chatBiz;
    }

    public void InitInfo(ChatWinBiz _chatBiz)
    {
        chatBiz = _chatBiz;
    }

    protected override void Start()
    {

    }

    public void RefreshInfo(List<ChatData> _chatList)
    {
        InitPosition();
        content.gameObject.SetActive(true);
        preChatList.Clear();
        currentChatList.Clear();
        rearChatList.Clear();
        // Example: 6 rows and 20 messages show messages 0 to 5 and queue 14 below, while 2
        // messages leave the other 4 rows hidden.
        int count = Mathf.Min(infiniteItemList.Count, _chatList.Count);
        currentChatList.AddRange(_chatList.GetRange(0, count));
        if (_chatList.Count > infiniteItemList.Count)
        {
            rearChatList.AddRange(_chatList.GetRange(infiniteItemList.Count, _chatList.Count - infiniteItemList.Count));
        }
        upable = rearChatList.Count > 0;
        downable = preChatList.Count > 0;

        // Row height is read from the first item's sizeDelta, so every row is taken to share that
        // height.
        float height = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll span is the total height of all messages minus the viewport height, never
        // below zero.
        contentMaxY = contentMinY + Mathf.Clamp(height * _chatList.Count - mRectTransform.rect.height, 0, float.MaxValue);

        GoPlayerChat item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as GoPlayerChat;
            if (i < _chatList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitInfo(_chatList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 获取下一个，没有时返回null
    /// </summary>
    public ChatData GetNextItem()
    {
        ChatData resultItem = null;
        if (rearChatList.Count > 0)
        {
            resultItem = rearChatList[0];
            rearChatList.RemoveAt(0);
            currentChatList.Add(resultItem);
            // The shown window keeps its size, because the first shown message moves to
            // preChatList as the new one is appended.
            preChatList.Add(currentChatList[0]);
            currentChatList.RemoveAt(0);
        }
        upable = rearChatList.Count > 0;
        downable = preChatList.Count > 0;
        return resultItem;
    }

    /// <summary>
    /// 获取前一个，没有时返回null
    /// </summary>
    public ChatData GetLastItem()
    {
        ChatData resultItem = null;
        if (preChatList.Count > 0)
        {
            resultItem = preChatList[preChatList.Count - 1];
            preChatList.RemoveAt(preChatList.Count - 1);
            currentChatList.Insert(0, resultItem);
            // The bottom shown message returns to the front of rearChatList, keeping the order for
            // the next GetNextItem.
            rearChatList.Insert(0, currentChatList[currentChatList.Count - 1]);
            currentChatList.RemoveAt(currentChatList.Count - 1);
        }
        upable = rearChatList.Count > 0;
        downable = preChatList.Count > 0;
        return resultItem;
    }
}
