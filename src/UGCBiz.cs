/*
 * Holds the editing-side state of a UGC map for the UI as reactive values: the attacker's and
 * defender's in-use card ids, the attacker's in-use global skill ids, the current selections and
 * the latest opponent data. The constructor seeds the in-use collections from the map data
 * interface, subscribes to opponent changes, caches the player's item store and builds the scene
 * view. A mode flag set through SetCurMode decides which side the card lookups and SwitchCardId
 * work on. Available ids are the player's active items minus those in use. Card swaps are checked
 * against a cost limit from the floating island's level, then committed through the map data
 * before the local copy changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

public class UGCBiz : CatBizBase
{
    public bool alreadyInEditState = false;

    /// <summary>
    /// Slot-ordered defender card ids; ids of 0 or below are skipped when summing costs, and an old
    /// id of 0 costs nothing in CheckDefCardReplacable.
    /// </summary>
    public ReactiveCollection<int>              mDefInUsedCardIds            = new ReactiveCollection<int>();        // 防守方当前正在使用的卡牌Id
    /// <summary>
    /// Replaced as a whole list, e.g. by SwitchCardId, rather than edited in place, so subscribers
    /// see each refresh.
    /// </summary>
    public ReactiveProperty<List<int>>          mDefAvaliableCardIds         = new ReactiveProperty<List<int>>();    // 防守方可选择的卡牌
    public ReactiveProperty<UGCItem>            mCurSelectedUGCItem          = new ReactiveProperty<UGCItem>();      // 当前选择的UGC对象
    public ReactiveProperty<UGCItem>            mCurEditUGCItem              = new ReactiveProperty<UGCItem>();      // 当前编辑中的UGC对象
    public ReactiveProperty<int>                mCloudNum                    = new ReactiveProperty<int>();          // 当前的铜云数量
    /// <summary>
    /// -1 is the initial value; GetCurSelectedTrap looks this id up among the active traps.
    /// </summary>
    public ReactiveProperty<int>                mCurSelectedTrap             = new ReactiveProperty<int>(-1);        // 当前选中的陷阱

    public ReactiveProperty<List<int>>          mAtkAvaliableCardIds         = new ReactiveProperty<List<int>>();    // 进攻方可选择的卡牌
    public ReactiveCollection<int>              mAtkInUsedCardIds            = new ReactiveCollection<int>();        // 进攻方当前正在使用的卡牌Id
    public ReactiveProperty<List<int>>          mAtkAvaliableSkillIds        = new ReactiveProperty<List<int>>();    // 进攻方可选择的全局技能
    public ReactiveCollection<int>              mAtkInUsedSkillIds           = new ReactiveCollection<int>();        // 进攻放当前正在使用的全局技能

    public ReactiveProperty<List<int>>          mOpponentCardList            = new ReactiveProperty<List<int>>();    // 当前对手的防守数据
    public ReactiveProperty<List<UGCGridSerilizeData>> mOpponentUGCGridSerilizeData = new ReactiveProperty<List<UGCGridSerilizeData>>(); // 当前对手的防守数据

    public ReactiveProperty<List<UGCSceneOpponentInfo>> mUGCSceneOpponentInfoList = new ReactiveProperty<List<UGCSceneOpponentInfo>>();     // 地图上的活动对象

    public ReactiveProperty<UGC_BUILDING_TYPE>  mCurSelectedTrapType         = new ReactiveProperty<UGC_BUILDING_TYPE>(UGC_BUILDING_TYPE.TYPE_NONE);         // 当前选中的建筑类型

    private IUGCMapInterface mUGCData;
    private GameObject __goUGCStatic = null;
    private UGCTrapType mUGCTrapType;
    /// <summary>
    /// Holds the enum's default value until SetCurMode is called.
    /// </summary>
    private UGCCardSettingMode mCurMode;

    private Vector3 mDefaultPos = Vector3.zero;

    private BoUGCItem mBoUGCItem;

    /// <summary>
    /// Points at the most recently constructed instance; the constructor sets it before any other
    /// work.
    /// </summary>
    public static UGCBiz Currunt { get; set; }

    /// <summary>
    /// The in-use collections are filled and mBoUGCItem cached before BuildUGCMap receives this
    /// object, so the view can read them while building.
    /// </summary>
    public UGCBiz(IUGCMapInterface ugcData)
    {
        Currunt = this;
        mUGCData = ugcData;

        // 初始化可用卡牌
        List<int> atkInUsedSkillList = mUGCData.GetAtkInUsedCardIdList();
        // Ids are copied in order so slot indexes here match the map data's slots, which
        // SwitchCardId relies on when it writes by index.
        for (int i = 0; i < atkInUsedSkillList.Count; i++)
            mAtkInUsedCardIds.Add(atkInUsedSkillList[i]);

        // 初始化可用技能
        List<int> atkInUsedGlobalSkillList = mUGCData.GetAtkInUsedSkillIdList();
        for (int i = 0; i < atkInUsedGlobalSkillList.Count; i++)
            mAtkInUsedSkillIds.Add(atkInUsedGlobalSkillList[i]);

        // 初始化防守方可用卡牌
        List<int> inUsedDefCardIdLst = mUGCData.GetDefInUsedCardIdList();       
        for (int i = 0; i < inUsedDefCardIdLst.Count; i++)
            mDefInUsedCardIds.Add(inUsedDefCardIdLst[i]);

        // 订阅对面信息改动
        mUGCData.SubscribeCurOpponentDefCardIdListChange(new OnIdsChange(OnOpponentCardListChange));
        mUGCData.SubscribeUGCSceneOpponentInfoListChange(new OnUGCOpponentListChange(OnSceneOpponentListChange));

        mBoUGCItem = mUGCData.GetBoUGCItem(BoUGCItemType.ME);

        if (null == __goUGCStatic)
        {
            // Looked up by name in the loaded scene; an error is logged when no object has that
            // name.
            __goUGCStatic = GameObject.Find("UGC_Static");
            if(__goUGCStatic == null)
            {
                CatDebugger.LogError("do not find UGC_Static");
            }
        }
        // The view component is added only when the object lacks one, then asked to build the map
        // from this instance.
        UGCView ugcView = UGUITool.AddMissingComponent<UGCView>(__goUGCStatic);
        ugcView.BuildUGCMap(this);
    }

    protected override void OnDispose()
    {
        // New delegates wrapping the same methods on the same instance compare equal to the ones
        // passed in the constructor, which lets them match for removal.
        mUGCData.RemoveSubscribeCurOpponentDefCardIdListChange(new OnIdsChange(OnOpponentCardListChange));       // 注销掉订阅的事件
        mUGCData.RemoveSubscribeUGCSceneOpponentInfoListChange(new OnUGCOpponentListChange(OnSceneOpponentListChange));
    }

    public BoUGCItem GetBoUGCItem()
    {
        return mBoUGCItem;
    }

    /// <summary>
    /// 防守方-返回正在使用的卡牌Id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetInUsedCardIds()
    {
        // Returns a copy, so callers can change the list without touching the reactive collection
        // or firing its events.
        List<int> mDefInUsedCardIdList = new List<int>();
        for (int i = 0; i < mDefInUsedCardIds.Count; i++)
            mDefInUsedCardIdList.Add(mDefInUsedCardIds[i]);
        return mDefInUsedCardIdList;
    }

    /// <summary>
    /// 返回可供设置的卡牌Id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetAvaliableCardIds()
    {
        // Example: active cards {11, 12, 13} with current-side in-use ids {12, 0} give {11, 13};
        // only the current side's in-use ids are subtracted.
        List<UGCItemCard> cardItemList = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        ReactiveCollection<int> managerContain;
        // Any mode other than UGCCardSettingAtk uses the defender list.
        if (mCurMode == UGCCardSettingMode.UGCCardSettingAtk)
            managerContain = mAtkInUsedCardIds;
        else
            managerContain = mDefInUsedCardIds;
        List<int> ret = new List<int>();
        for (int i = 0; i < cardItemList.Count; i++)
        {
            int cardId = cardItemList[i].GetItemId();
            if (managerContain.IndexOf(cardId) == -1)
                ret.Add(cardId);
        }
        return ret;
    }

    /// <summary>
    /// Counts what GetAvaliableCardIds would return, but for the side passed in instead of
    /// mCurMode; any other mode value yields 0.
    /// </summary>
    public int GetAvaliableCardCount(UGCCardSettingMode _mode)
    {
        int count = 0;
        List<UGCItemCard> cardItemList = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        int cardId = 0;

        switch (_mode)
        {
            case UGCCardSettingMode.UGCCardSettingAtk:
                for (int i = 0; i < cardItemList.Count; i++)
                {
                    cardId = cardItemList[i].GetItemId();
                    if (!mAtkInUsedCardIds.Contains(cardId))
                        count++;
                }
                break;
            case UGCCardSettingMode.UGCCardSettingDef:
                for (int i = 0; i < cardItemList.Count; i++)
                {
                    cardId = cardItemList[i].GetItemId();
                    if (!mDefInUsedCardIds.Contains(cardId))
                        count++;
                }
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// With _containBreakType false, cards whose monster type is MonType.Break are left out of the
    /// count; each such card is looked up again by id, so GetCardById must find it.
    /// </summary>
    public int GetAvaliableCardCount(UGCCardSettingMode _mode,bool _containBreakType)
    {
        int count = 0;
        List<UGCItemCard> cardItemList = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        int cardId = 0;
        bool isBreakCard = false;
        UGCItemCard cardItem;
        RefMosterCard refData;

        switch (_mode)
        {
            case UGCCardSettingMode.UGCCardSettingAtk:
                for (int i = 0; i < cardItemList.Count; i++)
                {
                    if (!_containBreakType)
                    {
                        cardId = cardItemList[i].GetItemId();
                        cardItem = mBoUGCItem.GetCardById(cardId);
                        refData = cardItem.GetRefData();
                        isBreakCard = cardItem.GetRefData().monType == MonType.Break;
                        if (!isBreakCard && !mAtkInUsedCardIds.Contains(cardId))
                            count++;
                    }
                    else
                    {
                        cardId = cardItemList[i].GetItemId();
                        if (!mAtkInUsedCardIds.Contains(cardId))
                            count++;
                    }
                }
                break;
            case UGCCardSettingMode.UGCCardSettingDef:
                for (int i = 0; i < cardItemList.Count; i++)
                {
                    if (!_containBreakType)
                    {
                        cardId = cardItemList[i].GetItemId();
                        cardItem = mBoUGCItem.GetCardById(cardId);
                        refData = cardItem.GetRefData();
                        isBreakCard = cardItem.GetRefData().monType == MonType.Break;
                        if (!isBreakCard && !mDefInUsedCardIds.Contains(cardId))
                            count++;
                    }
                    else
                    {
                        cardId = cardItemList[i].GetItemId();
                        if (!mDefInUsedCardIds.Contains(cardId))
                            count++;
                    }
                }
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// Filters the current mode's available ids by monster type, so it inherits the mCurMode
    /// choice; every available id must resolve through GetCardById.
    /// </summary>
    public List<int> GetAvaliableCardIdsByType(MonType type)
    {
        List<int> avaliableCardIds = new List<int>();
        List<int> allAvaliableCardIds = GetAvaliableCardIds();

        for (int i = 0; i < allAvaliableCardIds.Count; i++)
        {
            UGCItemCard cardItem = mBoUGCItem.GetCardById(allAvaliableCardIds[i]);
            RefMosterCard refData = cardItem.GetRefData();
            if (refData.monType == type)
                avaliableCardIds.Add(allAvaliableCardIds[i]);
        }

        return avaliableCardIds;
    }

    /// <summary>
    /// 防守方-检查是否可以插入该卡牌
    /// </summary>
    /// <param name="_old"></param>
    /// <param name="_new"></param>
    /// <returns></returns>
    public bool CheckDefCardReplacable(int _old, int _new)
    {
        bool checkRet = false;
        int old_cost = 0;
        int new_cost = 0;

        // 计算旧卡牌的消耗
        UGCItemCard oldItemCard;
        if (_old != 0)
        {
            oldItemCard = mBoUGCItem.GetCardById(_old);
            old_cost = oldItemCard == null ? 0 : oldItemCard.GetRefData().cardRound;
        }
        else
            old_cost = 0;

        // 计算新卡牌的消耗
        UGCItemCard _newItemCard = mBoUGCItem.GetCardById(_new);
        new_cost = _newItemCard.GetRefData().cardRound;

        // 判断
        if (new_cost <= old_cost)
            checkRet = true;
        else
        {
            // 请求比回合消耗还要大的时候 判定剩余回合数以及基地等级
            int total_cost = GetDefCardTotalCost();
            // 获取地图基地等级 获得最大消耗回合数
            int islandLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).level.Value;

            RefFloatIslandRank ifAchieve = RefFloatIslandRank.GetRefData(islandLevel);
            int flt_card_cost_limit = ifAchieve.cardCostLimit;

            if (flt_card_cost_limit - total_cost >= new_cost - old_cost)
                checkRet = true;
            else
                checkRet = false;
        }

        return checkRet;
    }

    /// <summary>
    /// 进攻方-检查是否可以插入该卡牌
    /// </summary>
    /// <param name="_old"></param>
    /// <param name="_new"></param>
    /// <returns></returns>
    public bool CheckAtkCardReplacable(int _old, int _new)
    {
        bool checkRet = false;
        int old_cost = 0;
        int new_cost = 0;

        // 计算旧卡牌的消耗
        UGCItemCard oldItemCard;
        if (old_cost == 0)
        {
            oldItemCard = mBoUGCItem.GetCardById(_old);
            old_cost = oldItemCard == null ? 0 : oldItemCard.GetRefData().cardRound;
        }
        else
            old_cost = 0;
        
        // 计算新卡牌的消耗
        UGCItemCard _newItemCard = mBoUGCItem.GetCardById(_new);
        new_cost = _newItemCard.GetRefData().cardRound;

        // 判断
        if (new_cost <= old_cost)
            checkRet = true;
        else
        {
            // 请求比回合消耗还要大的时候 判定剩余回合数以及基地等级
            int total_cost = GetAtkCardTotalCost();
            // 获取地图基地等级 获得最大消耗回合数
            int islandLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).level.Value;
            RefFloatIslandRank ifAchieve = RefFloatIslandRank.GetRefData(islandLevel);
            int flt_card_cost_limit = ifAchieve.cardCostLimit;

            if (flt_card_cost_limit - total_cost >= new_cost - old_cost)
                checkRet = true;
            else
                checkRet = false;
        }

        return checkRet;
    }

    /// <summary>
    /// 在index的槽位上切换当前的卡牌组
    /// </summary>
    /// <param name="_old"></param>
    /// <param name="_new"></param>
    public void SwitchCardId(int _old, int _new, int index)
    {
        // 防守方
        if(mCurMode == UGCCardSettingMode.UGCCardSettingDef)
        {
            // The map data decides whether the swap is accepted; the local slot changes only when
            // it returns true, and the indexer assignment raises a replace event for that slot.
            if (mUGCData.DefSwitchCard(_old, _new, index))
                mDefInUsedCardIds[index] = _new;
        }
        // 进攻方
        else
        {
            if (mUGCData.AtkSwitchCard(_old, _new, index))
                mAtkInUsedCardIds[index] = _new;
        }

        // 刷新可用卡牌
        if(mCurMode == UGCCardSettingMode.UGCCardSettingDef)
            mDefAvaliableCardIds.Value = GetAvaliableCardIds();
        else
            mAtkAvaliableCardIds.Value = GetAvaliableCardIds();
    }

    public void SetCurSelectedUGCItem(UGCItem ugcItem)
    {
        mCurSelectedUGCItem.Value = ugcItem;
    }

    public UGCItem GetCurSelectedUGCItem()
    {
        return mCurSelectedUGCItem.Value;
    }

    public void SetCurEditId(UGCItem ugcItem)
    {
        mCurEditUGCItem.Value = ugcItem;
    }

    public UGCItem GetCurEditUGCItem()
    {
        return mCurEditUGCItem.Value;
    }

    /// <summary>
    /// 切换全局技能
    /// </summary>
    /// <param name="oldInUsedId"></param>
    /// <param name="avaliableId"></param>
    public void SwitchSkillId(int oldInUsedId, int avaliableId, int index = 0)
    {
        bool ret = mUGCData.AtkSwitchSkill(oldInUsedId, avaliableId, index);
        if (ret)
        {
            mAtkInUsedSkillIds[index] = avaliableId;
            mAtkAvaliableSkillIds.Value = GetAtkAvaliableSkillList();
        }
    }

    public List<int> GetAtkInUsedSkillList()
    {
        List<int> inUsedSkillIdLst = new List<int>();
        for (int i = 0; i < mAtkInUsedSkillIds.Count; i++)
            inUsedSkillIdLst.Add(mAtkInUsedSkillIds[i]);
        return inUsedSkillIdLst;
    }

    public List<int> GetAtkAvaliableSkillList()
    {
        // Same subtraction as GetAvaliableCardIds but for active global skills against
        // mAtkInUsedSkillIds; it does not depend on mCurMode.
        List<UGCItemGlobalSkill> skillItemList = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        ReactiveCollection<int> managerContain = mAtkInUsedSkillIds;
        List<int> ret = new List<int>();
        for (int i = 0; i < skillItemList.Count; i++)
        {
            int cardId = skillItemList[i].GetItemId();
            if (managerContain.IndexOf(cardId) == -1)
                ret.Add(cardId);
        }
        return ret;
    }

    /// <summary>
    /// 当前所选中的陷阱
    /// </summary>
    /// <param name="trap"></param>
    public void SetCurSelectedTrap(int trap)
    {
        mCurSelectedTrap.Value = trap;
    }

    public UGCItemTrap GetCurSelectedTrap()
    {
        // Linear search over the active traps; returns null when none has the selected id.
        List<UGCItemTrap> trapList = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        UGCItemTrap curTrap = null;
        for (int i = 0; i < trapList.Count; i++)
        {
            if (trapList[i].GetItemId() == mCurSelectedTrap.Value)
            {
                curTrap = trapList[i];
                break;
            }
        }
        return curTrap;
    }

    /// <summary>
    /// 陷阱物的默认位置
    /// </summary>
    /// <param name="defaultPos"></param>
    public void SetUGCTrapDefaultWorldPos(Vector3 defaultPos)
    {
        mDefaultPos = defaultPos;
    }

    /// <summary>
    /// 返回当前卡牌UI是在编排防守卡牌还是攻击卡牌
    /// </summary>
    /// <returns></returns>
    public UGCCardSettingMode GetCurMode()
    {
        return mCurMode;
    }

    /// <summary>
    /// 设置当前是在编辑防守还是进攻
    /// </summary>
    /// <param name="mode"></param>
    public void SetCurMode(UGCCardSettingMode mode)
    {
        mCurMode = mode;
    }

    /// <summary>
    /// 当对手卡牌列表发生改变时
    /// </summary>
    /// <param name="opponentCardList"></param>
    public void OnOpponentCardListChange(List<int> opponentCardList)
    {
        // ReactiveProperty only notifies when the new value differs from the current one, and
        // lists compare by reference, so setting the same list instance again would be silent.
        // Setting an empty list first makes subscribers always receive the new list, after a brief
        // notification with an empty one.
        mOpponentCardList.Value = new List<int>();
        mOpponentCardList.Value = opponentCardList;
    }

    /// <summary>
    /// 当对手的防守阵型发生改变时
    /// </summary>
    /// <param name="serilizeData"></param>
    public void OnOpponentUGCGridSerilizaDataChange(List<UGCGridSerilizeData> serilizeData)
    {
        // Same two-step assignment as OnOpponentCardListChange, so a reused list instance still
        // notifies.
        mOpponentUGCGridSerilizeData.Value = new List<UGCGridSerilizeData>();
        mOpponentUGCGridSerilizeData.Value = serilizeData;
    }

    public List<UGCItemTrap> GetTrapItemList()
    {
        List<UGCItemTrap> trapItemList = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        return trapItemList;
    }

    /// <summary>
    /// 设置防守方阵型到服务器
    /// </summary>
    /// <param name="callback"></param>
    public void SaveDefenderFormToServer(Action callback)
    {
        mUGCData.SetMyDefenderFormToServer(callback);
    }

    /// <summary>
    /// 返回当前UGC地图对象
    /// </summary>
    /// <returns></returns>
    public UGCSceneOpponentInfo GetCurUGCSceneOppInfo()
    {
        return mUGCData.GetCurUGCSceneOpponentInfo();
    }

    /// <summary>
    /// 返回测试用的数据
    /// </summary>
    /// <returns></returns>
    public UGCSceneOpponentInfo GetTestUGCSceneOppInfo()
    {
        return mUGCData.GetTestUGCSceneOpponentInfo();
    }

    public List<UGCGridSerilizeData> GetCurOpponentDefSeriliazeDataList()
    {
        return mUGCData.GetCurOpponentDefSeriliazeDataList();
    }

    public int GetCurrentTrapCost()
    {
        return mUGCData.GetCurrentTrapCost();
    }

    /// <summary>
    /// 获取防守卡牌消耗的回合数
    /// </summary>
    /// <returns></returns>
    public int GetDefCardTotalCost()
    {
        int ret = 0;
        int cardId = 0;
        RefMosterCard refData = null;
        UGCItemCard tempUGCItemCard = null;
        // Sums cardRound over the defender's in-use ids, skipping ids of 0 or below; e.g. ids {12,
        // 0, 13} with rounds 2 and 3 give 5. Each positive id must resolve through GetCardById.
        foreach (var i in mDefInUsedCardIds)
        {
            cardId = i;
            if(cardId <= 0)
                continue;
            tempUGCItemCard = mBoUGCItem.GetCardById(cardId);
            refData = tempUGCItemCard.GetRefData();
            ret += refData.cardRound;
        }
        return ret;
    }

    /// <summary>
    /// 获取攻击卡牌消耗的回合数
    /// </summary>
    /// <returns></returns>
    public int GetAtkCardTotalCost()
    {
        int ret = 0;
        int cardId = 0;
        RefMosterCard refData = null;
        UGCItemCard tempUGCItemCard = null;
        // Same sum over the attacker's in-use ids.
        foreach (var i in mAtkInUsedCardIds)
        {
            cardId = i;
            if(cardId <= 0)
                continue;
            tempUGCItemCard = mBoUGCItem.GetCardById(cardId);
            refData = tempUGCItemCard.GetRefData();
            ret += refData.cardRound;
        }
        return ret;
    }

    public bool IsDefFormDirty()
    {
        return mUGCData.IsDefFormDirty();
    }

    /// <summary>
    /// 获得进攻方当前使用的卡牌列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetAtkInUsedCardIds()
    {
        // Returns a copy, as GetInUsedCardIds does for the defender side.
        List<int> mAtkInUsedCardIdList = new List<int>();
        for (int i = 0; i < mAtkInUsedCardIds.Count; i++)
            mAtkInUsedCardIdList.Add(mAtkInUsedCardIds[i]);
        return mAtkInUsedCardIdList;
    }
    /// <summary>
    /// 设置当前选中的建筑物的类型
    /// </summary>
    /// <param name="type"></param>
    public void SetCurSelectedTrapType(UGC_BUILDING_TYPE type)
    {
        mCurSelectedTrapType.Value = type;
    }

    private void OnSceneOpponentListChange(List<UGCSceneOpponentInfo> list)
    {
        // Same two-step assignment as OnOpponentCardListChange; this handler is registered with
        // the map data in the constructor.
        mUGCSceneOpponentInfoList.Value = new List<UGCSceneOpponentInfo>();
        mUGCSceneOpponentInfoList.Value = list;
    }


}
