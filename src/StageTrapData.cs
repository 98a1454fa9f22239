/*
 * Defines a trap placement in a stage, with trap id, name, fighter type, position, direction and
 * scale. OnGetValue reads columns 0 to 6 from a SQLite statement in that order. LoadFromSO copies
 * the same fields from an asset. GetRefData returns null on a missing id.
 */
using System;
using UnityEngine;
using SQLite4Unity3d;

public class StageTrapData :CatConfigDataBase<StageTrapData>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;

    public int trapId;

    public string Name;

    public EFighterType FighterType;

    public Vector3 Position;
    
    public Vector3 Direction;

    public Vector3 scale;

    [Ignore]
    public string guid;

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        trapId = SQLite3.ColumnInt(stmt, 1);
        Name = SQLite3.ColumnString(stmt, 2);
        // Enum.Parse is case-sensitive here and throws if the stored text names no EFighterType
        // member.
        FighterType = (EFighterType) Enum.Parse(typeof(EFighterType), SQLite3.ColumnString(stmt, 3));
        Position = String2Vector3(SQLite3.ColumnString(stmt, 4));
        Direction = String2Vector3(SQLite3.ColumnString(stmt, 5));
        scale = String2Vector3(SQLite3.ColumnString(stmt, 6));
    }

    public void LoadFromSO(SoStageData.SoStageTrapData _data)
    {
        // Every persisted field is overwritten, so repeated loads leave no duplicates. guid is not
        // touched.
        Id = _data.Id;
        trapId = _data.trapId;
        Name = _data.Name;
        FighterType = _data.FighterType;
        Position = _data.Position;
        Direction = _data.Direction;
        scale = _data.scale;
    }

    public static StageTrapData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }
}
