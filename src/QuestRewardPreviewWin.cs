/*
 * Shows up to three reward slots for a quest, filled from the data object's reward list when
 * subscriptions are added. Escape closes the window while it is opened.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 任务奖励预览窗口。
/// </summary>
public class QuestRewardPreviewWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// A fixed set of three slots; the count here limits how many rewards are drawn.
    /// </summary>
    private ItemSlotCtrl[] rewardSlotSet;

    private QuestRewardPreviewBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        rewardSlotSet = new ItemSlotCtrl[3];
        for (int i = 0; i < rewardSlotSet.Length; ++i)
        {
            // For example, i = 1 resolves the path "Go_RewardPreview/Go_List/Go_Reward1".
            rewardSlotSet[i] = gameObject.GetChildControl<ItemSlotCtrl>("Go_RewardPreview/Go_List/" + "Go_Reward" + i);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Cast with as, so biz is null when windowBiz has another type; the rewards are redrawn
        // each time subscriptions are added.
        biz = windowBiz as QuestRewardPreviewBiz;

        List<Reward> rewardList = biz.GetRewardList();
        DrawReward(rewardList);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 绘制任务奖励。
    /// </summary>
    /// <param name="_rewardList">任务奖励列表(已经从小到大排序)。</param>
    private void DrawReward(List<Reward> _rewardList)
    {
        for (int i = 0; i < rewardSlotSet.Length; ++i)
        {
            // Example: 2 rewards show slots 0 and 1 and hide slot 2; any reward past the third is
            // not drawn.
            if (i < _rewardList.Count)
            {
                rewardSlotSet[i].gameObject.SetActive(true);
                rewardSlotSet[i].Init(_rewardList[i].ItemId, _rewardList[i].Count, true);
            }
            else
            {
                rewardSlotSet[i].gameObject.SetActive(false);
            }
        }
    }

    //ESC返回键
    public bool OnEscapeClick()
    {
        // The window closes and the key is consumed only in the Opened state; otherwise it returns
        // false.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }

        return false;
    }
}
