/*
 * Builds chapter-clear state machines on fsm.State and fsm.Transition. Each ChapterState routes
 * the base enter, action and exit hooks to virtual methods that subclasses override. to() creates
 * or reuses the single transition toward a target. A transition fires when its trigger flag is
 * set, which that check clears, or otherwise when its when() condition returns true.
 */
using System;

/// <summary>
/// 章节通关表现的状态：无 -> 通关 -> 画线 -> 解锁 -> 新章节，状态的行为在 WorldMapChapter 上
/// </summary>
public class ChapterState : fsm.State
{
    public const string NONE = "NONE";
    public const string PASS = "PASS";
    public const string DRAWLINE = "DRAWLINE";
    public const string UNLOCK = "UNLOCK";
    public const string NEWCHAPTER = "NEWCHAPTER";

    protected WorldMapChapter chapter;

    public ChapterState(WorldMapChapter _chapter, string _name, fsm.State _parent = null)
        : base(_name, _parent)
    {
        chapter = _chapter;
        onEnter = Enter;
        onAction = Action;
        onExit = Exit;
    }

    protected virtual void Enter(fsm.State _exit, fsm.State _enter)
    {
    }

    protected virtual void Action(fsm.State _state)
    {
    }

    protected virtual void Exit(fsm.State _exit, fsm.State _enter)
    {
    }

    /// <summary>
    /// 到目标状态的跳转，已有的跳转直接返回
    /// </summary>
    public ChapterStateTransition to(ChapterState _targetState)
    {
        // An existing transition to the same target is reused, so calling to() again and then
        // when() replaces the earlier condition instead of adding a second edge.
        for (int i = 0; i < transitionList.Count; i++)
        {
            if (transitionList[i].target == _targetState)
            {
                return (ChapterStateTransition)transitionList[i];
            }
        }
        ChapterStateTransition trans = new ChapterStateTransition();
        trans.source = this;
        trans.target = _targetState;
        transitionList.Add(trans);
        return trans;
    }
}

/// <summary>
/// 条件满足或被 trigger 触发（只触发一次）时跳转
/// </summary>
public class ChapterStateTransition : fsm.Transition
{
    public bool trigger = false;
    private Func<bool> onDoCheck;

    public ChapterStateTransition()
    {
        onCheck = OnCheck;
    }

    /// <summary>
    /// Passing null leaves only the trigger flag able to fire this transition.
    /// </summary>
    public ChapterStateTransition when(Func<bool> _onCheck = null)
    {
        onDoCheck = _onCheck;
        return this;
    }

    private bool OnCheck()
    {
        if (trigger)
        {
            trigger = false;
            return true;
        }
        if (onDoCheck != null)
        {
            return onDoCheck();
        }
        return false;
    }
}
