/*
 * Config row for a door placed in a stage: its prefab, transform, owning stage, state and flags.
 * Rows come from the config store through GetRefData or are filled from stage asset data by
 * LoadFromSO. LoadFromSO copies every persisted field but leaves the Ignore-marked guid unchanged.
 */
using UnityEngine;

/// <summary>
/// 门信息数据类
/// </summary>
public class DoorData : CatConfigDataBase<DoorData>
{
    [PrimaryKey]
    public int Id;
    public string Name;
    public string Prefab;
    public Vector3 Position;
    public Vector3 EulerAngles;
    public Vector3 Scale;
    public int StageId;

    public DoorState State;

    public bool DeleteColliderAfterOpen = false;

    public bool IsAirDoor = false;

    [Ignore]
    public string guid;

    public static DoorData GetRefData(int _id)
    {
        return CatConfigDataBase<DoorData>.GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoDoorData _data)
    {
        Id = _data.Id;
        Name = _data.Name;
        Prefab = _data.Prefab;
        Position = _data.Position;
        EulerAngles = _data.EulerAngles;
        Scale = _data.Scale;
        StageId = _data.StageId;
        State = _data.State;
        DeleteColliderAfterOpen = _data.DeleteColliderAfterOpen;
        IsAirDoor = _data.IsAirDoor;
    }
}
