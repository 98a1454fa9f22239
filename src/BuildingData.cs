/*
 * Holds the changing state of one building: its level and upgrade countdown as UniRx reactive
 * properties, plus garrison type, station state, points and four hero ID slots. The constructor
 * links upGradeRemainTime to isUpgrading, so callers set the upgrade flag only by writing the
 * remaining time. Every write to stationState calls the subscribers of
 * BuildingStationStateChangeEvent at once, on the writing thread.
 */
using System.Runtime.CompilerServices;
using UniRx;

public class BuildingData
{
    public delegate void BuildingDataHandler();

    /// <summary>
    /// Private multicast delegate behind BuildingStationStateChangeEvent; it is null while nobody
    /// is subscribed.
    /// </summary>
    private BuildingDataHandler BuildingStationStateChangeHandle;
    

    /// <summary>
    /// Backing field for stationState. The setter stores the new value here before it runs the
    /// handlers, so handlers that read stationState see the new state.
    /// </summary>
    private BuildingStationState m_StationState = BuildingStationState.Vacant;


    public BuildingData(int _buildingId)
    {
        buildingId = _buildingId;
        stationType = StationType.Short;
        // Assigning through the property raises the change event, but no handler can be subscribed
        // yet inside the constructor.
        stationState = BuildingStationState.Vacant;
        point = 0;
        pointLevel = 1;
        upGradeTotalTime = 0;
        stationReduceTime = 0;
        level = new ReactiveProperty<int>(0);
        upGradeRemainTime = new ReactiveProperty<int>(0);
        isUpgrading = new ReactiveProperty<bool>(false);
        // Keeps isUpgrading derived from the countdown: a remaining time of 30 gives true and 0
        // gives false. A UniRx ReactiveProperty pushes its current value on subscribe, so
        // isUpgrading is set to false here at once.
        upGradeRemainTime.Subscribe(x => { isUpgrading.Value = x > 0; });
    }

    /// <summary>
    /// The synchronized accessors lock on this instance while they add or remove a handler.
    /// </summary>
    public event BuildingDataHandler BuildingStationStateChangeEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { this.BuildingStationStateChangeHandle += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { this.BuildingStationStateChangeHandle -= value; }
    }

    public int buildingId { get; private set; }//建筑ID

    public ReactiveProperty<int> level { get; private set; }//建筑等级

    public int point { get; set; }

    public int pointLevel { get; set; }

    public StationType stationType { get; set; }//建筑驻守属性类型

    public int hero01 { get; set; }//建筑驻守英雄Id

    public int hero02 { get; set; }//建筑驻守英雄Id

    public int hero03 { get; set; }//建筑驻守英雄Id

    public int hero04 { get; set; }//建筑驻守英雄Id

    public int stationReduceTime { get; set; }

    /// <summary>
    /// 建筑驻守状态 
    /// 0：空闲
    /// 1：驻守中
    /// 2：可升级
    ///******3：锁定-未解锁；
    /// 不使用，因为目前建筑状态机包含，未解锁，解锁；其中解锁状态包含上述状态
    /// </summary>
    public BuildingStationState stationState
    {
        get { return m_StationState; }
        set
        {
            m_StationState = value;
            // The handlers run on every assignment, including one that writes the same state
            // again.
            if (BuildingStationStateChangeHandle != null)
            {
                BuildingStationStateChangeHandle();
            }
        }
    }

    public int upGradeTotalTime { get; set; }//建筑升级总时间

    public ReactiveProperty<int> upGradeRemainTime { get; private set; }//建筑升级剩余时间

    public ReactiveProperty<bool> isUpgrading { get; private set; }//建筑升级中
}
