/*
 * Sets the hall's red point from IsCreateActivityBubble messages, registered at construction: it
 * is on only when the hall is unlocked, and then when it is upgradable or the message flag is
 * true.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 活动 建筑类
/// </summary>
public class ActivityHall : UnStableBuilding
{
    public ActivityHall(BuildingData _bData)
        : base(_bData)
    {
        WinMsg.RegisterMsg(WinMsgType.IsCreateActivityBubble, OnRedPointState);
    }

    ~ActivityHall()
    {
        WinMsg.UnregisterMsg(WinMsgType.IsCreateActivityBubble, OnRedPointState);
    }

    /// <summary>
    /// 是否显示 红点
    /// </summary>
    private void OnRedPointState(params object[] objs)
    {
        bool isRed = (bool)objs[0];
        this.redpointState.Value = this.isUnLocked && (this.upgradable.Value ? true : isRed);
    }
}
