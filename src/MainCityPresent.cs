/*
 * Creates, tracks and removes the scene objects of main-city buildings. It also switches camera
 * input, UI windows, bubbles, building names and ambience sound when the player looks at one
 * building. Init subscribes to the biz layer's two creation events and to three building messages,
 * and UnInit removes the same set. Each object is either built from the prefab of the building's
 * current level rank or handed over by the mesh combiner. It then gets a controller picked by
 * building type, is parented under the air ship, and is stored in buildingDict by building id.
 * Upgrade completion and unlock rebuild a building's object by destroying it and creating it
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCityPresent
{
    /// <summary>
    /// Maps building id to its controller. An entry is replaced when a building is rebuilt and
    /// removed in DestroyBuilding.
    /// </summary>
    private Dictionary<int, BuildingController> buildingDict = new Dictionary<int, BuildingController>();
    /// <summary>
    /// None while no building is viewed. LookAtBuilding sets it, and both stop methods reset it.
    /// </summary>
    private BuildingType m_ViewingBuildingType = BuildingType.None;
    public BuildingType viewingBuildingType { get { return m_ViewingBuildingType; } }

    private MainCityBiz biz;

    public MainCityPresent(MainCityBiz _biz)
    {
        this.biz = _biz;
    }

    public void Init()
    {
        biz.CreatBuildingEvent += CreatBuilding;
        biz.CreatBuildingByCombineMeshEvent += CreatBuildingByCombineMesh;

        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, OnUpgradeCompleted);
        MsgSender.RegisterMsg(SendType.BuildingWaitForUnLock, OnBuildingWaitForActive);
        MsgSender.RegisterMsg(SendType.BuildingUnLock, OnBuildingUnLock);
    }

    public void UnInit()
    {
        biz.CreatBuildingEvent -= CreatBuilding;
        biz.CreatBuildingByCombineMeshEvent -= CreatBuildingByCombineMesh;

        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, OnUpgradeCompleted);
        MsgSender.UnregisterMsg(SendType.BuildingWaitForUnLock, OnBuildingWaitForActive);
        MsgSender.UnregisterMsg(SendType.BuildingUnLock, OnBuildingUnLock);
    }

    /// <summary>
    /// 获取建筑物.
    /// </summary>
    public BuildingController GetBuilding(BuildingType _type)
    {
        int _buildingType = (int)_type;
        BuildingController _controller = null;
        buildingDict.TryGetValue(_buildingType, out _controller);
        return _controller;
    }

    /// <summary>
    /// 观察建筑物.
    /// </summary>
    public void LookAtBuilding(BuildingType _type, System.Action _callBack)
    {
        // Camera input stays blocked while a building is viewed until a stop method unblocks it.
        // The indexer below throws for a type that has no controller in buildingDict.
        HomeCameraMgr.Instance.IsAcceptOperation = false;

        BuildingController _building = buildingDict[(int)_type];
        _building.View(_callBack);

        //隐藏UI
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin",true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin",true);

        //停止城市的声音
        var _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(_stage != null)
        {
            _stage.IsOberveBuilding = true;
            _stage.PauseAmbienceSound();
        }

        //暂停城市气泡
        UIRootTwoD.Instance.HideMainCityBubble();
        //关闭建筑名字
        UIRootTwoD.Instance.HideBuildingName();

        m_ViewingBuildingType = _type;
    }

    /// <summary>
    /// 停止观察建筑物.
    /// </summary>
    public void StopLookAtBuilding(BuildingType _type, System.Action _callBack)
    {
        // Undoes each step of LookAtBuilding and also resets the weather shadow strength; the
        // callback is passed on to StopView.
        HomeCameraMgr.Instance.IsAcceptOperation = true;

        BuildingController _building = buildingDict[(int)_type];
        _building.StopView(_callBack);

        //恢复城市的声音
        var _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (_stage != null)
        {
            _stage.IsOberveBuilding = false;
            _stage.PlayAmbienceSound();
        }

        //开启城市气泡
        UIRootTwoD.Instance.ShowMainCityBubble();
        //显示建筑名字
        UIRootTwoD.Instance.ShowBuildingName();

        //重置天气阴影
        CityWeatherManager.Instance.ResetShadowStrength();
        
        m_ViewingBuildingType = BuildingType.None;
    }

    /// <summary>
    /// 停止观察建筑物.
    /// </summary>

    public void StopLookAtBuildingImmediately(BuildingType _type)
    {
        // Unlike StopLookAtBuilding, this resets the camera at once and does not call StopView, so
        // there is no completion callback. The dictionary lookup still throws if the type has no
        // controller.
        HomeCameraMgr.Instance.IsAcceptOperation = true;
        
        BuildingController _building = buildingDict[(int)_type];
        HomeCameraMgr.Instance.CameraObserveBuildingResetImmediately();
        
        //恢复城市的声音
        var _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(_stage != null)
        {
            _stage.IsOberveBuilding = false;
            _stage.PlayAmbienceSound();
        }
        
        //开启城市气泡
        UIRootTwoD.Instance.ShowMainCityBubble();
        //显示建筑名字
        UIRootTwoD.Instance.ShowBuildingName();

        //重置天气阴影
        CityWeatherManager.Instance.ResetShadowStrength();
        
        m_ViewingBuildingType = BuildingType.None;
    }

    /// <summary>
    /// 建造一个新的建筑.
    /// 1。先把游戏物体加载出来。
    /// 2。索引到对应的表现层类型烤到游戏物体上.
    /// 3。设置父物体到飞艇上.
    /// 4。把建筑物控制层存储到entity里.
    /// </summary>
    private void CreatBuilding(BuildingBase _buildingBiz)
    {
        // Does nothing outside the main stage, and skips the Shop building entirely.
        MainStage _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (_stage == null)
        {
            return;
        }

        if (_buildingBiz.buildingInfo.ID == (int)BuildingType.Shop)
        {
            return;
        }

        int _bid = _buildingBiz.buildingData.buildingId;
        int _blevel = _buildingBiz.buildingData.level.Value;
        int _brank = CatMathUtil.GetBuildingRankKey(_bid, _blevel);
        RefNormalBuildingRank _refBuildingRank = RefNormalBuildingRank.GetRefData(_brank);
        GameObject _prefab = null;
        GameObject _buildingGo = null;
        _prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(_refBuildingRank.PrefabName);
        // If no prefab exists for this rank and the level is above 0, the rank key one below is
        // tried. If that also fails, an empty GameObject is used, so the building still gets a
        // controller and an entry in buildingDict.
        if(_prefab == null && _blevel > 0)
        {
            _prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(RefNormalBuildingRank.GetRefData(_brank-1).PrefabName);
        }
        if (_prefab == null)
        {
            CatDebugger.Log(string.Format("{0} {1}级资源无法获得，请联系<color=yellow>{2}</color>检查配置表和资源!",(BuildingType)_bid,_blevel,"张伟"));
            _buildingGo = new GameObject();
        }
        else
        {
            _buildingGo = Object.Instantiate(_prefab) as GameObject;
        }

        BuildingController _building = null;
        // HeroHall and ActivityHall get their own controller types; every other building gets the
        // plain BuildingController.
        switch ((BuildingType)_bid)
        {
            case BuildingType.HeroHall:
                _building = UGUITool.AddMissingComponent<HeroHallController>(_buildingGo);
                break;
            case BuildingType.ActivityHall:
                _building = UGUITool.AddMissingComponent<ActivityController>(_buildingGo);
                break;
                
            default:
                _building = UGUITool.AddMissingComponent<BuildingController>(_buildingGo);
                break;
        }

        if (_building != null)
        {
            _building.Init(_buildingBiz);
            buildingDict[_bid] = _building;

            // Parented under the air ship with zero offset, identity rotation and unit scale.
            _building.transform.SetParentEx(AirShipController.Instance.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            _building.gameObject.layer = Layer.MainCityLayer;
            _building.gameObject.name = _refBuildingRank.PrefabName;
        }

        // When meshes are combined, the combiner drops its entry for this building by name, takes
        // the new object and combines again, so the combined mesh includes the rebuilt object.
        if (Singleton<CombineMainCityBuildingMesh>.Instance.isCombineBuildingMesh())
        {
            Singleton<CombineMainCityBuildingMesh>.Instance.DeleteBuildingBase(_buildingBiz.buildingInfo.Name);
            Singleton<CombineMainCityBuildingMesh>.Instance.AddNewBuildingBase(_buildingBiz, _buildingGo);
            Singleton<CombineMainCityBuildingMesh>.Instance.CombineBuildingMesh();
        }
    }

    /// <summary>
    /// Attaches controllers to objects the combiner has already built, so no prefab is loaded. Each
    /// key is an index into the combiner's BuildingBase list, not a building id.
    /// </summary>
    private void CreatBuildingByCombineMesh(Dictionary<int,GameObject> _goDic)
    {
        MainStage _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (_stage == null)
        {
            return;
        }
        List<BuildingBase> bList = Singleton<CombineMainCityBuildingMesh>.Instance.GetBuildingBaseList();
        foreach (KeyValuePair<int,GameObject> item in _goDic)
        {
            BuildingBase _buildingBiz = bList[item.Key];
            
            BuildingType _bid = (BuildingType)_buildingBiz.buildingData.buildingId;
            int _blevel = _buildingBiz.buildingData.level.Value;
            int _brank = CatMathUtil.GetBuildingRankKey(_bid, _blevel);
            RefNormalBuildingRank _refBuildingRank = RefNormalBuildingRank.GetRefData(_brank);
            RefBuildingInfo _refBuildLocal = RefBuildingInfo.GetRefData((int)_bid);
            GameObject _buildingGo = item.Value;

            BuildingController _building = null;
            switch (_bid)
            {
                case BuildingType.HeroHall:
                    _building = UGUITool.AddMissingComponent<HeroHallController>(_buildingGo);
                    break;
                case BuildingType.ActivityHall:
                    _building = UGUITool.AddMissingComponent<ActivityController>(_buildingGo);
                    break;
                default:
                    _building = UGUITool.AddMissingComponent<BuildingController>(_buildingGo);
                    break;
            }

            if (_building != null)
            {
                _building.Init(_buildingBiz);
                buildingDict[(int)_bid] = _building;
                
                _building.transform.SetParentEx(AirShipController.Instance.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                _building.gameObject.layer = Layer.MainCityLayer;
                _building.gameObject.name = _refBuildingRank.PrefabName;
            }
        }
    }

    private void DestroyBuilding(BuildingData _data)
    {
        // Meshes are split apart before any single building object is destroyed; an id with no
        // controller changes nothing else.
        if(Singleton<CombineMainCityBuildingMesh>.Instance.isCombineBuildingMesh())
        {
            Singleton<CombineMainCityBuildingMesh>.Instance.unCombineMesh();
        }

        BuildingController _building = null;
        buildingDict.TryGetValue(_data.buildingId, out _building);
        if (_building != null)
        {
            Object.Destroy(_building.gameObject);
            buildingDict.Remove(_data.buildingId);
        }
    }

    /*
     * 模块事件响应
     */
    private void OnUpgradeCompleted(params object[] _objs)
    {
        // The first argument must be the boxed int building id. The old object is destroyed and a
        // new one is created from the building's current level.
        int _buildingId = (int)_objs[0];
        IMainCityData _mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();

        BuildingData _data = _mainCityData.GetBuildingData((BuildingType)_buildingId);
        if (_data != null)
        {
            DestroyBuilding(_data);
            CreatBuilding(biz.GetBuildingBiz((BuildingType)_buildingId));
        }
    }

    /// <summary>
    /// Requires a controller for the id, because the lock effect is stopped on the old object
    /// before it is destroyed. The success effect then plays on the rebuilt object.
    /// </summary>
    private void OnBuildingUnLock(params object[] _objs)
    {
        int _buildingId = (int)_objs[0];
        IMainCityData _mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData _data = _mainCityData.GetBuildingData((BuildingType)_buildingId);
        BuildingController _building = GetBuilding((BuildingType)_buildingId);
        _building.StopUnLockEffect();

        DestroyBuilding(_data);
        CreatBuilding(biz.GetBuildingBiz((BuildingType)_buildingId));
        
        BuildingController _newBuilding = GetBuilding((BuildingType)_buildingId);
        _newBuilding.PlayUnLockSuccessEffect();
    }

    private void OnBuildingWaitForActive(params object[] _objs)
    {
        BuildingController _building = null;
        // The first argument must be a List<int> of building ids; ids with no controller are
        // skipped.
        List<int> _buildingIDList = (List<int>)_objs[0];
        for (int i = 0; i < _buildingIDList.Count; ++i)
        {
            if (buildingDict.TryGetValue(_buildingIDList[i], out _building))
            {
                _building.ShowUnLock();
            }
        }
    }
}
