/*
 * Holds listeners of one delegate type and calls them together; the generic subclasses differ only
 * in how many arguments Call passes. Callbacks added with _use_once are also kept in a second list
 * and are dropped from the main list as soon as TakeCallbacks snapshots it, so each such Add fires
 * at most once.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A list of callbacks called together. Add skips a callback already in the list unless told not
/// to check; Call runs over a copy, so a callback may add or remove callbacks, itself included.
/// </summary>
public abstract class ActionCallBackList<TAction> where TAction : Delegate
{
    /// <summary>
    /// Add order is call order; with _checkRepeat false the same delegate can appear twice and then
    /// runs twice per Call.
    /// </summary>
    protected readonly List<TAction> callbacks = new List<TAction>();
    // 只调用一次的回调，调用后移除
    private readonly List<TAction> onceCallbacks = new List<TAction>();

    public int Count
    {
        get { return callbacks.Count; }
    }

    public void Add(TAction _callback, bool _checkRepeat = true, bool _use_once = false)
    {
        // With the check on, adding an already-present delegate as use-once returns here before it
        // is marked once, so it stays permanent.
        if (_checkRepeat && callbacks.Contains(_callback))
        {
            return;
        }
        callbacks.Add(_callback);
        if (_use_once)
        {
            onceCallbacks.Add(_callback);
        }
    }

    /// <summary>
    /// 本次要调用的回调，只用一次的同时移除
    /// </summary>
    protected TAction[] TakeCallbacks()
    {
        TAction[] result = callbacks.ToArray();
        // Remove drops one equal entry per once-entry, so a delegate added once as use-once and
        // once as normal fires twice this time and keeps one entry afterwards.
        for (int i = 0; i < onceCallbacks.Count; i++)
        {
            callbacks.Remove(onceCallbacks[i]);
        }
        onceCallbacks.Clear();
        return result;
    }

    public void Del(TAction _callback)
    {
        callbacks.Remove(_callback);
        onceCallbacks.Remove(_callback);
    }

    public void Clear()
    {
        callbacks.Clear();
        onceCallbacks.Clear();
    }
}

public class ActionCallBack : ActionCallBackList<Action>
{
    public void Call()
    {
        foreach (Action callback in TakeCallbacks())
        {
            callback();
        }
    }
}

public class ActionCallBack<T> : ActionCallBackList<Action<T>>
{
    public void Call(T _arg)
    {
        foreach (Action<T> callback in TakeCallbacks())
        {
            callback(_arg);
        }
    }
}

public class ActionCallBack<T1, T2> : ActionCallBackList<Action<T1, T2>>
{
    public void Call(T1 _arg1, T2 _arg2)
    {
        foreach (Action<T1, T2> callback in TakeCallbacks())
        {
            callback(_arg1, _arg2);
        }
    }
}

public class ActionCallBack<T1, T2, T3> : ActionCallBackList<Action<T1, T2, T3>>
{
    public void Call(T1 _arg1, T2 _arg2, T3 _arg3)
    {
        foreach (Action<T1, T2, T3> callback in TakeCallbacks())
        {
            callback(_arg1, _arg2, _arg3);
        }
    }
}
