/*
 * Holds the client-side state of every main-city building, keyed by building type id, and keeps it
 * in step with the server. Init must run first, because it creates the one BuildingData per type
 * that every other method looks up. The Set methods then fill that data from a server string and a
 * timer list. Each Request method stores the caller's callback in a field and sends a message; the
 * matching private handler updates the BuildingData and calls that callback when the reply
 * arrives. Other classes read and observe the same BuildingData objects through GetBuildingData
 * and GetAllBuildingData.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;

/// <summary>
/// 主城model.
/// 持有和建筑相关的数据.
/// </summary>
public class MainCityModel : IMainCityData, IMainCityNetWork, IPersistent
{
    /// <summary>
    /// Keyed by the int value of BuildingType and filled only in Init, so every lookup below
    /// assumes Init has already run.
    /// </summary>
    private Dictionary<int, BuildingData> buildingDataDict;

    /// <summary>
    /// Each field holds the callback of the latest request of its kind only. A second request of
    /// the same kind overwrites it before the reply to the first one arrives.
    /// </summary>
    private System.Action buildingUnLockCallBack;
    private System.Action buildingUpgradeCallBack;
    private System.Action<int,int> onFastBuildingUpgradeCallBack;
    private System.Action<bool> buildingStationCallBack;
    private System.Action<bool> getStationRewardCallBack;

    #region 接口 IPersistent
    /// <summary>
    /// Creates one BuildingData with default values per listed building type. SetBuildingBaseData,
    /// the fast-upgrade handler and the presenter's lookups fail for any id not added here, so a
    /// new building type must also be added to this list.
    /// </summary>
    public void Init()
    {
        buildingDataDict = new Dictionary<int, BuildingData>();
        buildingDataDict[(int)BuildingType.CardTable] = new BuildingData((int)BuildingType.CardTable);
        buildingDataDict[(int)BuildingType.Tailor] = new BuildingData((int)BuildingType.Tailor);
        buildingDataDict[(int)BuildingType.WorkShop] = new BuildingData((int)BuildingType.WorkShop);
        buildingDataDict[(int)BuildingType.Mill] = new BuildingData((int)BuildingType.Mill);
        buildingDataDict[(int)BuildingType.Rank] = new BuildingData((int)BuildingType.Rank);
        buildingDataDict[(int)BuildingType.Bank] = new BuildingData((int)BuildingType.Bank);
        buildingDataDict[(int)BuildingType.AuctionHouse] = new BuildingData((int)BuildingType.AuctionHouse);
        buildingDataDict[(int)BuildingType.Academy]      = new BuildingData((int)BuildingType.Academy);
        buildingDataDict[(int)BuildingType.SkyHouse]     = new BuildingData((int)BuildingType.SkyHouse);
        buildingDataDict[(int)BuildingType.Smelter]      = new BuildingData((int)BuildingType.Smelter);
        buildingDataDict[(int)BuildingType.Shop]         = new BuildingData((int)BuildingType.Shop);
        buildingDataDict[(int)BuildingType.Store]        = new BuildingData((int)BuildingType.Store);
        buildingDataDict[(int)BuildingType.HeroHall]     = new BuildingData((int)BuildingType.HeroHall);
        buildingDataDict[(int)BuildingType.ActivityHall] = new BuildingData((int)BuildingType.ActivityHall);
        buildingDataDict[(int)BuildingType.GuildHall] = new BuildingData((int)BuildingType.GuildHall);
        buildingDataDict[(int)BuildingType.AdministrationHall] = new BuildingData((int)BuildingType.AdministrationHall);
        buildingDataDict[(int)BuildingType.CrystalCollector] = new BuildingData((int)BuildingType.CrystalCollector);
        buildingDataDict[(int)BuildingType.LifeSpring] = new BuildingData((int)BuildingType.LifeSpring);
        buildingDataDict[(int)BuildingType.EnergySpring] = new BuildingData((int)BuildingType.EnergySpring);
        buildingDataDict[(int)BuildingType.WarCollege] = new BuildingData((int)BuildingType.WarCollege);
        buildingDataDict[(int)BuildingType.BeastTraining] = new BuildingData((int)BuildingType.BeastTraining);
        buildingDataDict[(int)BuildingType.Union] = new BuildingData((int)BuildingType.Union);
        buildingDataDict[(int)BuildingType.MysteryStore] = new BuildingData((int)BuildingType.MysteryStore);
        buildingDataDict[(int)BuildingType.Tavern] = new BuildingData((int)BuildingType.Tavern);
        buildingDataDict[(int)BuildingType.FloatIsland] = new BuildingData((int)BuildingType.FloatIsland);
        buildingDataDict[(int)BuildingType.Mail] = new BuildingData((int)BuildingType.Mail);
    }
    #endregion//接口 IPersistent

    #region 接口 IMainCityData
    public List<BuildingData> GetAllBuildingData()
    {
        // Returns a new list, so callers can reorder or trim it without touching the dictionary,
        // but the BuildingData objects in it are the shared ones.
        List<BuildingData> _allUnlockBuildingData = new List<BuildingData>(buildingDataDict.Values);
        return _allUnlockBuildingData;
    }

    public BuildingData GetBuildingData(BuildingType _type)
    {
        BuildingData _buildingData = null;
        // Leaves null for a type not added in Init, so callers must check the result.
        buildingDataDict.TryGetValue((int)_type, out _buildingData);
        return _buildingData;
    }

    public bool TryGetUpgradingBuilding(out BuildingData _buildingData)
    {
        // Reports the first building found with isUpgrading set, in the dictionary's enumeration
        // order; if several upgrade at once, only one is returned.
        foreach (int _buildingType in buildingDataDict.Keys)
        {
            if (buildingDataDict[_buildingType].isUpgrading.Value == true)
            {
                _buildingData = buildingDataDict[_buildingType];
                return true;
            }
        }

        _buildingData = null;
        return false;
    }
    #endregion//接口 IMainCityData

    #region 接口 IMainCityNetWork
    /// <summary>
    /// 请求建筑解锁.
    /// </summary>
    public void RequestBuildingUnLock(ushort _buildingId, System.Action _callBack)
    {
        buildingUnLockCallBack = _callBack;

        ProtoSender.Send_BuildingUnLock(_buildingId, BuildingUnLockCallBack);
    }

    /// <summary>
    /// Handles the unlock reply. On OpOk it takes the building id from the request that was sent,
    /// because the reply body is not unpacked, sets that building to level 1, and calls the stored
    /// callback once before clearing it. On OpNg it only writes a log and the callback is neither
    /// called nor cleared; any other code is ignored.
    /// </summary>
    private void BuildingUnLockCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("建筑解锁失败！");
                break;
            case InCodes.OpOk:
                {
                    NetClient.BldgActivate _sendProtoData = _protoSend.ProtoBody as NetClient.BldgActivate;

                    BuildingData _buildingData = null;
                    if (buildingDataDict.TryGetValue(_sendProtoData._bldg_id, out _buildingData) == true)
                    {
                        RefBuildingInfo _refBuildingInfo = RefBuildingInfo.GetRefData(_buildingData.buildingId);
                        _buildingData.level.Value = 1;

                        if (buildingUnLockCallBack != null)
                        {
                            buildingUnLockCallBack();
                            buildingUnLockCallBack = null;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 请求建筑升级.
    /// </summary>
    public void RequestBuildingUpgrade(ushort _buildlingId, System.Action _callBack)
    {
        buildingUpgradeCallBack = _callBack;

        ProtoSender.Send_BuildUpgrade(_buildlingId, BuildingUpgradeCallBack);
    }

    /// <summary>
    /// On BldgUpgradeOk the level is not changed here. The total time comes from the rank row of
    /// the current level, the countdown starts at that total, and BuildingStartUpgrade is broadcast
    /// with the building id before the callback runs. The callback field is kept after the call.
    /// </summary>
    private void BuildingUpgradeCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        BldgUpgrade _sendProtoData = _protoSend.ProtoBody as BldgUpgrade;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log(string.Format("{0}升级失败！", (BuildingType)_sendProtoData._bldg_id));
                break;
            case InCodes.BldgUpgradeOk:
                {
                    if (Singleton<CombineMainCityBuildingMesh>.Instance.isCombineBuildingMesh())
                    {
                        Singleton<CombineMainCityBuildingMesh>.Instance.unCombineMesh();
                    }
                    BldgUpgradeOk _recvProtoData = new BldgUpgradeOk();
                    _protoRecv.UnPack(_recvProtoData);

                    // The line below dereferences the result without a null check, so the id in
                    // the sent request must be one added in Init.
                    BuildingData _buildingData = GetBuildingData((BuildingType)_sendProtoData._bldg_id);
                    _buildingData.upGradeTotalTime = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(_buildingData.buildingId,_buildingData.level.Value)).TimeCost;
                    _buildingData.upGradeRemainTime.Value = _buildingData.upGradeTotalTime;

                    CatDebugger.Log(string.Format("{0}升级成功！", (BuildingType)_sendProtoData._bldg_id));

                    MsgSender.SendMsg(SendType.BuildingStartUpgrade, _buildingData.buildingId);

                    if (buildingUpgradeCallBack != null)
                    {
                        buildingUpgradeCallBack();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 请求快速升级儿.消耗金币.
    /// </summary>
    public void RequestFastBuildingUpgrade(ushort _biztype, System.Action<int,int> _callBack)
    {
        onFastBuildingUpgradeCallBack = _callBack;

        ProtoSender.Send_BldgUpgradeQuicken(_biztype, FastBuildingUpgradeCallBack);
    }

    /// <summary>
    /// On success the countdown is zeroed and the level is taken from the reply rather than raised
    /// locally. The callback receives the building id and that level, for example (id, 6) when the
    /// server reports level 6. The indexer throws for an id not added in Init.
    /// </summary>
    private void FastBuildingUpgradeCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage("Fail To Upgrade Building Instant!");
                break;
            case InCodes.BldgUpgradeQuickenOk:
                {
                    BldgUpgradeQuicken _sendProtoData = _protoSend.ProtoBody as BldgUpgradeQuicken;
                    BldgUpgradeQuickenOk _recvProtoData = new BldgUpgradeQuickenOk();
                    _protoRecv.UnPack(_recvProtoData);

                    BuildingData _buildingData = buildingDataDict[_sendProtoData._bldg_id];
                    _buildingData.upGradeRemainTime.Value = 0;
                    _buildingData.level.Value = (int)_recvProtoData._level;


                    if(onFastBuildingUpgradeCallBack != null)
                    {
                        onFastBuildingUpgradeCallBack((int)_sendProtoData._bldg_id, (int)_recvProtoData._level);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 请求建筑驻扎.
    /// </summary>
    public void RequestBuildingStation(int _buildingId, int _hero01, int _hero02, int _hero03, int _hero04 , StationType _model, System.Action<bool> _callBack)
    {
        buildingStationCallBack = _callBack;

        ProtoSender.Send_BldgGarrison(_buildingId, _hero01, _hero02, _hero03, _hero04, (int)_model, BuildingStationCallBack);
    }

    /// <summary>
    /// On OpNg the callback gets false before the tip is shown. On BldgGarrisonOk the callback gets
    /// true even when the building id is not in the dictionary, in which case no data changes.
    /// </summary>
    private void BuildingStationCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch(_protoRecv.InCode)
        {
            case InCodes.OpNg:
                if(buildingStationCallBack != null)
                {
                    buildingStationCallBack(false);
                }
                GameMessage.TipsMessage("Error Return From Server");
                break;
            case InCodes.BldgGarrisonOk:
                {
                    NetClient.BldgGarrison _sendProtoData = (NetClient.BldgGarrison)_protoSend.ProtoBody;
                    int _buildingId = _sendProtoData._bldg_id;
                    BldgGarrisonOk _recvProtoData = new BldgGarrisonOk();
                    _protoRecv.UnPack(_recvProtoData);

                    BuildingData _buildingData = null;
                    if (buildingDataDict.TryGetValue(_buildingId, out _buildingData) == true)
                    {
                        _buildingData.stationReduceTime = (int)_recvProtoData._remain_time;
                        _buildingData.stationState = BuildingStationState.Stationing;
                        _buildingData.stationType = (StationType)_sendProtoData._mode;
                        _buildingData.point = (int)_recvProtoData._interior_point;
                        // True only when the server's point level rose, for example from 2 to 3;
                        // an unchanged or lower level leaves hero properties alone.
                        bool _pointChanged = _recvProtoData._interior_level > _buildingData.pointLevel;
                        _buildingData.pointLevel = _recvProtoData._interior_level;
                        // The hero list comes from the sent request as comma-separated ids and
                        // must hold at least four entries, or the indexing below throws.
                        string[] _heroIdArray = _sendProtoData._hero_ids.Split(',');
                        _buildingData.hero01 = int.Parse(_heroIdArray[0]);
                        _buildingData.hero02 = int.Parse(_heroIdArray[1]);
                        _buildingData.hero03 = int.Parse(_heroIdArray[2]);
                        _buildingData.hero04 = int.Parse(_heroIdArray[3]);

                        // A hero stationed here is removed from every other building: any other
                        // slot that matches one of the four new ids is set to 0. Example: this
                        // building now has 5,9,0,0 and another had 9,3,0,0, so the other becomes
                        // 0,3,0,0.
                        foreach (BuildingData _aBuildingData in buildingDataDict.Values)
                        {
                            if (_aBuildingData == _buildingData)
                            {
                                continue;
                            }

                            _aBuildingData.hero01 = (_aBuildingData.hero01 != _buildingData.hero01 && _aBuildingData.hero01 != _buildingData.hero02 && _aBuildingData.hero01 != _buildingData.hero03 && _aBuildingData.hero01 != _buildingData.hero04) ? _aBuildingData.hero01 : 0;
                            _aBuildingData.hero02 = (_aBuildingData.hero02 != _buildingData.hero01 && _aBuildingData.hero02 != _buildingData.hero02 && _aBuildingData.hero02 != _buildingData.hero03 && _aBuildingData.hero02 != _buildingData.hero04) ? _aBuildingData.hero02 : 0;
                            _aBuildingData.hero03 = (_aBuildingData.hero03 != _buildingData.hero01 && _aBuildingData.hero03 != _buildingData.hero02 && _aBuildingData.hero03 != _buildingData.hero03 && _aBuildingData.hero03 != _buildingData.hero04) ? _aBuildingData.hero03 : 0;
                            _aBuildingData.hero04 = (_aBuildingData.hero04 != _buildingData.hero01 && _aBuildingData.hero04 != _buildingData.hero02 && _aBuildingData.hero04 != _buildingData.hero03 && _aBuildingData.hero04 != _buildingData.hero04) ? _aBuildingData.hero04 : 0;
                        }

                        // Runs after the data update, so the recalculation sees the new point
                        // level.
                        if (_pointChanged)
                        {
                            HeroModule.BizHero.CalculateAllProperties();
                        }
                    }

                    if(buildingStationCallBack != null)
                    {
                        buildingStationCallBack(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 请求获取建筑驻扎奖励
    /// </summary>
    public void RequestGetStationReward(int _buildingId,System.Action<bool> _callBack)
    {
        // When the item stack limit is exceeded, the request is not sent and the callback is never
        // called, with either true or false.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        getStationRewardCallBack = _callBack;

        ProtoSender.Send_BldgGarrisonReward(_buildingId, GetStationRewardCallBack);
    }

    /// <summary>
    /// On success the building becomes Vacant, equipment from both reward batches goes to
    /// ItemManager, and the fixed reward window opens; only then does the callback get true.
    /// </summary>
    private void GetStationRewardCallBack(ProtoSend _protoSend,ProtoRecv _protoRecv)
    {
        switch(_protoRecv.InCode)
        {
            case InCodes.OpNg:
                if(getStationRewardCallBack != null)
                {
                    getStationRewardCallBack(false);
                }
                break;
            case InCodes.BldgGarrisonRewardOk:
                {
                    NetClient.BldgGarrisonReward _sendProtoData = _protoSend.ProtoBody as NetClient.BldgGarrisonReward;
                    int _buildingId = _sendProtoData._bldg_id;
                    BldgGarrisonRewardOk _recvProtoData = new BldgGarrisonRewardOk();
                    _protoRecv.UnPack(_recvProtoData);

                    //更新数据模型
                    BuildingData _buildingData = null;
                    if (buildingDataDict.TryGetValue(_buildingId, out _buildingData) == true)
                    {
                        _buildingData.stationState = BuildingStationState.Vacant;
                    }


                    GainItemBatch _reward = _recvProtoData._reward;
                    GainItemBatch _randomReward = _recvProtoData._random_reward;
                    AwardReceiveBiz _rbiz = new AwardReceiveBiz(_reward._hero_set, _reward._equip_set,_reward._item_set, ("$Win_BuildingStation_11"));
                    AwardReceiveBiz rbiz = new AwardReceiveBiz(_randomReward._hero_set, _randomReward._equip_set, _randomReward._item_set, ("$Win_BuildingStation_12"));

                    Singleton<ItemManager>.Instance.AddEquipList(_reward._equip_set);
                    Singleton<ItemManager>.Instance.AddEquipList(_randomReward._equip_set);

                    // The random reward window opens only after the fixed one closes. It is
                    // chained only when the random batch has at least one hero, equipment or item.
                    if (_randomReward._hero_set.Count > 0 || _randomReward._equip_set.Count > 0 || _randomReward._item_set.Count > 0)
                    {
                        _rbiz.AfterCloseWindownEvent += delegate ()
                        {
                            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", rbiz);
                        };
                    }

                    Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _rbiz);

                    if(getStationRewardCallBack != null)
                    {
                        getStationRewardCallBack(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 设置建筑基本信息.
    /// 格式:100,8,0,0,0,0,0,0,0;104,8,0,0,0,0;
    /// </summary>
    public void SetBuildingBaseData(string _dataString)
    {
        // Only the text between the first and second '.' of the input is read. The input must
        // contain at least one '.', or the index [1] below throws.
        CatDebugger.Log(string.Format("服务器下发建筑基本信息字符串:{0}",_dataString));
        BuildingData _buildingData = null;
        RefBuildingInfo _refBuildingInfo = null;
        string[] _dataGroupStrArray = _dataString.Split('.');
        string[] _dataStrArray = _dataGroupStrArray[1].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Empty groups, such as the one after a trailing ';', are dropped by the split.
        for (int i = 0; i < _dataStrArray.Length; ++i)
        {
            // Each group holds id, level, station type, point, point level and up to four heroes,
            // in that order; missing hero fields give 0.
            string[] _aBuildingData = _dataStrArray[i].Split(',');
            {
                // Fields 0 to 5 must exist in every group, since only the hero fields at 6 to 8
                // check the length. Example: '104,8,2,15,3,7' gives id 104, level 8, station type
                // parsed from '2', point 15, point level 3, hero01 7 and the other heroes 0.
                int _buildingId = !string.IsNullOrEmpty(_aBuildingData[0]) ? int.Parse(_aBuildingData[0]) : 0;
                _refBuildingInfo = RefBuildingInfo.GetRefData(_buildingId);
                // Throws KeyNotFoundException for an id not added in Init, including the 0
                // produced by an empty id field.
                _buildingData = buildingDataDict[_buildingId];
                // Clamped to 0..MaxLevel from the building's reference row, so 12 with a MaxLevel
                // of 10 becomes 10; an empty field gives 0.
                _buildingData.level.Value = !string.IsNullOrEmpty(_aBuildingData[1]) ? Mathf.Clamp(int.Parse(_aBuildingData[1]), 0, _refBuildingInfo.MaxLevel) : 0;
                // Enum.Parse accepts either an enum name or its numeric text; an empty field gives
                // Repair.
                _buildingData.stationType = !string.IsNullOrEmpty(_aBuildingData[2]) ? (StationType)System.Enum.Parse(typeof(StationType), _aBuildingData[2]) : StationType.Repair;
                _buildingData.point = !string.IsNullOrEmpty(_aBuildingData[3]) ? int.Parse(_aBuildingData[3]) : 0;
                // An empty point level defaults to 1, unlike the other numeric fields, which
                // default to 0.
                _buildingData.pointLevel = !string.IsNullOrEmpty(_aBuildingData[4]) ? int.Parse(_aBuildingData[4]) : 1;
                _buildingData.hero01 = !string.IsNullOrEmpty(_aBuildingData[5]) ? int.Parse(_aBuildingData[5]) : 0;
                _buildingData.hero02 = _aBuildingData.Length > 6 && !string.IsNullOrEmpty(_aBuildingData[6]) ? int.Parse(_aBuildingData[6]) : 0;
                _buildingData.hero03 = _aBuildingData.Length > 7 && !string.IsNullOrEmpty(_aBuildingData[7]) ? int.Parse(_aBuildingData[7]) : 0;
                _buildingData.hero04 = _aBuildingData.Length > 8 && !string.IsNullOrEmpty(_aBuildingData[8]) ? int.Parse(_aBuildingData[8]) : 0;
                // Cached from the rank row of the level just set, the same lookup the upgrade
                // handler uses.
                _buildingData.upGradeTotalTime = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(_buildingData.buildingId,_buildingData.level.Value)).TimeCost;
            }
        }
    }

    /// <summary>
    /// 设置建筑计时器信息.
    /// </summary>
    public void SetBuildingTimerData(List<MsgRemainTime> _timeList)
    {
        // Entries whose id is not a known building are skipped but still logged. Timer types other
        // than Upgrade and Station are ignored.
        BuildingData _buildingData = null;
        int _remainTime = 0;
        for (int i = 0; i < _timeList.Count; ++i)
        {
            _remainTime = (int)_timeList[i]._remain_tm;
            if (buildingDataDict.TryGetValue(_timeList[i]._id, out _buildingData) == true)
            {
                switch ((PlayerTimerType)_timeList[i]._etype)
                {
                    case PlayerTimerType.Upgrade:
                        _buildingData.upGradeRemainTime.Value = _remainTime;
                        break;
                    case PlayerTimerType.Station:
					{
                        // Zero or negative remaining time means the station has ended and the
                        // building is Vacant. For example, 0 gives Vacant, and 120 gives
                        // Stationing with 120 left.
                        _buildingData.stationState = _remainTime <= 0 ? BuildingStationState.Vacant : BuildingStationState.Stationing;
					    _buildingData.stationReduceTime = _remainTime;
					}
                        break;
                }
            }

            CatDebugger.Log(string.Format("建筑物ID {0},计时器类型{1}, 剩余时间长度{2}", _timeList[i]._id, (PlayerTimerType)_timeList[i]._etype, _remainTime));
        }
    }

    #endregion//接口 IMainCityNetWork
}
