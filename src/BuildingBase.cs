/*
 * Wraps one building's data and chooses the handler that opens its function when it is tapped. The
 * constructor stores the data, looks up its reference info, fetches the main city model, creates a
 * red point property that starts false and picks a handler by building id. OpenFunctionList runs
 * that handler with this building and then plays the building's sound if one is set.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 建筑基类
/// </summary>
public class BuildingBase : IDefaultHandle
{
    private IBuildingHandle buildingHandle = null;
    public BuildingData buildingData { get; private set; }
    public RefBuildingInfo buildingInfo { get; private set; }
    /// <summary>
    /// Fetched from the persistent manager at construction; protected so subclasses can reach it.
    /// </summary>
    protected MainCityModel mainCityModel;

    /// <summary>
    /// A building counts as unlocked once its level is above zero, so level 0 means still locked.
    /// </summary>
    public bool isUnLocked { get { return buildingData.level.Value > 0; } }
    /// <summary>
    /// Set by subclasses such as ActivityHall; BuildingController mirrors it on the building's name
    /// tag.
    /// </summary>
    public ReactiveProperty<bool> redpointState { get; private set; }

    public BuildingBase(BuildingData _data)
    {
        this.buildingData = _data;
        this.buildingInfo = RefBuildingInfo.GetRefData(_data.buildingId);
        this.mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        this.redpointState = new ReactiveProperty<bool>(false);
        this.InitFunction(this.buildingData);
    }

    public virtual void OpenFunctionList()
    {
        // buildingHandle stays null only when InitFunction had no case for this building id, and
        // then a tap just logs.
        if (buildingHandle == null)
        {
            CatDebugger.Log(string.Format("<color=yellow> 这个建筑没有任何功能!</color>"));            
        }
        else
        {
            this.ExcuteOpenFunctionList();
        }
    }

    private void InitFunction(BuildingData _data)
    {
        // Each listed building id maps to exactly one handler; any other id leaves buildingHandle
        // null.
        switch (_data.buildingId)
        {
            //行政大厅 
            case (int)BuildingType.AdministrationHall:
                buildingHandle = new AdministrationHallSubject();
                break;
            //抽奖大厅
            case (int)BuildingType.HeroHall:
                buildingHandle = new LuckDrawSubject();
                break;
            //收矿机
            case (int)BuildingType.CrystalCollector:
                buildingHandle = new CrystalCollectSubject();
                break;
            //生命之泉
            case (int)BuildingType.LifeSpring:
                buildingHandle = new LifeSprintSubject();
                break;
            //元素之泉
            case (int)BuildingType.EnergySpring:
                buildingHandle = new EnergySpringSubject();
                break;
            //学报  --pvp
            case (int)BuildingType.WarCollege:
                buildingHandle = new PVPStudySubject();
                break;
            //神兽训练场  --pve
            case (int)BuildingType.BeastTraining:
                buildingHandle = new PVEStudySubject();
                break;
            //行会
            case (int)BuildingType.Union:
                buildingHandle = new GuildSubject();
                break;
            //神秘商店
            case (int)BuildingType.MysteryStore:
                buildingHandle = new MysterStoreSubject();
                break;
            //炼化塔
            case (int)BuildingType.Smelter:
                buildingHandle = new SmeltSubject();
                break;
            //酒馆
            case (int)BuildingType.Tavern:
                buildingHandle = new TavernSubject();
                break;
            //飞空艇
            case (int)BuildingType.FloatIsland:
                buildingHandle = new FloatIslandSubject();
                break;
            //活动大厅
            case (int)BuildingType.ActivityHall:
                buildingHandle = new ActivitySubject();
                break;
            //邮箱数据
            case (int)BuildingType.Mail:
                buildingHandle = new MailBoxSubject();
                break;
            // 排行榜
            case (int)BuildingType.Rank:
                buildingHandle = new RankSubject();
                break;
        }

    }

    private void ExcuteOpenFunctionList()
    {
        this.buildingHandle.Execute(this);

        // A null or empty SoundPath means no sound; otherwise the sound plays once at Vector3.one,
        // after the handler has run.
        if(!string.IsNullOrEmpty(this.buildingInfo.SoundPath))
        {
            FMODBankManager.GetInstances().PlayOneShot(this.buildingInfo.SoundPath,Vector3.one);
        }
    }
}
