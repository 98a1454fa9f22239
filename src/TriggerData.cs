/*
 * Config row for a map trigger. It holds the trigger's prefab and transform, how it activates and
 * completes, the door and unit IDs it owns, events fired on entry and on completion, prerequisite
 * triggers, and the monster refresh settings. LoadFromSO fills an instance from stage asset data.
 * The event ID lists are table columns, while the built EnterEvents and CompleteEvents objects and
 * guid are marked Ignore.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触发器信息数据类
/// </summary>
public class TriggerData : CatConfigDataBase<TriggerData>
{
    [PrimaryKey]
    public int Id;

    public string Name;
    public string Prefab;
    /// <summary>
    /// Constructor defaults are a monster trigger completed by killing all monsters; LoadFromSO
    /// overwrites both with the asset's values.
    /// </summary>
    public MapTriggerType TriggerType = MapTriggerType.MonsterTrigger;

    public string TriggerArguments;
    public Vector3 Position;
    public Vector3 EulerAngles;
    public Vector3 Scale;
    public DungeonPassType TriggerCompleteType = DungeonPassType.KillAllMonster;

    public string CompleteArguments;
    /// <summary>
    /// The lists are created at construction so LoadFromSO can append to them. They hold door and
    /// unit IDs, not the objects.
    /// </summary>
    public List<int> Doors = new List<int>();
    public List<int> Units = new List<int>();
    public int StageId;

    public List<int> EnterEventIDs = new List<int>();
    public List<int> CompleteEventIDs = new List<int>();
    public List<int> PreTriggerIDs = new List<int>();

    /// <summary>
    /// Excluded from the table columns by Ignore, so these are built from SO event data in
    /// LoadFromSO instead of being stored.
    /// </summary>
    [Ignore]
    public List<TriggerEventData> EnterEvents = new List<TriggerEventData>();
    [Ignore]
    public List<TriggerEventData> CompleteEvents = new List<TriggerEventData>();

    //对话相关, 冲关类型为对话时使用
    /// <summary>
    /// 指路点
    /// </summary>
    public List<string> GuideWayPoints = new List<string>();



    
    public string RefreshMonsterDate;//具体关卡中配置信息
    public int PhaseAmount;//刷怪波数
    public string RefreshMonsterDate1;//具体关卡中配置信息，备用
    public Vector3 TargetPosition;//方向标位置
    public bool IsDelayRefreshMonster;//是否是延迟刷怪
    public float DelayTime;//延迟时间
    public string TimingRefreshMonsterDate;//具体关卡中配置信息，定时刷怪配置信息
    public float WaitTime; //定时刷怪间隔
    public bool IsInorderRefreshMonster;//是否顺序刷怪
    public float InorderRefreshMonsterInterval;//顺序刷怪间隔时间
    public bool TimingCanSkip;//是否可跳过定时刷怪

    [Ignore]
    public string guid;


    public static TriggerData GetRefData(int _id)
    {
        return CatConfigDataBase<TriggerData>.GetDataByKey(_id);
    }

    /// <summary>
    /// Appends with AddRange instead of replacing, so calling it twice on one instance duplicates
    /// every list entry. Call it once, on a new instance.
    /// </summary>
    public void LoadFromSO(SoStageData.SoTriggerData _data)
    {
        Id = _data.Id;
        Name = _data.Name;
        Prefab = _data.Prefab;
        TriggerType = _data.TriggerType;
        TriggerArguments = _data.TriggerArguments;
        Position = _data.Position;
        EulerAngles = _data.EulerAngles;
        Scale = _data.Scale;
        TriggerCompleteType = _data.TriggerCompleteType;
        CompleteArguments = _data.CompleteArguments;
        Doors.AddRange(_data.Doors);
        Units.AddRange(_data.Units);
        StageId = _data.StageId;

        EnterEventIDs.AddRange(_data.EnterEventIDs);
        CompleteEventIDs.AddRange(_data.CompleteEventIDs);
        PreTriggerIDs.AddRange(_data.PreTriggerIDs);
        GuideWayPoints.AddRange(_data.GuideWayPoints);

        RefreshMonsterDate = _data.RefreshMonsterDate;
        PhaseAmount = _data.PhaseAmount;
        RefreshMonsterDate1 = _data.RefreshMonsterDate1;
        TargetPosition = _data.TargetPosition;
        IsDelayRefreshMonster = _data.IsDelayRefreshMonster;
        DelayTime = _data.DelayTime;
        TimingRefreshMonsterDate = _data.TimingRefreshMonsterDate;
        WaitTime = _data.WaitTime;
        IsInorderRefreshMonster = _data.IsInorderRefreshMonster;
        InorderRefreshMonsterInterval = _data.InorderRefreshMonsterInterval;
        TimingCanSkip = _data.TimingCanSkip;

        // Each SO event becomes a new TriggerEventData through its own LoadFromSO, and the source
        // order is kept.
        for (int i = 0; i < _data.EnterEvents.Count; i++)
        {
            TriggerEventData _event = new TriggerEventData();
            _event.LoadFromSO(_data.EnterEvents[i]);
            EnterEvents.Add(_event);
        }
        for (int i = 0; i < _data.CompleteEvents.Count; i++)
        {
            TriggerEventData _event = new TriggerEventData();
            _event.LoadFromSO(_data.CompleteEvents[i]);
            CompleteEvents.Add(_event);
        }
    }
}
