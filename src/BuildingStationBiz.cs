/*
 * Backs hero stationing for one building. It keeps a working list of selected heroes and ranks the
 * candidate heroes. It estimates point, currency and random rewards for the chosen station mode,
 * and sends the start and reward requests through the main city network interface. The constructor
 * seeds the selection from the building's saved hero slots; TryAddSelectedHero and
 * TryRemoveSelectedHero then edit it and raise StationHeroesCountChangeEvent. Estimates read the
 * current stationType and selection, so they change after SwitchStationType or a selection edit.
 * Static members answer the same questions for any building id from shared main city data.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingStationBiz : CatBizBase
{
    private IMainCityData mainCityData;
    private IMainCityNetWork mainCityNet;
    /// <summary>
    /// Working selection in slot order, kept apart from the building's saved hero slots; positions
    /// 0 to 3 become hero01 to hero04 in RequestStartStation.
    /// </summary>
    private List<int> selectedHeroList;

    #region 构造和事件绑定

    public BuildingStationBiz(BuildingData _data)
    {
        buildingData = _data;
        // The data and network interfaces are fetched once and kept for this instance's lifetime.
        mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        mainCityNet = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();

        buildingInfo = RefBuildingInfo.GetRefData(buildingData.buildingId);

        // The same rank key selects both the normal rank row and the production rank row for this
        // building's level.
        int rankKeyID = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
        rankInfo = RefNormalBuildingRank.GetRefData(rankKeyID);

        productRankInfo = RefProductBuildingRank.GetRefData(rankKeyID);

        stationType = buildingData.stationType;

        sortedCandidatePool = new List<StationCandidateInfo>();

        selectedHeroList = new List<int>();

        // For a free building, saved heroes now stationed in another building are left out of the
        // preselection. GetStationingHeroList only lists buildings in Award or Stationing state,
        // so it never lists this free building's own heroes.
        if (buildingData.stationState == BuildingStationState.Free)
        {
            List<int> stationingList = GetStationingHeroList();
            if (buildingData.hero01 != 0 && !stationingList.Contains(buildingData.hero01))
            {
                selectedHeroList.Add(buildingData.hero01);
            }
            if (buildingData.hero02 != 0 && !stationingList.Contains(buildingData.hero02))
            {
                selectedHeroList.Add(buildingData.hero02);
            }
            if (buildingData.hero03 != 0 && !stationingList.Contains(buildingData.hero03))
            {
                selectedHeroList.Add(buildingData.hero03);
            }
            if (buildingData.hero04 != 0 && !stationingList.Contains(buildingData.hero04))
            {
                selectedHeroList.Add(buildingData.hero04);
            }
        }
        else
        {
            // While the building is not free, every saved hero is kept as is and only zero slots
            // are skipped.
            if (buildingData.hero01 != 0)
            {
                selectedHeroList.Add(buildingData.hero01);
            }
            if (buildingData.hero02 != 0)
            {
                selectedHeroList.Add(buildingData.hero02);
            }
            if (buildingData.hero03 != 0)
            {
                selectedHeroList.Add(buildingData.hero03);
            }
            if (buildingData.hero04 != 0)
            {
                selectedHeroList.Add(buildingData.hero04);
            }
        }
        
        // Must come after stationType is set above, because CalculateStationTime switches on the
        // stationType property.
        stationTime = CalculateStationTime(stationType);
    }

    #endregion

    /// <summary>
    /// Raised by SwitchStationType after stationTime has been recomputed.
    /// </summary>
    public event HeroStationHandler SwitchStationTimeEvent;
    /// <summary>
    /// Raised after a successful add or remove, but not when the constructor seeds the selection.
    /// </summary>
    public event HeroStationHandler StationHeroesCountChangeEvent;

    public BuildingData buildingData { get; private set; }
    public RefBuildingInfo buildingInfo { get; private set; }
    public RefNormalBuildingRank rankInfo { get; private set; }
    public RefProductBuildingRank productRankInfo { get; private set; }

    public delegate void HeroStationHandler();

    public struct StationCandidateInfo
    {
        public int heroId;
        public PrimaryAttrType type;
        public int primaryAttrValue;
    }

    /// <summary>
    /// hero01 to hero04 read the building's saved slots, which can differ from the working
    /// selection.
    /// </summary>
    public int hero01
    {
        get { return buildingData.hero01; }
    }

    public int hero02
    {
        get { return buildingData.hero02; }
    }

    public int hero03
    {
        get { return buildingData.hero03; }
    }

    public int hero04
    {
        get { return buildingData.hero04; }
    }

    /// <summary>
    /// Slot capacity is HousingSpace from the rank row for the level at construction.
    /// </summary>
    public int stationSlotCount
    {
        get { return rankInfo.HousingSpace; }
    }

    public int selectedHeroCount
    {
        get { return selectedHeroList != null ? selectedHeroList.Count : 0; }
    }

    public StationType stationType { get; private set; }

    /// <summary>
    /// Holds the int returned by CalculateStationTime, so it only takes whole values.
    /// </summary>
    public float stationTime { get; private set; }

    public int stationReduceTime
    {
        get { return buildingData.stationReduceTime; }
    }

    public BuildingStationState stationState
    {
        get { return buildingData.stationState; }
    }

    /// <summary>
    /// Returns a copy, so callers cannot reorder or edit the pool; it stays empty until
    /// SortStationCandidate runs.
    /// </summary>
    public List<StationCandidateInfo> SortedCandidatePool
    {
        get { return new List<StationCandidateInfo>(sortedCandidatePool); }
    }

    /// <summary>
    ///  建筑：切换驻守模式
    /// </summary>
    public bool SwitchStationType(StationType _type)
    {
        bool result = true;
        // The mode can only change while the building is free; in any other state nothing changes,
        // no event fires and false is returned.
        if (buildingData.stationState == BuildingStationState.Free)
        {
            stationType = _type;
            stationTime = CalculateStationTime(stationType);

            if (SwitchStationTimeEvent != null)
            {
                SwitchStationTimeEvent();
            }
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// 建筑：检查已选英雄合法性
    /// </summary>
    public bool CheckStationable(out int _errorId)
    {
        _errorId = 0;
        bool result = false;
        // Error 1 means no hero is selected; otherwise the error stays 0.
        if (selectedHeroList.Count == 0)
        {
            _errorId = 1;
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    public bool IsHeroAlreadySelected(int _heroId)
    {
        return selectedHeroList.Contains(_heroId);
    }

    public bool TryAddSelectedHero(int _heroId, out int _errorId)
    {
        _errorId = 0;
        
        // Error 1 means all slots are filled, for example 2 selected with HousingSpace 2. Error 2
        // means the hero is already selected. On either failure the selection and events are
        // untouched.
        if (selectedHeroCount >= stationSlotCount)
        {
            _errorId = 1;
            return false;
        }

        if (selectedHeroList.Contains(_heroId))
        {
            _errorId = 2;
            return false;
        }

        selectedHeroList.Add(_heroId);

        if (StationHeroesCountChangeEvent != null)
        {
            StationHeroesCountChangeEvent();
        }

        return true;
    }

    public bool TryRemoveSelectedHero(int _heroId)
    {
        // A hero not in the selection returns false without raising the event; the add checks keep
        // ids unique, so Remove takes out that hero entirely.
        if (selectedHeroCount > 0 && selectedHeroList.Contains(_heroId))
        {
            selectedHeroList.Remove(_heroId);

            if (StationHeroesCountChangeEvent != null)
            {
                StationHeroesCountChangeEvent();
            }

            return true;
        }
        return false;
    }

    public List<int> QuerySelectedHeroList()
    {
        // Copy, so callers cannot change the selection behind the add and remove checks.
        return new List<int>(selectedHeroList);
    }

    /// <summary>
    /// 请求进入英雄驻守状态
    /// </summary>
    public void RequestStartStation(System.Action<bool> _callBack)
    {
        // A later request replaces this stored callback, so only the latest caller is notified.
        heroStationCallBack = _callBack;
        // The selection is spread over four positional slots padded with 0: [7, 12] is sent as 7,
        // 12, 0, 0. Entries past index 3 are not sent.
        int hero01ID = selectedHeroList.Count <= 0 ? 0 : selectedHeroList[0];
        int hero02ID = selectedHeroList.Count <= 1 ? 0 : selectedHeroList[1];
        int hero03ID = selectedHeroList.Count <= 2 ? 0 : selectedHeroList[2];
        int hero04ID = selectedHeroList.Count <= 3 ? 0 : selectedHeroList[3];
        mainCityNet.RequestBuildingStation(buildingData.buildingId, hero01ID, hero02ID, hero03ID, hero04ID, stationType, HeroStationCallBack);
    }

    /// <summary>
    /// 请求获取英雄驻守奖励
    /// </summary>
    public void RequestGetReward(System.Action<bool> _callBack)
    {
        // As with starting, a later reward request replaces the stored callback.
        getStationRewardCallBack = _callBack;
        mainCityNet.RequestGetStationReward(buildingData.buildingId, GetStationRewardCallBack);
    }
    #region 

    System.Action<bool> heroStationCallBack;
    private void HeroStationCallBack(bool _ok)
    {
        if (heroStationCallBack != null)
        {
            heroStationCallBack(_ok);
        }
    }

    System.Action<bool> getStationRewardCallBack;
    private void GetStationRewardCallBack(bool _ok)
    {
        if (getStationRewardCallBack != null)
        {
            getStationRewardCallBack(_ok);
        }
    }

    #endregion
    #region 驻守预算

    /// <summary>
    /// 获取预计的建筑积分收益
    /// </summary>
    public int QueryTheoreticalPointReward()
    {
        int result = 0;

        int primaryAttrSum = QueryStationCandidatePrimeAttributeSum();
        float rewardFix = CalculateRewardFix(stationType);

        // The selected heroes' matching attribute sum times the mode factor, rounded by
        // Mathf.RoundToInt: 250 with factor 1.2 gives 300, and no heroes gives 0.
        result = Mathf.RoundToInt(primaryAttrSum * rewardFix);
        return result;
    }

    /// <summary>
    /// 考虑到积分上限之后，预计的实际收益数值
    /// </summary>
    public int QueryActualPointReward()
    {
        int result = QueryTheoreticalPointReward();
        // Looks up the attribute row at this rank's point level limit; its pointNeed minus the
        // current point minus 1 is the room left below that limit.
        RefBuildingAttribute refLevel = RefBuildingAttribute.GetRefdata(buildingData.buildingId, rankInfo.PointLevelLimit);
        // Example: theoretical 300, pointNeed 1000 and point 800 give min(300, 199) = 199. When
        // the point is already at pointNeed - 1 or above, the result is 0 or below.
        result = Mathf.Min(result, refLevel.pointNeed - buildingData.point - 1);
        return result;
    }

    /// <summary>
    /// 获取预计的货币收入的道具
    /// </summary>
    public RewardStruct QueryCurrencyReward()
    {
        int itemId = productRankInfo.ItemId;
        int itemCount = 0;

        float rewardFix = CalculateRewardFix(stationType);

        // The currency amount depends on the number of heroes, not their attributes: 2 heroes with
        // production_2 = 50 and factor 1.5 give 75. Zero heroes, or more than 4, give a count of
        // 0.
        switch (selectedHeroList.Count)
        {
            case 0:
                itemCount = 0;
                break;

            case 1:
                itemCount = Mathf.RoundToInt(productRankInfo.production_1 * rewardFix);
                break;

            case 2:
                itemCount = Mathf.RoundToInt(productRankInfo.production_2 * rewardFix);
                break;

            case 3:
                itemCount = Mathf.RoundToInt(productRankInfo.production_3 * rewardFix);
                break;

            case 4:
                itemCount = Mathf.RoundToInt(productRankInfo.production_4 * rewardFix);
                break;

            default:
                break;
        }

        return new RewardStruct(itemId, itemCount);
    }

    /// <summary>
    /// One possible random reward, with whether it is unlocked and the point level that unlocks it.
    /// </summary>
    public struct RandomRewardStruct
    {
        public int itemId;
        public int itemCount;
        public bool unLocked;
        public int unLockLevel;

        public RandomRewardStruct(int _id, int _count, bool _unLocked, int _unLockLevel)
        {
            itemId = _id;
            itemCount = _count;
            unLocked = _unLocked;
            unLockLevel = _unLockLevel;
        }
    }

    /// <summary>
    /// 获取预计随机掉落的奖励信号池
    /// </summary>
    public List<RandomRewardStruct> QueryRandomRewardPool()
    {
        List<RandomRewardStruct> result = new List<RandomRewardStruct>();

        RefBuildingRandomRewardSet resData = null;
        // Rows are found by buildingInfo.ID and added in the order of keyCodes.
        List<int> keyCodes = RefBuildingRandomRewardSet.GetAllRefdataByBuildingId(buildingInfo.ID);
        for (int index = 0; index < keyCodes.Count; index++)
        {
            resData = RefBuildingRandomRewardSet.GetRefdata(keyCodes[index]);
            // A reward unlocks once the building's point level reaches the row's limit: a limit of
            // 3 at point level 2 is locked and reports 3 as its unlock level.
            bool unLocked = resData.pointLevelLimit <= buildingData.pointLevel;
            result.Add(new RandomRewardStruct(resData.itemId, resData.count, unLocked, resData.pointLevelLimit));
        }
        return result;
    }

    /// <summary>
    /// 指定栏位的解锁等级要求
    /// </summary>
    public int QueryStationSlotUnLockLevel(int _index)
    {
        // Treats rank keys as consecutive by level, so idBase + i is the key for level i.
        int idBase = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, 1) - 1;
        RefNormalBuildingRank refData = null;
        int result = 0;
        for (int i = 1; i <= buildingInfo.MaxLevel; i++)
        {
            refData = RefNormalBuildingRank.GetRefData(idBase + i);
            // Returns the first level whose HousingSpace equals index + 1 exactly. If no level has
            // exactly that slot count, the result is 0.
            if (refData.HousingSpace == _index + 1)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 请求驻守英雄的，符合该建筑本源属性加成条件之和
    /// </summary>
    public int QueryStationCandidatePrimeAttributeSum()
    {
        int result = 0;
        HeroModule.BoHeroInfoStruct refHero;
        for (int i = 0; i < selectedHeroList.Count; i++)
        {
            refHero = HeroModule.BizHero.GetBoHeroStructInList(selectedHeroList[i]);
            // Only the building's HeroProperty attribute counts, and any other property value adds
            // nothing. Example: a Str building with selected strengths 80 and 95 gives 175.
            switch (buildingInfo.HeroProperty)
            {
                case PrimaryAttrType.Con:
                    result += refHero.constitution;
                    break;

                case PrimaryAttrType.Str:
                    result += refHero.strength;
                    break;

                case PrimaryAttrType.Dex:
                    result += refHero.dexterity;
                    break;

                case PrimaryAttrType.Int:
                    result += refHero.intelligence;
                    break;

                default:
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// 排序参选候洗者
    /// </summary>
    public void SortStationCandidate()
    {
        List<StationCandidateInfo> resultList = new List<StationCandidateInfo>();
        List<int> stationingHeroList = GetStationingHeroList();

        int heroId = 0;
        HeroModule.BoHeroInfoStruct refHero;
        // Reused across iterations; as a struct it is copied into the list on Add, so each entry
        // keeps its own values.
        StationCandidateInfo resData = new StationCandidateInfo();
        for (int index = 0; index < GeneralDefine.HeroList.Count; index++)
        {
            heroId = GeneralDefine.HeroList[index];
            // Inactive heroes, and heroes busy in any Award or Stationing building, are not
            // offered as candidates.
            if (!HeroModule.BizHero.IsHeroActived(heroId))
            {
                continue;
            }

            if (stationingHeroList.Contains(heroId))
            {
                continue;
            }

            refHero = HeroModule.BizHero.GetBoHeroStructInList(heroId);

            resData.heroId = heroId;
            resData.type = buildingInfo.HeroProperty;
            switch (resData.type)
            {
                case PrimaryAttrType.Dex:
                    resData.primaryAttrValue = refHero.dexterity;
                    break;

                case PrimaryAttrType.Int:
                    resData.primaryAttrValue = refHero.intelligence;
                    break;

                case PrimaryAttrType.Str:
                    resData.primaryAttrValue = refHero.strength;
                    break;

                case PrimaryAttrType.Con:
                    resData.primaryAttrValue = refHero.constitution;
                    break;

                default:
                    resData.primaryAttrValue = 0;
                    break;
            }

            resultList.Add(resData);
        }
        // Replaces the pool read by SortedCandidatePool; the order reflects the selection at the
        // time of this call.
        sortedCandidatePool = SortStationCandidates(resultList);
    }

    List<StationCandidateInfo> sortedCandidatePool = new List<StationCandidateInfo>();

    private List<StationCandidateInfo> SortStationCandidates(List<StationCandidateInfo> _list)
    {
        // Sorts in place and returns the same list. Selected heroes come first, then higher
        // attribute value, then lower hero id. Example: selected hero 5 with 40 precedes
        // unselected hero 3 with 90, which precedes unselected hero 8 with 60.
        _list.Sort((x, y) =>
        {
            if (selectedHeroList.Contains(x.heroId) && !selectedHeroList.Contains(y.heroId))
            {
                return -1;
            }
            else if (selectedHeroList.Contains(y.heroId) && !selectedHeroList.Contains(x.heroId))
            {
                return 1;
            }
            else
            {
                if (x.primaryAttrValue > y.primaryAttrValue)
                {
                    return -1;
                }
                else if (x.primaryAttrValue < y.primaryAttrValue)
                {
                    return 1;
                }
                else
                {
                    if (x.heroId < y.heroId)
                    {
                        return -1;
                    }
                    else if (x.heroId > y.heroId)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        });
        return _list;
    }

    #region 耗时计算与奖励发现系数

    private int CalculateStationTime(StationType _type)
    {
        int result = 0;
        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        int vipFix = refVip.buildingStationTimeFix;
        // The VIP fix is applied in ten-thousandths, so 1500 gives endFix 0.85.
        float endFix = 1.0f - vipFix * 0.0001f;

        // Switches on the stationType property rather than _type, so callers set stationType
        // first. Example: a configured 2 with endFix 0.85 gives 2 * 3600 * 0.85 = 6120, and the
        // int cast truncates any fraction. A mode not listed yields 0.
        switch (stationType)
        {
            case StationType.Short:
                result = (int)(Singleton<GeneralDefine>.Instance.BuildingStationModeTimeCostList[0] * 3600 * endFix);
                break;

            case StationType.Medium:
                result = (int)(Singleton<GeneralDefine>.Instance.BuildingStationModeTimeCostList[1] * 3600 * endFix);
                break;

            case StationType.Long:
                result = (int)(Singleton<GeneralDefine>.Instance.BuildingStationModeTimeCostList[2] * 3600 * endFix);
                break;
        }

        return result;
    }

    private float CalculateRewardFix(StationType _type)
    {
        float result = 0.0f;
        // Also reads the stationType property and indexes the award fix list 0 to 2 by mode. A
        // mode not listed yields 0, which zeroes every reward estimate.
        switch (stationType)
        {
            case StationType.Short:
                result = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList[0];
                break;

            case StationType.Medium:
                result = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList[1];
                break;

            case StationType.Long:
                result = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList[2];
                break;
        }

        return result;
    }

    #endregion

    #endregion

    #region 静态接口

    /// <summary>
    /// 建筑：判断某个栏位是否解锁，_index 0起始
    /// </summary>
    public static bool IsStationIndexUnLock(int _index, int _buildingId, int _buildingLevel)
    {
        int resKey = CatMathUtil.GetBuildingRankKey(_buildingId, _buildingLevel);
        RefNormalBuildingRank refData = RefNormalBuildingRank.GetRefData(resKey);
        bool result = false;
        // Slot i is unlocked when HousingSpace is at least i + 1, and any index outside 0 to 3
        // returns false.
        switch (_index)
        {
            case 0:
                result = refData.HousingSpace >= 1;
                break;

            case 1:
                result = refData.HousingSpace >= 2;
                break;

            case 2:
                result = refData.HousingSpace >= 3;
                break;

            case 3:
                result = refData.HousingSpace >= 4;
                break;

            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// 建筑：检查建筑是否可以进入驻守状态
    /// </summary>
    public static bool CanStation(int _buildingId)
    {
        bool result = true;
        // Reads the saved building data by id, so this works without an instance.
        BuildingData data = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData((BuildingType)_buildingId);
        RefNormalBuildingRank refNormal = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(_buildingId, data.level.Value));
        // Stationing is refused when the level has no slots, when the building is not free, or
        // when every active hero is already stationed, for example 6 active and 6 stationing.
        if (refNormal.HousingSpace <= 0)
        {
            result = false;
        }
        else if (data.stationState != BuildingStationState.Free)
        {
            result = false;
        }
        else if (HeroModule.BizHero.GetActivedHeroCount() == GetStationingHeroList().Count)
        {
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// 获取处于驻守状态中的所有英雄
    /// </summary>
    public static List<int> GetStationingHeroList()
    {
        List<int> result = new List<int>();
        List<BuildingData> datas = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetAllBuildingData();
        BuildingData data = null;
        for (int index = 0; index < datas.Count; index++)
        {
            data = datas[index];
            // Buildings in Award state count as well, so their heroes stay unavailable alongside
            // those in Stationing buildings.
            if (data.stationState == BuildingStationState.Award
                || data.stationState == BuildingStationState.Stationing)
            {
                if (data.hero01 != 0)
                {
                    result.Add(data.hero01);
                }

                if (data.hero02 != 0)
                {
                    result.Add(data.hero02);
                }

                if (data.hero03 != 0)
                {
                    result.Add(data.hero03);
                }

                if (data.hero04 != 0)
                {
                    result.Add(data.hero04);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 建筑：检查驻守替换合法性，_heroId为0代表脱下
    /// </summary>
    public static bool CheckStationReplacable(int _buildingId, int _heroId)
    {
        bool result = false;

        RefBuildingInfo refBuilding = RefBuildingInfo.GetRefData(_buildingId);
        List<int> stationingHeroList = GetStationingHeroList();

        int heroId = 0;

        // A hero id of 0 means removing a hero, which is always allowed.
        if (_heroId == 0)
        {
            result = true;
        }
        else
        {
            HeroModule.BoHeroInfoStruct refHero;
            HeroModule.BoHeroInfoStruct compareHero = HeroModule.BizHero.GetBoHeroStructInList(_heroId);
            // True when some active hero that is not stationed has a strictly higher value of the
            // building's attribute than _heroId; the given hero can never beat itself.
            for (int index = 0; index < GeneralDefine.HeroList.Count; index++)
            {
                heroId = GeneralDefine.HeroList[index];
                if (!HeroModule.BizHero.IsHeroActived(heroId))
                {
                    continue;
                }

                if (stationingHeroList.Contains(heroId))
                {
                    continue;
                }

                refHero = HeroModule.BizHero.GetBoHeroStructInList(heroId);

                if (ComparePrimeAttribute(refBuilding.HeroProperty, refHero, compareHero))
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    public static bool ComparePrimeAttribute(PrimaryAttrType _type, HeroModule.BoHeroInfoStruct _a, HeroModule.BoHeroInfoStruct _b)
    {
        int heroValue = 0;
        int compareValue = 0;
        switch (_type)
        {
            case PrimaryAttrType.Str:
                heroValue = _a.strength; ;
                compareValue = _b.strength;
                break;

            case PrimaryAttrType.Dex:
                heroValue = _a.dexterity; ;
                compareValue = _b.dexterity;
                break;

            case PrimaryAttrType.Int:
                heroValue = _a.intelligence;
                compareValue = _b.intelligence;
                break;

            case PrimaryAttrType.Con:
                heroValue = _a.constitution;
                compareValue = _b.constitution;
                break;

            default:
                break;
        }

        // Strictly greater, so equal values and a property not listed (both 0) return false.
        return heroValue > compareValue;
    }

    #endregion
}
