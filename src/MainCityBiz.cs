/*
 * Builds the main city's building objects from IMainCityData and hands them to listeners.
 * CreateAllBuilding makes one BuildingBase per data entry, stores it in the property for its type
 * and registers it with CombineMainCityBuildingMesh. It then either raises
 * CreatBuildingByCombineMeshEvent once with the combined game objects or raises CreatBuildingEvent
 * once per registered building. GetBuildingBiz maps a BuildingType back to the stored instance.
 * After AddTeamLevelSubscirbe, each team level change sends the IDs of locked buildings whose
 * unlock requirement is now met.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UniRx;
using UnityEngine;
using System;

public class MainCityBiz
{
    /// <summary>
    /// Handler types for the three events. Each event is stored in a private delegate field and
    /// changed through synchronized add and remove accessors that lock on this instance.
    /// </summary>
    public delegate void BuildingHandler(BuildingBase _buildingBiz);
    public delegate void BuildingByCombineMeshHandler(Dictionary<int,GameObject> _goDic);

    private BuildingHandler CreatBuildingHandler = null;
    private BuildingHandler DestroyBuildingHandler = null;
    private BuildingByCombineMeshHandler CreatBuildingByCombineMeshHandler = null;
    //构造
    public MainCityBiz(IMainCityData _iMainCityData)
    {
        // The data interface is kept for CreateAllBuilding and for every later team level check.
        iMainCityData = _iMainCityData;
    }

    public event BuildingHandler CreatBuildingEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { this.CreatBuildingHandler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { this.CreatBuildingHandler -= value; }
    }

    public event BuildingHandler DestroyBuildingEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { this.DestroyBuildingHandler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { this.DestroyBuildingHandler -= value; }
    }

    public event BuildingByCombineMeshHandler CreatBuildingByCombineMeshEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { this.CreatBuildingByCombineMeshHandler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { this.CreatBuildingByCombineMeshHandler -= value; }
    }

    /// <summary>
    /// Only CreateBuildingBiz sets these properties. Each one stays null until data with the
    /// matching building ID is processed, and a later entry with the same ID replaces the earlier
    /// instance.
    /// </summary>
    public AdminstrationHall AdminstrationHall { get; private set; }
    public HeroHall HeroHall { get; private set; }
    public CrystalCollector CrystalCollector { get; private set; }
    public LifeSpring LifeSpring { get; private set; }
    public WarCollege WarCollege { get; private set; }
    public BeastAssociation BeastAssociation { get; private set; }
    public MysteryStore MysteryStore { get; private set; }
    public CrystalBank CrystalBank { get; private set; }
    public SkyHouse SkyHouse { get; private set; }
    /// <summary>
    /// Market holds the building created for BuildingType.EnergySpring. GetBuildingBiz returns it
    /// for that same type.
    /// </summary>
    public EnergySpring Market { get; private set; }
    public Tavern Tavern { get; private set; }
    public Smelter Smelter { get; private set; }
    public Union Union { get; private set; }
    /// <summary>
    /// Wharf holds the building created for BuildingType.FloatIsland.
    /// </summary>
    public FloatIsland Wharf { get; private set; }
    public ActivityHall ActivityHall { get; private set; }
    public MailBox MailBox { get; private set; }
    public Rank Rank { get; private set; }

    //方法
    public void CreateAllBuilding()
    {
        // This must run before the loop, because CreateBuildingBiz registers each new building
        // with this same singleton.
        Singleton<CombineMainCityBuildingMesh>.Instance.ClearCombineInfo();
        List<BuildingData> _dataList = iMainCityData.GetAllBuildingData();
        int cnt = 0;
        for (cnt = 0; cnt < _dataList.Count; cnt++)
        {
            //初始化建筑base
            CreateBuildingBiz(_dataList[cnt]);
        }
        // The timer starts after the buildings are created, so the logged milliseconds cover only
        // event dispatch and mesh combining.
        float timebegin = Time.realtimeSinceStartup;
        if(Singleton<CombineMainCityBuildingMesh>.Instance.isCombineBuildingMesh())
        {
            Singleton<CombineMainCityBuildingMesh>.Instance.initBuildingData();
            Dictionary<int, GameObject> gameObjDic = Singleton<CombineMainCityBuildingMesh>.Instance.GetCombineGameObject();
            // Listeners get the game object dictionary before CombineBuildingMesh runs, so they
            // see the objects before combining.
            if (CreatBuildingByCombineMeshHandler != null)
            {
                CreatBuildingByCombineMeshHandler(gameObjDic);
            }
            Singleton<CombineMainCityBuildingMesh>.Instance.CombineBuildingMesh();
        }
        else
        {
            // The list is read back from the singleton that CreateBuildingBiz filled, so the event
            // fires once per registered building in registration order. Buildings with no case
            // were never registered.
            List<BuildingBase> buildingBaseList = Singleton<CombineMainCityBuildingMesh>.Instance.GetBuildingBaseList();
            for (int i = 0; i < buildingBaseList.Count; i++)
            {
                if (CreatBuildingHandler != null)
                {
                    CreatBuildingHandler(buildingBaseList[i]);
                }
            }
        }
        float timeUse = (Time.realtimeSinceStartup - timebegin) * 1000f;
        CatDebugger.Log("----------------------time:" + timeUse + "ms");
    }

    public BuildingBase GetBuildingBiz(BuildingType _type)
    {
        // Returns null for any type without a case, and also for a listed type whose building has
        // not been created yet.
        switch (_type)
        {
            case BuildingType.AdministrationHall:
                return AdminstrationHall;
            case BuildingType.HeroHall:
                return HeroHall;
            case BuildingType.CrystalCollector:
                return CrystalCollector;
            case BuildingType.LifeSpring:
                return LifeSpring;
            case BuildingType.WarCollege:
                return WarCollege;
            case BuildingType.BeastTraining:
                return BeastAssociation;
            case BuildingType.MysteryStore:
                return MysteryStore;
            case BuildingType.EnergySpring:
                return Market;
            case BuildingType.Tavern:
                return Tavern;
            case BuildingType.Smelter:
                return Smelter;
            case BuildingType.Union:
                return Union;
            case BuildingType.FloatIsland:
                return Wharf;
            case BuildingType.ActivityHall:
                return ActivityHall;
            case BuildingType.Mail:
                return MailBox;
            case BuildingType.Rank:
                return Rank;

            default:
                return null;
        }
    }

    public void AddTeamLevelSubscirbe()
    {
        // The subscription is not stored. Each call adds another subscription, so calling this
        // twice handles every level change twice.
        Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x));
    }

    #region private

    private IMainCityData iMainCityData;//主城Data接口


    private void CreateBuildingBiz(BuildingData _data , bool isCombineMeshRender = false)
    {
        // The building ID doubles as the BuildingType value. An ID with no case leaves buildBase
        // null and the building gets no scene object.
        BuildingType buildingType = (BuildingType)_data.buildingId;
        // Stays null for IDs that have no case below.
        BuildingBase buildBase = null;
        switch (buildingType)
        {
            case BuildingType.AdministrationHall:
                AdminstrationHall adminStrationHall = new AdminstrationHall(_data);
                AdminstrationHall = adminStrationHall;
                buildBase = adminStrationHall;
                break;
            case BuildingType.HeroHall:
                HeroHall heroHall = new HeroHall(_data);
                HeroHall = heroHall;
                buildBase = heroHall;
                break;
            case BuildingType.CrystalCollector:
                CrystalCollector crystalCollector = new CrystalCollector(_data);
                CrystalCollector = crystalCollector;
                buildBase = crystalCollector;
                break;
            case BuildingType.LifeSpring:
                LifeSpring lifeSpring = new LifeSpring(_data);
                LifeSpring = lifeSpring;
                buildBase = lifeSpring;
                break;
            case BuildingType.WarCollege:
                WarCollege warCollege = new WarCollege(_data);
                WarCollege = warCollege;
                buildBase = warCollege;
                break;
            case BuildingType.BeastTraining:
                BeastAssociation beastAssoc = new BeastAssociation(_data);
                BeastAssociation = beastAssoc;
                buildBase = beastAssoc;
                break;
            case BuildingType.MysteryStore:
                MysteryStore mysteryStore = new MysteryStore(_data);
                MysteryStore = mysteryStore;
                buildBase = mysteryStore;
                break;
            case BuildingType.EnergySpring:
                EnergySpring market = new EnergySpring(_data);
                Market = market;
                buildBase = market;
                break;
            case BuildingType.Tavern:
                Tavern tavern = new Tavern(_data);
                Tavern = tavern;
                buildBase = tavern;
                break;
            case BuildingType.Smelter:
                Smelter smelter = new Smelter(_data);
                Smelter = smelter;
                buildBase = smelter;
                break;
            case BuildingType.Union:
                Union _union = new Union(_data);
                Union = _union;
                buildBase = _union;
                break;
            case BuildingType.FloatIsland:
                FloatIsland wharf = new FloatIsland(_data);
                Wharf = wharf;
                buildBase = wharf;
                break;
            case BuildingType.ActivityHall:
                ActivityHall activityHall = new ActivityHall(_data);
                ActivityHall = activityHall;
                buildBase = activityHall;
                break;
            case BuildingType.Mail:
                MailBox mailBox = new MailBox(_data);
                MailBox = mailBox;
                buildBase = mailBox;
                break;
            case BuildingType.Rank:
                Rank rank = new Rank(_data);
                Rank = rank;
                buildBase = rank;
                break;
        }
        // 没有功能的建筑不进场景
        if (buildBase != null)
        {
            // Only registered buildings take part in the event dispatch and mesh combining of
            // CreateAllBuilding.
            Singleton<CombineMainCityBuildingMesh>.Instance.AddBuildingBase(buildBase);
        }
    }

    private void OnTeamLevelChange(int _level)
    {
        List<BuildingData> dataFromMainCity = iMainCityData.GetAllBuildingData();
        BuildingData data = null;
        RefNormalBuildingRank normalRank = null;
        List<int> waitForUnLockList = new List<int>();

        for (int i = 0; i < dataFromMainCity.Count; i++)
        {
            data = dataFromMainCity[i];

            // Buildings at level 1 or above are already unlocked and skipped; only level-0
            // buildings are checked.
            if (data.level.Value > 0)
            {
                continue;
            }

            // The level-0 rank row holds the team level a building needs to unlock. With
            // TeamLevelNeed 5, team level 6 queues the ID and team level 4 does not.
            normalRank = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(data.buildingId, 0));
            if (normalRank.TeamLevelNeed <= _level)
            {
                // A building that qualifies is sent again on every later level change for as long
                // as its level stays at 0.
                waitForUnLockList.Add(data.buildingId);
            }

        }

        if (waitForUnLockList.Count > 0)
        {
            // One message carries all qualifying IDs as a single List<int> argument. No message is
            // sent when none qualify.
            MsgSender.SendMsg(SendType.BuildingWaitForUnLock, new object[] { waitForUnLockList });
        }
    }

    private void combine2(List<GameObject> goList)
    {
        Dictionary<int, List<MeshRenderer>> _rendDic = new Dictionary<int, List<MeshRenderer>>();
        Dictionary<int, List<Material>> _matDic = new Dictionary<int, List<Material>>();
        Dictionary<int, List<string>> _matStringDic = new Dictionary<int, List<string>>();
        for (int i = 0; i < goList.Count; i++)
        {
            List<MeshRenderer> meshRendererList = new List<MeshRenderer>();
            List<Material> matList = new List<Material>();
            List<string> matTexture = new List<string>();
            meshRendererList.AddRange(goList[i].GetComponentsInChildren<MeshRenderer>());
            for (int j = 0; j < meshRendererList.Count; j++)
            {
                matList.Add(meshRendererList[j].sharedMaterial);
                matTexture.Add(meshRendererList[j].sharedMaterial.name);
            }
            _rendDic.Add(i, meshRendererList);
            _matDic.Add(i, matList);
            _matStringDic.Add(i, matTexture);
        }

        Dictionary<int, List<int>> _mapDic = new Dictionary<int, List<int>>();
        List<int> checkedList = new List<int>();
        for (int i = 0; i < _matStringDic.Count; i++)
        {
            if (checkedList.Contains(i))
            {
                continue;
            }

            List<string> matTextureList = _matStringDic[i];
            bool hasFind = true;
            List<int> combineGo = new List<int>();
            for (int j = i + 1; j < _matStringDic.Count; j++)
            {
                List<string> matTextureList2 = _matStringDic[j];
                if(matTextureList.Count == matTextureList2.Count)
                {
                    hasFind = true;
                    for (int k = 0; k < matTextureList.Count; k++)
                    {
                        if (!matTextureList2.Contains(matTextureList[k]))
                        {
                            hasFind = false;                  
                        }
                    }
                    if (hasFind)
                    {
                        combineGo.Add(j);
                    }
                }

            }
            if (combineGo.Count > 0)
            {
                _mapDic.Add(i, combineGo);
                checkedList.Add(i);
                checkedList.AddRange(combineGo);
            }
        }

        foreach (var kvp in _mapDic)
        {
            List<GameObject> combileGoList = new List<GameObject>();
            List<Material> _matList = new List<Material>();
            _matList.AddRange(_matDic[kvp.Key]);
            combileGoList.Add(goList[kvp.Key]);
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                combileGoList.Add(goList[kvp.Value[i]]);
            }
            List<MeshFilter> meshFilterList = new List<MeshFilter>();
            List<MeshRenderer> mrList = new List<MeshRenderer>();
            for (int i = 0; i < combileGoList.Count; i++)
            {
                meshFilterList.AddRange(combileGoList[i].GetComponentsInChildren<MeshFilter>());
                mrList.AddRange(combileGoList[i].GetComponentsInChildren<MeshRenderer>());
            }
            CombineInstance[] myCombine = new CombineInstance[meshFilterList.Count];

            for (int si = 0; si < meshFilterList.Count; si++)
            {
                myCombine[si].mesh = meshFilterList[si].sharedMesh;
                myCombine[si].transform = meshFilterList[si].transform.localToWorldMatrix;
            }
            for (int i = 0; i < meshFilterList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(meshFilterList[i]);
            }
            for (int i = 0; i < mrList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(mrList[i]);
            }
            GameObject obj = new GameObject();
            MeshFilter mf = obj.AddComponent<MeshFilter>();
            MeshRenderer mr = obj.AddComponent<MeshRenderer>();
            mf.mesh = new Mesh();
            mf.mesh.CombineMeshes(myCombine);
            mr.sharedMaterials = _matList.ToArray();
            obj.SetActive(true);
        }
    }

    #endregion
}
