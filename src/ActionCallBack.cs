using System;
using System.Collections.Generic;

/// <summary>
/// A list of callbacks called together. Add skips a callback already in the list unless told not
/// to check; Call runs over a copy, so a callback may add or remove callbacks, itself included.
/// </summary>
public abstract class ActionCallBackList<TAction> where TAction : Delegate
{
    protected readonly List<TAction> callbacks = new List<TAction>();

    public int Count
    {
        get { return callbacks.Count; }
    }

    public void Add(TAction _callback, bool _checkRepeat = true)
    {
        if (_checkRepeat && callbacks.Contains(_callback))
        {
            return;
        }
        callbacks.Add(_callback);
    }

    public void Del(TAction _callback)
    {
        callbacks.Remove(_callback);
    }

    public void Clear()
    {
        callbacks.Clear();
    }
}

public class ActionCallBack : ActionCallBackList<Action>
{
    public void Call()
    {
        foreach (Action callback in callbacks.ToArray())
        {
            callback();
        }
    }
}

public class ActionCallBack<T> : ActionCallBackList<Action<T>>
{
    public void Call(T _arg)
    {
        foreach (Action<T> callback in callbacks.ToArray())
        {
            callback(_arg);
        }
    }
}

public class ActionCallBack<T1, T2> : ActionCallBackList<Action<T1, T2>>
{
    public void Call(T1 _arg1, T2 _arg2)
    {
        foreach (Action<T1, T2> callback in callbacks.ToArray())
        {
            callback(_arg1, _arg2);
        }
    }
}

public class ActionCallBack<T1, T2, T3> : ActionCallBackList<Action<T1, T2, T3>>
{
    public void Call(T1 _arg1, T2 _arg2, T3 _arg3)
    {
        foreach (Action<T1, T2, T3> callback in callbacks.ToArray())
        {
            callback(_arg1, _arg2, _arg3);
        }
    }
}
