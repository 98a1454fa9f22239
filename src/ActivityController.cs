/*
 * Keeps the activity building's Activity bubble in step with a static red flag. Init records that
 * a controller exists, passes any pending red flag on as an IsCreateActivityBubble message, clears
 * the flag and then shows the bubble; OnDestroy clears the created flag and removes the bubble.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 角色活动控制器
/// </summary>
public class ActivityController : BuildingController
{
    private LuckDrawData ldData;
    public static bool isCreate = false;
    public static ReactiveProperty<bool> isRed = new ReactiveProperty<bool>();
    public override void Init(BuildingBase _buildingBiz)
    {
        base.Init(_buildingBiz);
        ActivityController.isCreate = true;
       
        // isRed is static, so a value set while no controller existed is sent once here and then
        // reset to false.
        if (ActivityController.isRed.Value == true)
        {
            WinMsg.SendMsg(WinMsgType.IsCreateActivityBubble, true);
            ActivityController.isRed.Value = false;
        }

        ShowLuckDrawBubble();
    }

    protected virtual void OnDestroy()
    {
        base.OnDestroy();
        ActivityController.isCreate = false;

        StopLuckDrawBubble();
    }

    private void BubbleState(params object[] objs)
    {
        bool Mail_isRead = (bool)objs[0];
        ActivityController.isRed.Value = Mail_isRead;
        if (Mail_isRead)
        {
            ShowLuckDrawBubble();
        }
        else
        {
            StopLuckDrawBubble();
        }
    }

    /// <summary>
    /// 显示 活动 泡泡
    /// </summary>
    private void ShowLuckDrawBubble()
    {
        CreatBubble(BuildingBubble.Activity);
    }

    /// <summary>
    /// 关闭 活动 泡泡
    /// </summary>
    private void StopLuckDrawBubble()
    {
        DestroyBubble(BuildingBubble.Activity);
    }
}
