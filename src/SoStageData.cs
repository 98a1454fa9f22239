/*
 * Stores one stage's layout as a Unity ScriptableObject asset. Save(StageDesigner) copies the
 * designer's stage fields into this asset, along with its doors, units, triggers, traps, scene
 * buffs and unit events, which become serializable nested records. Each nested class mirrors a
 * runtime data type field by field and has its own Save that copies from that type. Save clears
 * every list it fills before refilling it, so saving the same asset again replaces its contents
 * instead of growing them. UnitData and UnitEventData read units and unit events back from these
 * records through LoadFromSO.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SQLite4Unity3d;


public class SoStageData : ScriptableObject
{
    /// <summary>
    /// Id through completeType are copied straight from the designer's stageData by Save.
    /// </summary>
    public int Id;
    public string stageName;
    public string sceneName;
    public string guideDataName;
    public string roamAnimation;
    public Vector3 playerPosition;
    public Vector3 playerRotation;
    public string levelInfo;


    public CompleteType completeType;

    /// <summary>
    /// Save clears and refills this list, so after a save it matches the designer's waypoints
    /// exactly.
    /// </summary>
    public List<string> wayPoints = new List<string>();
    /// <summary>
    /// Serializable lets Unity store these nested records inside the asset. The public
    /// parameterless constructor lets a record be created empty and then filled by Save.
    /// </summary>
    [System.Serializable]
    public class SoTriggerEventData
    {
        public int Id;
        public TriggerEventType EventType;
        public string EventContent;
        public string PreTime;

        public SoTriggerEventData()
        { }

        /// <summary>
        /// Copies the four fields of one trigger event. SoTriggerData.Save calls this once for
        /// every enter event and every complete event.
        /// </summary>
        public void Save(TriggerEventData _data)
        {
            Id = _data.Id;
            EventType = _data.EventType;
            EventContent = _data.EventContent;
            PreTime = _data.PreTime;
        }
    }

    /// <summary>
    /// Door record. Vector3 is a struct, so Save copies its values, and later edits to the source
    /// door do not show up here.
    /// </summary>
    [System.Serializable]
    public class SoDoorData
    {
        public int Id;
        public string Name;
        public string Prefab;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector3 Scale;
        public int StageId;
        public DoorState State;
        public bool DeleteColliderAfterOpen;
        public bool IsAirDoor;

        public SoDoorData()
        { }

        /// <summary>
        /// Plain field-by-field copy. The outer Save passes the DoorData held in each doorList
        /// entry's data member.
        /// </summary>
        public void Save(DoorData _data)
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
    /// <summary>
    /// Unit record, the counterpart of UnitData, which reads it back in LoadFromSO.
    /// </summary>
    [System.Serializable]
    public class SoUnitData
    {
        public int Id;
        public string Name;
        public int ActorId;
        public string ActorName;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector3 Scale;
        public EActorType Actortype;
        public UnitTrigger UnitTrigger;
        public string UnitTriggerArg;
        public int MapTriggerId;
        public string Prefab;
        public int StageId;
        public float ScaleMultiple;
        /// <summary>
        /// DropIDs starts empty and Save only appends to it, so Save expects a new instance.
        /// Calling Save twice with drops [3, 5] would leave [3, 5, 3, 5].
        /// </summary>
        public List<int> DropIDs = new List<int>();

        public MonsterShowType ShowType;
        public Vector3 PositionAfterBorn;
        /// <summary>
        /// 战力设定
        /// </summary>
        public EFighterType FighterType = EFighterType.Defencer;
        /// <summary>
        /// 是否头顶显示黄色箭头
        /// </summary>
        public bool IsTip;

        /// <summary>
        /// 是否Boss显示血条
        /// </summary>
        public bool IsShowBossUiLifeBar = true;
        /// <summary>
        /// 是不是BossCage目标怪
        /// </summary>
        public bool IsCage;
        /// <summary>
        /// 是否显示霸体Ui
        /// </summary>
        public bool IsShowSuperArmorBar;
        /// <summary>
        /// 是否额外掉落
        /// </summary>
        public bool IsExtraDrop;
        /// <summary>
        /// 自定义材质
        /// </summary>
        public ActorMatType materialType;
        /// <summary>
        /// 组ID
        /// </summary>
        public int GroupId;
        /// <summary>
        /// 是否刷新怪物
        /// </summary>
        public bool IsRefreshMob;
        /// <summary>
        /// 可破坏物刷新的怪物ID
        /// </summary>
        public int BreakableRefreshMobId;

        public SoUnitData()
        { }

        /// <summary>
        /// Scalars and vectors are overwritten here, so the field initializers (Defencer, and true
        /// for the boss life bar) matter only for records that are created but never saved.
        /// </summary>
        public void Save(UnitData _data)
        {
            Id = _data.Id;
            Name = _data.Name;
            ActorId = _data.ActorId;
            ActorName = _data.ActorName;
            Position = _data.Position;
            EulerAngles = _data.EulerAngles;
            Scale = _data.Scale;
            Actortype = _data.Actortype;
            UnitTrigger = _data.UnitTrigger;
            UnitTriggerArg = _data.UnitTriggerArg;
            MapTriggerId = _data.MapTriggerId;
            Prefab = _data.Prefab;
            StageId = _data.StageId;
            ScaleMultiple = _data.ScaleMultiple;
            // AddRange copies the ints by value, so the record keeps its own drop ids, independent
            // of the source list.
            DropIDs.AddRange(_data.DropIDs);
            ShowType = _data.ShowType;
            PositionAfterBorn = _data.PositionAfterBorn;
            FighterType = _data.FighterType;
            IsTip = _data.IsTip;
            IsShowBossUiLifeBar = _data.IsShowBossUiLifeBar;
            IsCage = _data.IsCage;
            IsShowSuperArmorBar = _data.IsShowSuperArmorBar;
            IsExtraDrop = _data.IsExtraDrop;
            materialType = _data.materialType;
            GroupId = _data.GroupId;
            IsRefreshMob = _data.IsRefreshMob;
            BreakableRefreshMobId = _data.BreakableRefreshMobId;
        }
    }
    /// <summary>
    /// Trap record. Save copies all seven fields unchanged.
    /// </summary>
    [System.Serializable]
    public class SoStageTrapData
    {
        public int Id;
        public int trapId;
        public string Name;
        public EFighterType FighterType;
        public Vector3 Position;
        public Vector3 Direction;
        public Vector3 scale;


        public SoStageTrapData()
        { }

        public void Save(StageTrapData _data)
        {
            Id = _data.Id;
            trapId = _data.trapId;
            Name = _data.Name;
            FighterType = _data.FighterType;
            Position = _data.Position;
            Direction = _data.Direction;
            scale = _data.scale;
        }
    }

    /// <summary>
    /// Scene buff record: one Position paired with any number of buff ids.
    /// </summary>
    [System.Serializable]
    public class SoStageSceneBuffData
    {
        public int Id;
        public List<int> SceneBuffId = new List<int>();
        public Vector3 Position;

        public SoStageSceneBuffData()
        {

        }

        public void Save(StageSceneBuffData _data)
        {
            Id = _data.Id;
            // Appends rather than replaces, so as with units, each Save needs a fresh instance.
            SceneBuffId.AddRange(_data.SceneBuffId);
            Position = _data.Position;
        }
    }

    /// <summary>
    /// Unit event record. UnitEventData.LoadFromSO reads back the same seven fields.
    /// </summary>
    [System.Serializable]
    public class SoUnitEventData
    {
        public int Id;
        public int UnitID;
        public float HP;
        public UnitEventType EventType;
        public string EventContent;
        public float DelayTime;
        public BossShowOptionType eventOptionType;

        public SoUnitEventData()
        { }

        public void Save(UnitEventData _data)
        {
            Id = _data.Id;
            UnitID = _data.UnitID;
            HP = _data.HP;
            EventType = _data.EventType;
            EventContent = _data.EventContent;
            DelayTime = _data.DelayTime;
            eventOptionType = _data.eventOptionType;
        }
    }
    /// <summary>
    /// Trigger record. Besides its own settings, it holds int lists copied from TriggerData and
    /// full copies of its enter and complete events.
    /// </summary>
    [System.Serializable]
    public class SoTriggerData
    {
        public int Id;
        public string Name;
        public string Prefab;
        /// <summary>
        /// These defaults are replaced by Save and apply only to records that are never saved.
        /// </summary>
        public MapTriggerType TriggerType = MapTriggerType.MonsterTrigger;
        /// <summary>
        /// 配置的类型
        /// </summary>
        public string TriggerArguments;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector3 Scale;
        public DungeonPassType TriggerCompleteType = DungeonPassType.KillAllMonster;
        public string CompleteArguments;
        /// <summary>
        /// Doors, Units and PreTriggerIDs hold plain ints copied from TriggerData, not records.
        /// </summary>
        public List<int> Doors = new List<int>();
        public List<int> Units = new List<int>();
        /// <summary>
        /// EnterEventIDs and EnterEvents are filled together, so index i of one matches index i of
        /// the other. The complete-event lists pair the same way.
        /// </summary>
        public List<int> EnterEventIDs = new List<int>();
        public List<int> CompleteEventIDs = new List<int>();
        public List<SoTriggerEventData> EnterEvents = new List<SoTriggerEventData>();
        public List<SoTriggerEventData> CompleteEvents = new List<SoTriggerEventData>();
        public int StageId;
        public List<int> PreTriggerIDs = new List<int>();
        public List<string> GuideWayPoints = new List<string>();

        public string RefreshMonsterDate; //波次刷新怪物的数据

        public int PhaseAmount; //波次数

        // 刷新怪物的数据，规则：怪物ID，数量，当前波次 ,，多个怪物达到同时存活数就算这次波次怪物刷完
        public string RefreshMonsterDate1;

        //过波次刷怪后移动到的位置
        public Vector3 TargetPosition;
        /// <summary>
        /// 是否进行延迟刷怪
        /// </summary>
        public bool IsDelayRefreshMonster;

        /// <summary>
        /// 延迟刷怪时间
        /// </summary>
        public float DelayTime;

        /// <summary>
        /// 定时刷怪日期（Data形式)
        /// </summary>
        public string TimingRefreshMonsterDate;
        /// <summary>
        /// 等待时间
        /// </summary>
        public float WaitTime;

        public bool IsInorderRefreshMonster;

        public float InorderRefreshMonsterInterval;

		public bool TimingCanSkip;

        public SoTriggerData()
        { }

        /// <summary>
        /// Scalar settings are copied first, then list contents are appended. Because every list is
        /// appended to, each call expects a new SoTriggerData, which is what the outer Save
        /// creates.
        /// </summary>
        public void Save(TriggerData _data)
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

            // Each enter event is copied and its Id recorded. With events of Id 7 and 9,
            // EnterEventIDs becomes [7, 9] and EnterEvents holds their copies in the same order.
            for (int i = 0; i < _data.EnterEvents.Count; i++)
            {
                SoTriggerEventData _subdata = new SoTriggerEventData();
                _subdata.Save(_data.EnterEvents[i]);

                EnterEventIDs.Add(_data.EnterEvents[i].Id);
                EnterEvents.Add(_subdata);
            }

            // Complete events use the same pairing, kept in their own two lists.
            for (int i = 0; i < _data.CompleteEvents.Count; i++)
            {
                SoTriggerEventData _subdata = new SoTriggerEventData();
                _subdata.Save(_data.CompleteEvents[i]);

                CompleteEventIDs.Add(_data.CompleteEvents[i].Id);
                CompleteEvents.Add(_subdata);
            }
        }
    }

    /// <summary>
    /// Navigation point record: a position tagged with an id and a group id.
    /// </summary>
    [System.Serializable]
    public class SoNavigationPathData
    {
        public int id;
        public int groupId;
        public Vector3 position;

        public SoNavigationPathData()
        { }

        /// <summary>
        /// Copies the three fields as given, with no conversion.
        /// </summary>
        public void Save(NavigationPathData _data)
        {
            id = _data.id;
            groupId = _data.groupId;
            position = _data.position;
        }
    }

    /// <summary>
    /// LevelChallenge applies until Save copies the designer's dungeon type.
    /// </summary>
    public EDungeonType dungeonType = EDungeonType.LevelChallenge;
    public List<string> navigationPath;
    /// <summary>
    /// Scalar stage fields and unit events come from _data.stageData. Doors, units, triggers, traps
    /// and scene buffs come from the designer's own lists.
    /// </summary>
    public void Save(StageDesigner _data)
    {
        this.Id = _data.stageData.Id;
        this.stageName = _data.stageData.stageName;
        this.sceneName = _data.stageData.sceneName;
        this.guideDataName = _data.stageData.guideDataName;
        this.roamAnimation = _data.stageData.roamAnimation;
        this.playerPosition = _data.stageData.playerPosition;
        this.playerRotation = _data.stageData.playerRotation;
        this.levelInfo = _data.stageData.levelInfo;
        this.completeType = _data.stageData.completeType;
        // Clearing before AddRange makes a repeated save mirror the designer instead of
        // accumulating waypoints.
        this.wayPoints.Clear();
        this.wayPoints.AddRange(_data.stageData.wayPoints);
        this.arguments = _data.stageData.arguments;
        this.EnvironmentAreaName = _data.stageData.EnvironmentAreaName;
        this.DefaultSpaceTimeType = _data.stageData.DefaultSpaceTimeType;
        // TargetIDs is cleared and refilled the same way, giving the asset its own copy of the
        // ints.
        this.TargetIDs.Clear();
        this.TargetIDs.AddRange(_data.stageData.TargetIDs);
        this.Id_Server = _data.stageData.Id_Server;
        this.ProtectTargetUnitID = _data.stageData.ProtectTargetUnitID;
        this.OverTime = _data.stageData.OverTime;
        this.Destination = _data.stageData.Destination;
        this. IsCanAttack = _data.stageData.IsCanAttack;
       
        this.dungeonType = _data.stageData.dungeonType;

        this.doorIds.Clear();
        // Each doorList entry exposes its DoorData through data, and that DoorData is what gets
        // copied.
        for (int i = 0; i < _data.doorList.Count; i++)
        {
            SoDoorData _soDoorData = new SoDoorData();
            _soDoorData.Save(_data.doorList[i].data);

            doorIds.Add(_soDoorData);
        }

        this.unitDataIds.Clear();
        for (int i = 0; i < _data.unitDataList.Count; i++)
        {
            SoUnitData _soUnitData = new SoUnitData();
            _soUnitData.Save(_data.unitDataList[i]);

            unitDataIds.Add(_soUnitData);
        }

        this.triggerIds.Clear();
        // Each trigger gets a new SoTriggerData, whose own Save copies its enter and complete
        // events.
        for (int i = 0; i < _data.triggerDataList.Count; i++)
        {
            SoTriggerData _soTriggerData = new SoTriggerData();
            for (int j = 0; j < _data.triggerDataList[i].EnterEvents.Count; j++)
            {
                SoTriggerEventData _soTrigger = new SoTriggerEventData();
                _soTrigger.Save(_data.triggerDataList[i].EnterEvents[j]);
            }
            for (int j = 0; j < _data.triggerDataList[i].CompleteEvents.Count; j++)
            {
                SoTriggerEventData _soTrigger = new SoTriggerEventData();
                _soTrigger.Save(_data.triggerDataList[i].CompleteEvents[j]);
            }

            _soTriggerData.Save(_data.triggerDataList[i]);

            triggerIds.Add(_soTriggerData);
        }

        // Traps and scene buffs follow the same pattern: clear, create a record, Save into it, add
        // it.
        this.trapIdList.Clear();
        for (int i = 0; i < _data.trapDataList.Count; i++)
        {
            SoStageTrapData _soTrapData = new SoStageTrapData();
            _soTrapData.Save(_data.trapDataList[i]);

            trapIdList.Add(_soTrapData);
        }

        this.sceneBuffIdList.Clear();

        for (int i = 0; i < _data.SceneBuffDataList.Count; i++)
        {
            SoStageSceneBuffData _soSceneBuffData = new SoStageSceneBuffData();
            _soSceneBuffData.Save(_data.SceneBuffDataList[i]);

            sceneBuffIdList.Add(_soSceneBuffData);
        }

        this.UnitEventIDs.Clear();
        // Unit events are read from stageData.UnitEvents rather than from a designer list.
        for (int i = 0; i < _data.stageData.UnitEvents.Count; i++)
        {
            SoUnitEventData _soUnitEventData = new SoUnitEventData();
            _soUnitEventData.Save(_data.stageData.UnitEvents[i]);
            this.UnitEventIDs.Add(_soUnitEventData);
        }
    }

    /// <summary>
    /// Despite their names, these lists hold full records rather than ids. Save clears and rebuilds
    /// each one.
    /// </summary>
    public List<SoStageData.SoDoorData> doorIds = new List<SoStageData.SoDoorData>();
    public List<SoStageData.SoTriggerData> triggerIds = new List<SoStageData.SoTriggerData>();
    public List<SoStageData.SoUnitData> unitDataIds = new List<SoStageData.SoUnitData>();
    public List<SoStageData.SoStageTrapData> trapIdList = new List<SoStageData.SoStageTrapData>();
    public List<SoStageData.SoStageSceneBuffData> sceneBuffIdList = new List<SoStageData.SoStageSceneBuffData>();
    public List<SoStageData.SoUnitEventData> UnitEventIDs = new List<SoStageData.SoUnitEventData>();

    /// <summary>
    /// Stage settings that Save copies from stageData, alongside the fields at the top of the
    /// class.
    /// </summary>
    public string arguments;
    public string EnvironmentAreaName;
    public int DefaultSpaceTimeType;
    public float LimitTime;
    public List<int> TargetIDs = new List<int>();
    public int Id_Server;
    public int ProtectTargetUnitID;
    public float OverTime;
    public Vector3 Destination;
    public bool IsCanAttack;
}
