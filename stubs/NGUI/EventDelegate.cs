// Stand-in for NGUI's EventDelegate: a callback kept in a list and run with the others when the list is executed.
using System;
using System.Collections.Generic;

public class EventDelegate
{
    public Action callback;

    public EventDelegate(Action _callback)
    {
        callback = _callback;
    }

    public void Execute()
    {
        if (callback != null)
            callback();
    }

    // Runs every delegate of the list in order; a null list does nothing.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
                list[i].Execute();
        }
    }
}
