/*
 * Queues each callback once and runs the whole batch together after a frame delay; Remove can
 * withdraw a callback before the batch runs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MergeExcuteMgr : SingletonMonoBehaviour<MergeExcuteMgr>
{
    private List<Action> mActionList = new List<Action>();
    private const int FRAME_COUNT = 10;
    private int count = 0;

    public void Excute(Action act)
    {
        if (mActionList.IndexOf(act) == -1)
        {
            mActionList.Add(act);
        }
    }

    public void Remove(Action act)
    {
        if (mActionList.IndexOf(act) != -1)
        {
            mActionList.Remove(act);
        }
    }

    void Update()
    {
        if (mActionList.Count == 0)
        {
            count = 0;
            return;
        }
        // count resets on each frame the list is empty, so the batch runs on the eleventh Update
        // after the list becomes non-empty.
        if (count >= FRAME_COUNT)
        {
            for (int i = 0; i < mActionList.Count;i++)
            {
                mActionList[i]();
            }
            mActionList.Clear();
        }
        count ++;
    }
}
