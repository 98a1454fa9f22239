/*
 * Config row for one NPC path point, grouped by groupId. It is filled either from stage asset data
 * or directly from an SQLite statement row.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

/// <summary>
/// NPC导航行走路线
/// </summary>
public class NavigationPathData : CatConfigDataBase<NavigationPathData> , IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    //group id
    public int groupId;
    public Vector3 position;

   

    public static NavigationPathData GetRefData(int _id)
    {
        return CatConfigDataBase<NavigationPathData>.GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoNavigationPathData _data)
    {
        id = _data.id;
        groupId = _data.groupId;
        position = _data.position;
    }

    /// <summary>
    /// Reads the columns by position: 0 is id, 1 is groupId, and 2 is position text converted by
    /// String2Vector3. The query's column order must match this.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        groupId = SQLite3.ColumnInt(stmt, 1);
        position = String2Vector3(SQLite3.ColumnString(stmt, 2));
    }

}
