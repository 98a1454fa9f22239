/*
 * Holds window preload entries with a name, environment and load type, keyed by ID. GetRefData
 * returns a logged blank instance on a missing id. GetRefDataList copies every row into a fresh
 * list.
 */
using System;
using System.Collections.Generic;

public class RefWindowPreLoad : CatConfigDataBase<RefWindowPreLoad>
{
    [PrimaryKey]
    public int ID;
    public string WindowName;
    public WindowEnvironment Environment;
    public StageAdditiveAssetLoadType LoadType;

    public static RefWindowPreLoad GetRefData(int _id)
    {
        RefWindowPreLoad returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefWindowPreLoad doesn't exist key : {0}", _id));
            returnData = new RefWindowPreLoad();
        }
        return returnData;
    }

    public static List<RefWindowPreLoad> GetRefDataList()
    {
        // The rows are copied into a new list, so callers can add or remove entries without
        // affecting the array from GetAll.
        RefWindowPreLoad[] refList = GetAll();
        List<RefWindowPreLoad> result = new List<RefWindowPreLoad>();
        for (int i = 0; i < refList.Length; i++)
        {
            result.Add(refList[i]);
        }
        return result;
    }
}
