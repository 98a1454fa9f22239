using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 聊天内容列表：固定数量的GoPlayerChat条目在聊天记录上循环复用，记录分成上方已滑过、当前显示和下方未显示三段。
/// </summary>
public class ChatScrollView : InfiniteScrollRect
{
    private ChatWinBiz chatBiz;
    private List<ChatData> chatList = new List<ChatData>();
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

    /// <summary>
    /// 显示一组聊天记录（从头开始）
    /// </summary>
    public void RefreshInfo(List<ChatData> _chatList)
    {
        InitPosition();
        chatList = new List<ChatData>(_chatList);
        content.gameObject.SetActive(true);
        preChatList.Clear();
        currentChatList.Clear();
        int count = Mathf.Min(infiniteItemList.Count, chatList.Count);
        currentChatList.AddRange(chatList.GetRange(0, count));

        rearChatList.Clear();
        if (chatList.Count > infiniteItemList.Count)
        {
            rearChatList.AddRange(chatList.GetRange(infiniteItemList.Count, chatList.Count - infiniteItemList.Count));
        }
        upable = rearChatList.Count > 0;
        downable = preChatList.Count > 0;

        // 每行按第一个条目的高度算
        float height = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(height * chatList.Count - mRectTransform.rect.height, 0, float.MaxValue);

        GoPlayerChat item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as GoPlayerChat;
            if (i < chatList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitInfo(chatList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 下方的一条移入当前，当前最上面的一条移到上方；下方没有了返回null
    /// </summary>
    public ChatData GetNextItem()
    {
        ChatData data = null;
        if (rearChatList.Count > 0)
        {
            data = rearChatList[0];
            rearChatList.RemoveAt(0);
            currentChatList.Add(data);
            preChatList.Add(currentChatList[0]);
            currentChatList.RemoveAt(0);
        }
        upable = rearChatList.Count > 0;
        downable = preChatList.Count > 0;
        return data;
    }

    /// <summary>
    /// 与GetNextItem相反；上方没有了返回null
    /// </summary>
    public ChatData GetLastItem()
    {
        ChatData data = null;
        if (preChatList.Count > 0)
        {
            data = preChatList[preChatList.Count - 1];
            preChatList.RemoveAt(preChatList.Count - 1);
            currentChatList.Insert(0, data);
            rearChatList.Insert(0, currentChatList[currentChatList.Count - 1]);
            currentChatList.RemoveAt(currentChatList.Count - 1);
        }
        upable = rearChatList.Count > 0;
        downable = preChatList.Count > 0;
        return data;
    }
}
