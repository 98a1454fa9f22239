/*
 * Places a set of scene buff ids at a position. OnGetValue fills a row straight from a SQLite
 * statement by column index, so columns 0 to 2 must be id, buff list and position in that order.
 * LoadFromSO copies the same fields from an asset and appends to the buff list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

public class StageSceneBuffData : CatConfigDataBase<StageSceneBuffData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;

    public List<int> SceneBuffId = new List<int>();
    
    public Vector3 Position;

    [Ignore]
    public string guid;

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        // The list is parsed from the text column and passed by ref, so the helper may fill it in
        // place or replace it.
        String2List<int>(ref SceneBuffId, SQLite3.ColumnString(stmt, 1), typeof(int));
        Position = String2Vector3(SQLite3.ColumnString(stmt, 2));
    }

    public static StageSceneBuffData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoStageSceneBuffData _data)
    {
        Id = _data.Id;
        // Appends, so loading twice into one instance duplicates the buff ids.
        SceneBuffId.AddRange(_data.SceneBuffId);
        Position = _data.Position;
    }
}
