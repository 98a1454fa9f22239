/*
 * Hands out stored system ids front first. GetSystemOpenId removes and returns the first id, or
 * returns 0 once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemOpenShowBiz : CatBizBase
{
    private List<int> systemList;//id列表

    public SystemOpenShowBiz(List<int> _systemList)
    {
        // The caller's list is kept by reference, so every removal also changes that list.
        systemList = _systemList;
    }

    //获取一个systemId，并且移除
    public int GetSystemOpenId()
    {
        int _id = 0;
        if (systemList.Count > 0)
        {
            _id = systemList[0];
            systemList.RemoveAt(0);
        }
        return _id;
    }

    /// <summary>
    /// Lets callers tell an empty list apart from a stored id of 0.
    /// </summary>
    public bool ExistSystemOpenId()
    {
        return systemList.Count > 0;
    }
}
