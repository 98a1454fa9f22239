/*
 * Holds draw state shared by the result window and the state machine: the draw result, the flags
 * that pause, restart and end the show, and the screen positions awards fly to. Init registers the
 * hero-stop message and creates the state machine object when none exists. UnInit undoes both and
 * clears the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 抽卡表现的共享数据：本次抽卡的结果、结果格子的位置、展示进度，以及展示事件
/// </summary>
public class LuckDrawBehaviorMgr
{
    public LuckDrawBiz lucdDrawBiz;
    public List<LuckDrawResultInfo> AwardItemList;

    /// <summary>
    /// 玩家已确认结果（或选择再抽一次）
    /// </summary>
    public bool CardShowEnd;
    /// <summary>
    /// 再抽一次：状态机回到待机后立即播放下一次结果
    /// </summary>
    public bool StateMachineRestart;
    /// <summary>
    /// 英雄展示期间暂停奖励展示
    /// </summary>
    public bool awardShowPause;

    /// <summary>
    /// 一个奖励的特效飞到位，参数为奖励序号（从1开始）和是否单抽
    /// </summary>
    public event Action<int, bool> SingleAwardLightingEffectEndEvent;
    /// <summary>
    /// 全部奖励展示完
    /// </summary>
    public event Action<int, bool> AwardShowEndEvent;

    private Vector3 onceEndPos;
    private Vector3[] tensEndPos = new Vector3[0];
    private GameObject stateMachineObject;

    public void Init()
    {
        MsgSender.RegisterMsg(SendType.StopShowLuckDrawHero, OnStopShowLuckDrawHero);
        if (LuckDrawStateMachine.Instance == null)
        {
            stateMachineObject = new GameObject("LuckDrawStateMachine");
            stateMachineObject.AddComponent<LuckDrawStateMachine>();
        }
    }

    public void UnInit()
    {
        MsgSender.UnregisterMsg(SendType.StopShowLuckDrawHero, OnStopShowLuckDrawHero);
        // stateMachineObject is set only when Init created the machine, so a machine made
        // elsewhere is left alone.
        if (stateMachineObject != null)
        {
            UnityEngine.Object.Destroy(stateMachineObject);
            stateMachineObject = null;
        }
        lucdDrawBiz = null;
        AwardItemList = null;
        awardShowPause = false;
    }

    private void OnStopShowLuckDrawHero(params object[] _objs)
    {
        // The hero-stop message resumes a paused award show.
        awardShowPause = false;
    }

    public void SetLuckDrawEffectEndPos(Vector3 _onceEndPos, Vector3[] _tensEndPos)
    {
        onceEndPos = _onceEndPos;
        tensEndPos = _tensEndPos;
    }

    /// <summary>
    /// 第 _index 个奖励（从1开始）飞往的界面位置
    /// </summary>
    public Vector3 GetLuckDrawEffectEndPos(int _index, bool _oneShot)
    {
        // A single draw, or an index outside 1..tensEndPos.Length, goes to onceEndPos. In a
        // ten-draw, index 3 gives tensEndPos[2], while index 11 with ten positions falls back to
        // onceEndPos. Before SetLuckDrawEffectEndPos the array is empty, so every index does.
        if (_oneShot || _index < 1 || _index > tensEndPos.Length)
        {
            return onceEndPos;
        }
        return tensEndPos[_index - 1];
    }

    public void SingleAwardLightingEffectEnd(int _index, bool _oneShot)
    {
        // Nothing happens when no handler is subscribed.
        if (SingleAwardLightingEffectEndEvent != null)
        {
            SingleAwardLightingEffectEndEvent(_index, _oneShot);
        }
    }

    public void AwardShowEnd(int _index, bool _oneShot)
    {
        if (AwardShowEndEvent != null)
        {
            AwardShowEndEvent(_index, _oneShot);
        }
    }
}
