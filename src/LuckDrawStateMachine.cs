/*
 * Unity component that builds and ticks the three-state draw cycle. BeginLuckDraw records the draw
 * type and count and raises HasLuckDraw, which makes the idle state complete and starts the award
 * show.
 */
using fsm;
using UnityEngine;

/// <summary>
/// 抽卡表现的状态机：待机 -> 奖励展示 -> 结束 -> 待机。抽卡结果由 BeginLuckDraw 交给它
/// </summary>
public class LuckDrawStateMachine : MonoBehaviour
{
    public static LuckDrawStateMachine Instance { get; private set; }

    public Machine stateMachine { get; private set; }

    /// <summary>
    /// 有一次抽卡结果等待播放
    /// </summary>
    public bool HasLuckDraw { get; set; }
    public LuckDrawType CurrentType { get; private set; }
    /// <summary>
    /// 单抽为true，十连抽为false
    /// </summary>
    public bool IsOnce { get; private set; }

    private void Awake()
    {
        // The latest instance to wake becomes Instance, and OnDestroy clears it only if it still
        // points here.
        Instance = this;

        stateMachine = new Machine();
        LuckDrawDefault defaultState = new LuckDrawDefault(this, 0, "LuckDrawDefault", stateMachine);
        LuckDrawAwardShow awardShow = new LuckDrawAwardShow(this, 1, "LuckDrawAwardShow", stateMachine);
        LuckDrawOver over = new LuckDrawOver(this, 2, "LuckDrawOver", stateMachine);
        stateMachine.initState = defaultState;
        Link(defaultState, awardShow);
        Link(awardShow, over);
        Link(over, defaultState);
        // 离开待机即开始播放这次的结果
        defaultState.onExit = (_exit, _enter) => HasLuckDraw = false;

        stateMachine.Start();
    }

    private static void Link(LuckDrawState _source, LuckDrawState _target)
    {
        // Each transition's check is its source's Completed, so a state leaves when that returns
        // true.
        _source.transitionList.Add(new Transition { source = _source, target = _target, onCheck = _source.Completed });
    }

    private void Update()
    {
        // The machine advances only while this component receives Update.
        stateMachine.Update();
    }

    private void OnDestroy()
    {
        stateMachine.Stop();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void BeginLuckDraw(LuckDrawType _type, bool _isOnce)
    {
        // Type and count are set before the flag so they are in place when the idle state
        // completes.
        CurrentType = _type;
        IsOnce = _isOnce;
        HasLuckDraw = true;
    }

    /// <summary>
    /// 一次抽卡表现结束
    /// </summary>
    public void LuckDrawOver()
    {
        Singleton<LuckDrawBehaviorMgr>.Instance.StateMachineRestart = false;
    }
}
