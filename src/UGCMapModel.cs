/*
 * Keeps the player's UGC map state on the client: owned cards, skills and traps, the defence
 * layout of placed traps and stationed heroes, the attack lineup, the scene's opponents, the
 * current opponent's defence, chests, score and fight records. Init must run first to size the
 * slot lists. The ME item is built lazily by GetBoUGCItem or InitBaseData before the player's sets
 * are loaded into it. Server replies arrive through ProtoSender callbacks that replace cached
 * state and then notify subscribers with copies. Defence edits set a dirty flag that only a
 * successful save clears, and both forms are packed as fixed-width bit fields.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

/// <summary>
/// 玩家的UGC地图：自己的卡牌/技能/陷阱，防守阵型与进攻阵型，地图上的对手，当前对手的防守数据，
/// 宝箱、积分和战报。
/// 防守阵型与服务器之间用OppoDefenderForm的位格式传递(Base64字符串)，进攻阵型为12张卡和2个技能，
/// 每项8位id。
/// </summary>
public class UGCMapModel : IPersistent, IUGCMapInterface
{
    /// <summary>
    /// These slot counts are shared by the slot lists, both bit forms and the battle map; the
    /// attack form is (12 + 2) × 8 = 112 bits.
    /// </summary>
    public const int MaxCardCount = 12;
    public const int MaxSkillCount = 2;
    // 阵型位格式中英雄记录的总位数与前五项(x, z, heroId, star, level)的位数
    private const int HeroRecordSize = 724;
    /// <summary>
    /// The head is 16 + 16 + 16 + 16 + 8 = 72 bits, the widths BuildMyDefenderForm writes, and each
    /// hero record is then padded with 724 − 72 = 652 zero bits.
    /// </summary>
    private const int HeroHeadSize = 72;

    /// <summary>
    /// Items are keyed by owner: ME, UGCCard_Island and UGCCard_Land all point at one instance, and
    /// CurOpponent is rebuilt for each fetched opponent.
    /// </summary>
    private Dictionary<BoUGCItemType, BoUGCItem> mBoUGCItemDict = new Dictionary<BoUGCItemType, BoUGCItem>();
    private UGCBaseEditMap mEditMap;
    private List<UgcMapSet> mMapSetList = new List<UgcMapSet>();
    /// <summary>
    /// Raw flag word from SetDataBits, read only through the two guide properties.
    /// </summary>
    private uint mDataBits;

    // 防守
    private int mMyMapId = 1;
    /// <summary>
    /// Always MaxCardCount entries after Init; 0 marks an empty slot.
    /// </summary>
    private List<int> mDefInUsedCardIdList = new List<int>();
    // key = 建筑所在格子索引
    private Dictionary<int, UGCGridSerilizeData> mMyDefGridDict = new Dictionary<int, UGCGridSerilizeData>();
    // 驻守英雄 key = 兵营、大本营或驻守陷阱所在格子索引, value = 英雄id
    private Dictionary<int, int> mMyStationHeroDict = new Dictionary<int, int>();
    /// <summary>
    /// Set by every defence edit, and cleared by InitDefForm and by a successful
    /// SetMyDefenderFormToServer.
    /// </summary>
    private bool mDefFormDirty;
    private OnIdsChange mDefInUsedCardIdListChange;

    // 进攻
    private List<int> mAtkInUsedCardIdList = new List<int>();
    private List<int> mAtkInUsedSkillIdList = new List<int>();
    private OnIdsChange mAtkInUsedCardIdListChange;
    private OnIdsChange mAtkInUsedSkillIdListChange;
    /// <summary>
    /// The last attack form string, either as loaded by InitAtkForm or as built for the latest
    /// AttackOpponent.
    /// </summary>
    private string mAtkOppStrZ = string.Empty;

    // 对手
    private List<UGCSceneOpponentInfo> mUGCSceneOpponentInfoList = new List<UGCSceneOpponentInfo>();
    private OnUGCOpponentListChange mUGCSceneOpponentInfoListChange;
    /// <summary>
    /// Chosen by RequestUGCOpponentDetail before its reply arrives, and used as the map-id fallback
    /// when the opponent's form has none.
    /// </summary>
    private UGCSceneOpponentInfo mCurOpponentInfo;
    private OppoDefenderForm mCurOpponentDefenderForm;
    private List<int> mCurOpponentDefCardIdList = new List<int>();
    private OnIdsChange mCurOpponentDefCardIdListChange;
    private List<UGCGridSerilizeData> mCurOpponentDefSerilizeDataList = new List<UGCGridSerilizeData>();
    private UgcBattleInfoData mUgcBattleInfoData;

    // 积分、宝箱、战报
    private int mUGCScore;
    private Action<int> mUGCScoreChange;
    private List<UGCChestControl> mUGCChestList = new List<UGCChestControl>();
    private List<UgcFightRecords> mRecordsList = new List<UgcFightRecords>();

    /// <summary>
    /// SetDataBits的第0位：UGC新手引导岛已全部通关
    /// </summary>
    public bool IsGuideFinished
    {
        // Only bit 0 is tested; for a data word of 0x0B this is true.
        get { return (mDataBits & 0x01) != 0; }
    }

    /// <summary>
    /// 已通关的引导岛数量(SetDataBits的第1-4位)，即当前引导步骤
    /// </summary>
    public int CurrentGuideStep
    {
        // Shifting out bit 0 and keeping four bits gives a step of 0 to 15; 0x0B gives (11 >> 1) &
        // 15 = 5.
        get { return (int)((mDataBits >> 1) & 0x0f); }
    }

    /// <summary>
    /// Resets to an empty state with zero-filled slot lists; the ME item is removed here and gets
    /// rebuilt on its next use.
    /// </summary>
    public void Init()
    {
        mBoUGCItemDict.Clear();
        mDefInUsedCardIdList = NewSlotList(MaxCardCount);
        mAtkInUsedCardIdList = NewSlotList(MaxCardCount);
        mAtkInUsedSkillIdList = NewSlotList(MaxSkillCount);
        mMyDefGridDict.Clear();
        mMyStationHeroDict.Clear();
        mUGCSceneOpponentInfoList.Clear();
        mUGCChestList.Clear();
        mRecordsList.Clear();
        mDefFormDirty = false;
        // The edit handle is created last and receives this model.
        mEditMap = new UGCBaseEditMap(this);
    }

    /// <summary>
    /// 按配置生成玩家自己的UGC物品(全部卡牌、全局技能、陷阱)
    /// </summary>
    public void InitBaseData()
    {
        BoUGCItem old;
        // The previous instance is released before it is replaced; because three keys share it,
        // one Unint covers all of them.
        if (mBoUGCItemDict.TryGetValue(BoUGCItemType.ME, out old))
        {
            old.Unint();
        }
        // Starts from every configured card, skill and trap id; the player's own sets are loaded
        // into it afterwards by InitCardSet, InitSkillSet and InitUGCTrapList.
        BoUGCItem me = new BoUGCItem(RefMosterCard.GetAllCardId(), RefUGCGlobalSkill.GetAllGlobalSkillId(), RefUGCTrap.GetTrapIdList(), true);
        mBoUGCItemDict[BoUGCItemType.ME] = me;
        // 浮岛与陆地阵营的卡组都取玩家自己的卡牌
        mBoUGCItemDict[BoUGCItemType.UGCCard_Island] = me;
        mBoUGCItemDict[BoUGCItemType.UGCCard_Land] = me;
    }

    public UGCBaseEditMap GetUGCMapEditHandle()
    {
        return mEditMap;
    }

    public void InitUGCMapSet(List<UgcMapSet> mapList)
    {
        // A null list is stored as empty, so later reads need no null check.
        mMapSetList = mapList ?? new List<UgcMapSet>();
    }

    public void InitCardSet(List<UgcMobCardSet> cardList)
    {
        GetBoUGCItem(BoUGCItemType.ME).InitPlayerCardSet(cardList);
    }

    public void InitSkillSet(List<UgcMapSkillSet> skillList)
    {
        GetBoUGCItem(BoUGCItemType.ME).InitPlayerGlobalSkillSet(skillList);
    }

    public void InitUGCTrapList(List<UgcUnitSet> trapList)
    {
        GetBoUGCItem(BoUGCItemType.ME).InitPlayerTrapSet(trapList);
        // Placeable counts depend on the trap set, so they are recomputed right after it is
        // loaded.
        RefreshTrapSetNum();
    }

    /// <summary>
    /// 进攻阵型：12张卡牌id，再2个技能id，每项8位
    /// </summary>
    public void InitAtkForm(string formStr)
    {
        // The raw string is kept even when it turns out too short to parse.
        mAtkOppStrZ = formStr ?? string.Empty;
        List<int> bits = UGCDataParser.StringToBits(formStr);
        mAtkInUsedCardIdList = NewSlotList(MaxCardCount);
        mAtkInUsedSkillIdList = NewSlotList(MaxSkillCount);
        // Anything under 112 bits leaves all fourteen slots at 0 instead of reading a partial
        // form.
        if (bits.Count < (MaxCardCount + MaxSkillCount) * 8)
        {
            return;
        }
        // Fields are read in order: twelve card ids, then two skill ids, each 8 bits wide (0 to
        // 255).
        for (int i = 0; i < MaxCardCount; i++)
        {
            mAtkInUsedCardIdList[i] = (int)UGCDataParser.CovertBits(bits, 8);
        }
        for (int i = 0; i < MaxSkillCount; i++)
        {
            mAtkInUsedSkillIdList[i] = (int)UGCDataParser.CovertBits(bits, 8);
        }
    }

    /// <summary>
    /// 防守阵型：与对手防守阵型相同的位格式
    /// </summary>
    public void InitDefForm(string formStr)
    {
        // The previous layout is cleared first, so a string that yields no bits leaves an empty
        // defence; the dirty flag is reset because the state now matches the loaded form.
        mDefInUsedCardIdList = NewSlotList(MaxCardCount);
        mMyDefGridDict.Clear();
        mMyStationHeroDict.Clear();
        mDefFormDirty = false;
        List<int> bits = UGCDataParser.StringToBits(formStr);
        if (bits.Count > 0)
        {
            OppoDefenderForm form = new OppoDefenderForm();
            form.Init(bits);
            // A map id of 0 keeps the current mMyMapId, so the column count below then comes from
            // that map.
            if (form.mHeaderInfo.MapId > 0)
            {
                mMyMapId = form.mHeaderInfo.MapId;
            }
            int[] cardIds = HeaderCardIds(form.mHeaderInfo);
            for (int i = 0; i < MaxCardCount; i++)
            {
                mDefInUsedCardIdList[i] = cardIds[i];
            }
            // Columns must come from the map just chosen, because FormToGridList turns each (x, z)
            // into x * columns + z.
            int columns = GetMapColumns(mMyMapId);
            List<UGCGridSerilizeData> grids = FormToGridList(form, columns);
            for (int i = 0; i < grids.Count; i++)
            {
                UGCGridSerilizeData data = grids[i];
                // Heroes go into the station dictionary whether they sit on a trap or on a barrack
                // or HQ cell; grids without a building never enter mMyDefGridDict.
                if (data.mStationHeroId > 0)
                {
                    mMyStationHeroDict[data.mPosIndex] = data.mStationHeroId;
                }
                if (data.mPlaceBuildingId > 0)
                {
                    // The hero is cleared from the stored trap grid so that the station dictionary
                    // is the only record of heroes; GetMyDefSeriliazeDataList merges the two
                    // again.
                    data.mStationHeroId = 0;
                    mMyDefGridDict[data.mPosIndex] = data;
                }
            }
        }
        // Placed counts changed, so the remaining placeable numbers are refreshed.
        RefreshTrapSetNum();
    }

    /// <summary>
    /// 宝箱列表从服务器拉取
    /// </summary>
    public void InitMyUGCChest()
    {
        mUGCChestList.Clear();
        // The list stays empty until OnRecv_GuildLoadTBSet fills it.
        ProtoSender.Send_GuildLoadTBSet(OnRecv_GuildLoadTBSet);
    }

    public void SetDataBits(uint dataBits)
    {
        mDataBits = dataBits;
    }

    #region 防守部分

    public bool DefSwitchCard(int oldInUseId, int avaliableId, int index)
    {
        // Fails with no side effects when the slot does not hold oldInUseId or the new card
        // already sits in another slot.
        if (!SwitchSlot(mDefInUsedCardIdList, oldInUseId, avaliableId, index))
        {
            return false;
        }
        mDefFormDirty = true;
        if (mDefInUsedCardIdListChange != null)
        {
            // Subscribers receive a copy, so they cannot alter the slot list.
            mDefInUsedCardIdListChange(new List<int>(mDefInUsedCardIdList));
        }
        return true;
    }

    public List<int> GetDefInUsedCardIdList()
    {
        // Returned as a copy; slots change only through DefSwitchCard or InitDefForm.
        return new List<int>(mDefInUsedCardIdList);
    }

    public List<int> GetDefInUsedCardRefDataList()
    {
        // One entry per slot in slot order, with 0 for an empty slot or an id the player lacks.
        return CardRefDataIds(GetBoUGCItem(BoUGCItemType.ME), mDefInUsedCardIdList);
    }

    public void SubscribeInUsedCardIdListChange(OnIdsChange func)
    {
        mDefInUsedCardIdListChange += func;
    }

    public void RemoveSubscribeInUsedCardIdListChange(OnIdsChange func)
    {
        mDefInUsedCardIdListChange -= func;
    }

    /// <summary>
    /// 陷阱能否放在index：陷阱已解锁且还有可放置数量，占用的格子都是地图上该类型的已开放位置且未被占用，
    /// 放置后总消耗不超过漂浮岛等级的上限
    /// </summary>
    public bool CanTileId(int index, int trapId, bool isOwn = false)
    {
        // The checks run from cheapest to costliest: unlock state and remaining count, then layout
        // slot and overlap for every tile, then the cost cap.
        UGCItemTrap trap = GetBoUGCItem(BoUGCItemType.ME).GetTrapById(trapId);
        if (trap == null || !trap.IsActive())
        {
            return false;
        }
        // isOwn skips the remaining-count check here and the cost check below, and lets tiles
        // taken by the building already anchored at index count as free.
        if (!isOwn && trap.mCanSetNum.Value <= 0)
        {
            return false;
        }
        RefUGCTrap refData = trap.GetRefData();
        UGCBuildingMapInfo mapInfo = UGCMapInfoManager.Instance.Load(mMyMapId);
        Dictionary<int, UGCBuildingMapInfo.UGCBuildingBase> slots = mapInfo.GetAllBuildingDict();
        int mapLevel = GetMyMapLevel();
        List<int> tiles = GetTileIndexList(index, trapId);
        // An empty list means the footprint runs off the map or index is negative.
        if (tiles.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < tiles.Count; i++)
        {
            UGCBuildingMapInfo.UGCBuildingBase slot;
            // Each tile must be a layout slot whose type matches the trap's tileType and whose
            // activeLevel is no higher than the float island level.
            if (!slots.TryGetValue(tiles[i], out slot) || slot.type != refData.tileType || slot.activeLevel > mapLevel)
            {
                return false;
            }
            // Overlap is tested against the whole footprint of every placed building, not just its
            // anchor cell.
            int taken = GetTakenGridIndex(tiles[i]);
            if (taken >= 0 && !(isOwn && taken == index))
            {
                return false;
            }
        }
        if (!isOwn)
        {
            // Example: with a limit of 10 and a placed cost of 8, a new trapRound of 3 gives 11 >
            // 10 and placement is refused; reaching the limit exactly is allowed.
            int limit = RefFloatIslandRank.GetRefData(mapLevel).trapCostLimit;
            if (GetCurrentTrapCost() + refData.trapRound > limit)
            {
                return false;
            }
        }
        return true;
    }

    public bool UnTile(int index)
    {
        if (!mMyDefGridDict.ContainsKey(index))
        {
            return false;
        }
        // The grid is removed before CanStationAt is asked, so that check sees the cell without
        // its trap; barrack and HQ cells keep their hero.
        mMyDefGridDict.Remove(index);
        // 驻守陷阱拆掉后，其上的英雄一起撤下
        if (!CanStationAt(index))
        {
            mMyStationHeroDict.Remove(index);
        }
        mDefFormDirty = true;
        RefreshTrapSetNum();
        return true;
    }

    public bool Tile(int index, int trapId, bool isOwn = false)
    {
        if (!CanTileId(index, trapId, isOwn))
        {
            return false;
        }
        UGCItemTrap trap = GetBoUGCItem(BoUGCItemType.ME).GetTrapById(trapId);
        UGCGridSerilizeData data = new UGCGridSerilizeData();
        int columns = GetMapColumns(mMyMapId);
        data.mPosIndex = index;
        // Rows come from the division and columns from the remainder: with 10 columns, index 23
        // becomes x = 2, z = 3.
        data.mX = index / columns;
        data.mZ = index % columns;
        // The stored building id is the trap's ref-data id, which RefreshTrapSetNum and
        // BuildMyDefenderForm split into id / 100 and id % 100.
        data.mPlaceBuildingId = trap.GetRefDataId();
        data.mLocalPosition = UGCMapInfoManager.Instance.GetLocalPosition(data.mX, data.mZ);
        data.mBuildingType = trap.GetRefData().tileType;
        // Overwrites any grid already keyed by index, which is how an isOwn re-placement replaces
        // the old entry.
        mMyDefGridDict[index] = data;
        mDefFormDirty = true;
        // Runs after the insert so the placed count includes this trap.
        RefreshTrapSetNum();
        return true;
    }

    #endregion

    #region 进攻侧

    public void SetAtkInUsedCardIdList(List<int> inUsedList)
    {
        // Shorter input is padded with 0 and longer input cut to 12, keeping the slot list a fixed
        // size.
        mAtkInUsedCardIdList = FitSlotList(inUsedList, MaxCardCount);
        if (mAtkInUsedCardIdListChange != null)
        {
            mAtkInUsedCardIdListChange(new List<int>(mAtkInUsedCardIdList));
        }
    }

    public List<int> GetAtkInUsedCardIdList()
    {
        return new List<int>(mAtkInUsedCardIdList);
    }

    public List<int> GetAtkInUsedCardRefDataIdList()
    {
        return CardRefDataIds(GetBoUGCItem(BoUGCItemType.ME), mAtkInUsedCardIdList);
    }

    public void SubscribeAtkInUsedCardIdListChange(OnIdsChange func)
    {
        mAtkInUsedCardIdListChange += func;
    }

    public void RemoveSubscribeAtkInUsedCardIdListChange(OnIdsChange func)
    {
        mAtkInUsedCardIdListChange -= func;
    }

    public void SetAtkInUsedSkillIdList(List<int> skillIds)
    {
        mAtkInUsedSkillIdList = FitSlotList(skillIds, MaxSkillCount);
        if (mAtkInUsedSkillIdListChange != null)
        {
            mAtkInUsedSkillIdListChange(new List<int>(mAtkInUsedSkillIdList));
        }
    }

    public List<int> GetAtkInUsedSkillIdList()
    {
        return new List<int>(mAtkInUsedSkillIdList);
    }

    public List<int> GetAtkInUsedSkillRefDataIdList()
    {
        BoUGCItem me = GetBoUGCItem(BoUGCItemType.ME);
        List<int> ret = new List<int>();
        for (int i = 0; i < mAtkInUsedSkillIdList.Count; i++)
        {
            // Unlike CardRefDataIds, unknown skill ids are dropped as well, so the result may be
            // shorter than two and no longer line up with slot indices.
            UGCItemGlobalSkill skill = mAtkInUsedSkillIdList[i] > 0 ? me.GetGlobalSkillById(mAtkInUsedSkillIdList[i]) : null;
            // 空的技能位不算在内
            if (skill != null)
            {
                ret.Add(skill.GetRefDataId());
            }
        }
        return ret;
    }

    public void SubscribeAtkInUsedSkillIdListChange(OnIdsChange func)
    {
        mAtkInUsedSkillIdListChange += func;
    }

    public void RemoveSubscribeAtkInUsedSkillIdListChange(OnIdsChange func)
    {
        mAtkInUsedSkillIdListChange -= func;
    }

    public bool AtkSwitchCard(int oldInUseId, int avaliableId, int index)
    {
        if (!SwitchSlot(mAtkInUsedCardIdList, oldInUseId, avaliableId, index))
        {
            return false;
        }
        if (mAtkInUsedCardIdListChange != null)
        {
            mAtkInUsedCardIdListChange(new List<int>(mAtkInUsedCardIdList));
        }
        return true;
    }

    public bool AtkSwitchSkill(int oldInUseId, int avaliableId, int index)
    {
        if (!SwitchSlot(mAtkInUsedSkillIdList, oldInUseId, avaliableId, index))
        {
            return false;
        }
        if (mAtkInUsedSkillIdListChange != null)
        {
            mAtkInUsedSkillIdListChange(new List<int>(mAtkInUsedSkillIdList));
        }
        return true;
    }

    /// <summary>
    /// 出战的卡牌等级，没有这张卡时为1
    /// </summary>
    public int GetAtkInUsedCardLevel(int cardId)
    {
        UGCItemCard card = GetBoUGCItem(BoUGCItemType.ME).GetCardById(cardId);
        // Level 1 is the fallback for 0 or for any id the player does not own.
        return card == null ? 1 : card.GetItemLevel();
    }

    #endregion

    #region 加载远程数据

    /// <summary>
    /// 请求posId处对手的防守阵型，成功后成为当前对手
    /// </summary>
    public void RequestUGCOpponentDetail(int posId, Action callback)
    {
        // Only the first entry with that posId is taken; if none matches, the previous current
        // opponent stays selected while the request still goes out.
        for (int i = 0; i < mUGCSceneOpponentInfoList.Count; i++)
        {
            if (mUGCSceneOpponentInfoList[i].mPosId == posId)
            {
                mCurOpponentInfo = mUGCSceneOpponentInfoList[i];
                break;
            }
        }
        // posId is narrowed to ushort for the request.
        ProtoSender.Send_UGCQueryOpponentDetail((ushort)posId, (ProtoSend protoSend, ProtoRecv protoRecv) =>
        {
            switch (protoRecv.InCode)
            {
                case InCodes.UgcQueryOpponentDetailOk:
                    UgcQueryOpponentDetailOk msgOk = new UgcQueryOpponentDetailOk();
                    protoRecv.UnPack(msgOk);
                    // The form is parsed and cached before the callback, so the callback can
                    // already read the opponent's cards and grids.
                    SetCurOpponentDefenderForm(msgOk._defender_form);
                    if (callback != null)
                    {
                        callback();
                    }
                    break;
                // On OpNg only a log line is written and the callback is never invoked; any other
                // reply code is ignored.
                case InCodes.OpNg:
                    CatDebugger.Log("UgcQueryOpponentDetail OpNg");
                    break;
            }
        });
    }

    public void SubscribeCurOpponentDefCardIdListChange(OnIdsChange func)
    {
        mCurOpponentDefCardIdListChange += func;
    }

    public void RemoveSubscribeCurOpponentDefCardIdListChange(OnIdsChange func)
    {
        mCurOpponentDefCardIdListChange -= func;
    }

    public List<int> GetCurOpponentDefCardIdList()
    {
        return new List<int>(mCurOpponentDefCardIdList);
    }

    public List<int> GetCurOpponentDefCardRefDataIdList()
    {
        return CardRefDataIds(GetBoUGCItem(BoUGCItemType.CurOpponent), mCurOpponentDefCardIdList);
    }

    /// <summary>
    /// 对手防守卡牌的等级，没有这张卡时为1
    /// </summary>
    public int GetCurOpponentDefCardLevel(int cardId)
    {
        BoUGCItem opponent = GetBoUGCItem(BoUGCItemType.CurOpponent);
        // Before any opponent has been fetched the CurOpponent item is absent, which also yields
        // level 1.
        UGCItemCard card = opponent == null ? null : opponent.GetCardById(cardId);
        return card == null ? 1 : card.GetItemLevel();
    }

    /// <summary>
    /// 对手该类陷阱的等级，阵型里没有时为1
    /// </summary>
    public int GetCurOpponentTrapLevelLevel(int trapClass)
    {
        if (mCurOpponentDefenderForm != null)
        {
            // Matches trapClass against the unit id of each placed unit and returns the level of
            // the first hit.
            for (int i = 0; i < mCurOpponentDefenderForm.mUnitInfoList.Count; i++)
            {
                if (mCurOpponentDefenderForm.mUnitInfoList[i].mUnitId == trapClass)
                {
                    return mCurOpponentDefenderForm.mUnitInfoList[i].mUnitLevel;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// 建筑放在index时占用的格子：从index所在行列起unit_x行、unit_z列，超出地图时返回空
    /// </summary>
    public List<int> GetTileIndexList(int index, int buildingId)
    {
        List<int> ret = new List<int>();
        RefUGCTrap refData = RefUGCTrap.GetRefUGCTrapByType(buildingId);
        // Unknown building ids and sizes below 1 fall back to one tile per axis.
        int sizeX = refData == null ? 1 : Mathf.Max(1, refData.unit_x);
        int sizeZ = refData == null ? 1 : Mathf.Max(1, refData.unit_z);
        UGCBuildingMapInfo mapInfo = UGCMapInfoManager.Instance.Load(mMyMapId);
        int columns = mapInfo.mapColumns;
        int row = index / columns;
        int column = index % columns;
        // The footprint spans unit_x rows and unit_z columns from the anchor; with 8 rows and 10
        // columns, index 23 and size 2×3 give row 2 + 2 ≤ 8 and column 3 + 3 ≤ 10, so tiles 23,
        // 24, 25, 33, 34 and 35.
        if (index < 0 || row + sizeX > mapInfo.mapRows || column + sizeZ > columns)
        {
            return ret;
        }
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                ret.Add((row + x) * columns + column + z);
            }
        }
        return ret;
    }

    #endregion

    #region 战报信息

    public void RequestUGCSceneOpponentList()
    {
        ProtoSender.Send_UGCQueryScene((ProtoSend protoSend, ProtoRecv protoRecv) =>
        {
            switch (protoRecv.InCode)
            {
                case InCodes.UgcQuerySceneOk:
                    UgcQuerySceneOk msgOk = new UgcQuerySceneOk();
                    protoRecv.UnPack(msgOk);
                    // A fresh list replaces the old one, so opponents no longer in the reply
                    // disappear.
                    List<UGCSceneOpponentInfo> list = new List<UGCSceneOpponentInfo>();
                    for (int i = 0; i < msgOk._opponents.Count; i++)
                    {
                        UgcSceneOpponent opp = msgOk._opponents[i];
                        UGCSceneOpponentInfo info = new UGCSceneOpponentInfo();
                        info.mPosId = opp._pos_id;
                        info.mName = opp._name;
                        info.mServerId = opp._server_id;
                        info.mIconId = opp._icon;
                        info.mScore = (int)opp._score;
                        info.mIron = (int)opp._iron;
                        info.mMapId = opp._map_id;
                        info.mMapLevel = opp._map_level;
                        info.mTeamLevel = opp._team_level;
                        list.Add(info);
                    }
                    // Stored and broadcast through the same setter that other callers use.
                    SetUGCSceneOpponentInfoList(list);
                    break;
                case InCodes.OpNg:
                    CatDebugger.Log("UgcQueryScene OpNg");
                    break;
            }
        });
    }

    public void SetUGCSceneOpponentInfoList(List<UGCSceneOpponentInfo> list)
    {
        // A null list is stored as empty, and listeners receive a copy.
        mUGCSceneOpponentInfoList = list ?? new List<UGCSceneOpponentInfo>();
        if (mUGCSceneOpponentInfoListChange != null)
        {
            mUGCSceneOpponentInfoListChange(new List<UGCSceneOpponentInfo>(mUGCSceneOpponentInfoList));
        }
    }

    public List<UGCSceneOpponentInfo> GetUGCSceneOpponentInfoList()
    {
        return new List<UGCSceneOpponentInfo>(mUGCSceneOpponentInfoList);
    }

    public void SubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func)
    {
        mUGCSceneOpponentInfoListChange += func;
    }

    public void RemoveSubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func)
    {
        mUGCSceneOpponentInfoListChange -= func;
    }

    public OppoDefenderForm GetCurOpponentDefenderForm()
    {
        return mCurOpponentDefenderForm;
    }

    public List<UGCGridSerilizeData> GetCurOpponentDefSeriliazeDataList()
    {
        return new List<UGCGridSerilizeData>(mCurOpponentDefSerilizeDataList);
    }

    public List<UGCGridSerilizeData> GetCurOpponentBattleSerilizeDataList()
    {
        return GetCurOpponentDefSeriliazeDataList();
    }

    /// <summary>
    /// 对手地图的布局，按对手防守阵型填上建筑和驻守英雄；未通关引导时为引导地图
    /// </summary>
    public UGCBuildingMapInfo GetCurOpponentBattleMapInfo()
    {
        // Until the guide is finished, battles use the ClientRobot map instead of the opponent's.
        if (!IsGuideFinished)
        {
            return UGCMapInfoManager.Instance.ClientRobot;
        }
        // Map id 0 falls back to map 1, while the level still comes from the opponent info.
        int mapId = mCurOpponentInfo.mMapId > 0 ? mCurOpponentInfo.mMapId : 1;
        List<int> defCards = GetCurOpponentDefCardRefDataIdList();
        return BuildBattleMapInfo(mapId, mCurOpponentInfo.mMapLevel, mCurOpponentDefSerilizeDataList, defCards);
    }

    /// <summary>
    /// 已放置的陷阱(带其上的驻守英雄)，以及兵营、大本营上的驻守英雄(建筑id为0)
    /// </summary>
    public List<UGCGridSerilizeData> GetMyDefSeriliazeDataList()
    {
        List<UGCGridSerilizeData> list = new List<UGCGridSerilizeData>();
        // Trap grids come first, each with its hero taken from the station dictionary, or 0 when
        // there is none.
        foreach (var data in mMyDefGridDict.Values)
        {
            UGCGridSerilizeData grid = data;
            int heroId;
            grid.mStationHeroId = mMyStationHeroDict.TryGetValue(grid.mPosIndex, out heroId) ? heroId : 0;
            list.Add(grid);
        }
        // Heroes on cells without a trap, such as barracks and the HQ, follow with building id 0
        // and the layout's slot type.
        foreach (var pair in mMyStationHeroDict)
        {
            if (mMyDefGridDict.ContainsKey(pair.Key))
            {
                continue;
            }
            UGCGridSerilizeData grid = new UGCGridSerilizeData();
            int columns = GetMapColumns(mMyMapId);
            grid.mPosIndex = pair.Key;
            grid.mX = pair.Key / columns;
            grid.mZ = pair.Key % columns;
            grid.mLocalPosition = UGCMapInfoManager.Instance.GetLocalPosition(grid.mX, grid.mZ);
            grid.mStationHeroId = pair.Value;
            grid.mBuildingType = GetLayoutSlotType(pair.Key);
            list.Add(grid);
        }
        return list;
    }

    public List<UGCGridSerilizeData> GetMyBattleSeriliazeDataList()
    {
        return GetMyDefSeriliazeDataList();
    }

    public UGCBuildingMapInfo GetMyBattleMapInfo()
    {
        // Built from the current defence state, including edits not yet sent to the server.
        return BuildBattleMapInfo(mMyMapId, GetMyMapLevel(), GetMyDefSeriliazeDataList(), GetDefInUsedCardRefDataList());
    }

    /// <summary>
    /// 保存防守阵型，成功后阵型不再是脏的
    /// </summary>
    public void SetMyDefenderFormToServer(Action callback)
    {
        // The form is captured when the call is made; only OpOk clears the dirty flag and runs the
        // callback, while OpNg just logs.
        string form = BuildMyDefenderForm();
        ProtoSender.Send_UGCSetDefenderForm(form, (ProtoSend protoSend, ProtoRecv protoRecv) =>
        {
            switch (protoRecv.InCode)
            {
                case InCodes.OpOk:
                    mDefFormDirty = false;
                    if (callback != null)
                    {
                        callback();
                    }
                    break;
                case InCodes.OpNg:
                    CatDebugger.Log("UgcSetDefenderForm OpNg");
                    break;
            }
        });
    }

    #endregion

    #region UGCOpponent

    public UGCSceneOpponentInfo GetCurUGCSceneOpponentInfo()
    {
        return mCurOpponentInfo;
    }

    public UGCSceneOpponentInfo GetTestUGCSceneOpponentInfo()
    {
        // A fixed opponent on map 1 at level 1, with an empty name and position 0.
        UGCSceneOpponentInfo info = new UGCSceneOpponentInfo();
        info.mPosId = 0;
        info.mName = string.Empty;
        info.mMapId = 1;
        info.mMapLevel = 1;
        info.mTeamLevel = 1;
        return info;
    }

    /// <summary>
    /// 用当前进攻阵型进攻posId处的对手，服务器返回本场战斗的随机种子
    /// </summary>
    public void AttackOpponent(int posId, Action callback)
    {
        // The form is stored before the reply, so mAtkOppStrZ reflects this attempt even if the
        // server refuses it.
        mAtkOppStrZ = BuildAtkForm();
        ProtoSender.Send_UGCAttackOpponent((ushort)posId, mAtkOppStrZ, (ProtoSend protoSend, ProtoRecv protoRecv) =>
        {
            switch (protoRecv.InCode)
            {
                case InCodes.UgcAttackOpponentOk:
                    UgcAttackOpponentOk msgOk = new UgcAttackOpponentOk();
                    protoRecv.UnPack(msgOk);
                    mUgcBattleInfoData = new UgcBattleInfoData();
                    mUgcBattleInfoData.mAtkFormDetail = new AttackerFormDetail();
                    // The defence side is the form cached by RequestUGCOpponentDetail, so that
                    // request must have completed first; the attacker detail starts empty.
                    mUgcBattleInfoData.mDefFormDetail = mCurOpponentDefenderForm;
                    // The four server seeds are kept in the battle info, one per side for cards
                    // and one per side for critical hits.
                    mUgcBattleInfoData.mSeedForAttackerCard = msgOk._seed_attacker_card;
                    mUgcBattleInfoData.mSeedForDefenderCard = msgOk._seed_defender_card;
                    mUgcBattleInfoData.mSeedForAttackerCritHit = msgOk._seed_attacker_crit;
                    mUgcBattleInfoData.mSeedForDefenderCritHit = msgOk._seed_defender_crit;
                    if (callback != null)
                    {
                        callback();
                    }
                    break;
                case InCodes.OpNg:
                    CatDebugger.Log("UgcAttackOpponent OpNg");
                    break;
            }
        });
    }

    #endregion

    public UgcBattleInfoData GetUgcBattleInfoData()
    {
        return mUgcBattleInfoData;
    }

    public string GetAtkOppStrZ()
    {
        return mAtkOppStrZ;
    }

    public bool IsDefFormDirty()
    {
        return mDefFormDirty;
    }

    public UGCBaseMapData GetUGCOpponentBaseMapData()
    {
        // Same map-id fallback as GetCurOpponentBattleMapInfo, paired with the opponent's map
        // level.
        int mapId = mCurOpponentInfo.mMapId > 0 ? mCurOpponentInfo.mMapId : 1;
        return Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundUGCBaseMapData(mapId, mCurOpponentInfo.mMapLevel);
    }

    /// <summary>
    /// 进攻胜利：更新积分和铁云
    /// </summary>
    public void DoUGCAttackOpponentWin(int score, int gainIron, int finalIron)
    {
        // The score is set first, so its listeners fire even when the opponent is no longer in the
        // list.
        SetUGCScore(score);
        for (int i = 0; i < mUGCSceneOpponentInfoList.Count; i++)
        {
            // Matched by position id; the updated entry is written back to both the list and
            // mCurOpponentInfo so the two stay equal.
            if (mUGCSceneOpponentInfoList[i].mPosId == mCurOpponentInfo.mPosId)
            {
                UGCSceneOpponentInfo info = mUGCSceneOpponentInfoList[i];
                info.mIron = finalIron;
                mUGCSceneOpponentInfoList[i] = info;
                mCurOpponentInfo = info;
                break;
            }
        }
    }

    public BoUGCItem GetBoUGCItem(BoUGCItemType type = BoUGCItemType.ME)
    {
        BoUGCItem item;
        if (mBoUGCItemDict.TryGetValue(type, out item))
        {
            return item;
        }
        // Only ME is created on demand; a missing CurOpponent or any other type returns null.
        if (type == BoUGCItemType.ME)
        {
            InitBaseData();
            return mBoUGCItemDict[type];
        }
        return null;
    }

    #region 宝箱

    public List<UGCChestControl> GetUGCChestList()
    {
        // The live list is returned, not a copy.
        return mUGCChestList;
    }

    public void RemoveUGCChest(UGCChestControl _ctrl)
    {
        mUGCChestList.Remove(_ctrl);
    }

    public void AddUGCChest(UInt16 _id)
    {
        UGCTBSet set = new UGCTBSet();
        set._id = _id;
        // Takes the lowest slot number not used by any chest already in the list.
        set._slot = GetFreeChestSlot();
        mUGCChestList.Add(new UGCChestControl(set));
        MsgSender.SendMsg(SendType.UGCChestStateChange);
    }

    public bool CheckUGCChestCanOpen()
    {
        for (int i = 0; i < mUGCChestList.Count; i++)
        {
            if (mUGCChestList[i].state.Value == UGCChestState.Opened)
            {
                return true;
            }
        }
        return false;
    }

    private int GetFreeChestSlot()
    {
        // Rescans from the start after each hit; with chest slots 0, 1 and 3 it tries 0, 1 and 2
        // and returns 2.
        int slot = 0;
        bool used = true;
        while (used)
        {
            used = false;
            for (int i = 0; i < mUGCChestList.Count; i++)
            {
                if (mUGCChestList[i].index == slot)
                {
                    used = true;
                    slot++;
                    break;
                }
            }
        }
        return slot;
    }

    private void OnRecv_GuildLoadTBSet(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.GuildLoadTBSetOk:
                GuildLoadTBSetOk msgOk = new GuildLoadTBSetOk();
                protoRecv.UnPack(msgOk);
                // Cleared again here because the reply replaces the whole set.
                mUGCChestList.Clear();
                for (int i = 0; i < msgOk._tb_set.Count; i++)
                {
                    mUGCChestList.Add(new UGCChestControl(msgOk._tb_set[i]));
                }
                // One UGCChestStateChange message is sent after the whole list is rebuilt.
                MsgSender.SendMsg(SendType.UGCChestStateChange);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("GuildLoadTBSet OpNg");
                break;
        }
    }

    #endregion

    public void SetUGCScore(int ugcScore)
    {
        mUGCScore = ugcScore;
        if (mUGCScoreChange != null)
        {
            mUGCScoreChange(ugcScore);
        }
    }

    public int GetUGCScore()
    {
        return mUGCScore;
    }

    public void SubscribeUGCScoreChange(Action<int> func)
    {
        mUGCScoreChange += func;
    }

    public void RemoveSubscribeUGCScoreChange(Action<int> func)
    {
        mUGCScoreChange -= func;
    }

    /// <summary>
    /// 在index处驻守英雄：须为兵营、大本营或已放置的驻守陷阱，英雄须为玩家所有且没有驻守在别处
    /// </summary>
    public bool StationHero(int index, int heroId, Action<int> _callBack)
    {
        if (!CanStationAt(index))
        {
            return false;
        }
        // The hero must be active for the player.
        if (!HeroModule.BizHero.IsHeroActived(heroId))
        {
            return false;
        }
        // Re-stationing the same hero at the same index is allowed; the same hero at any other
        // cell is refused.
        foreach (var pair in mMyStationHeroDict)
        {
            if (pair.Key != index && pair.Value == heroId)
            {
                return false;
            }
        }
        // Replaces any hero already stationed at this cell.
        mMyStationHeroDict[index] = heroId;
        mDefFormDirty = true;
        if (_callBack != null)
        {
            _callBack(heroId);
        }
        return true;
    }

    public bool UnStationHero(int index)
    {
        // Remove returns false when no hero was stationed there, and the dirty flag is then left
        // unchanged.
        if (!mMyStationHeroDict.Remove(index))
        {
            return false;
        }
        mDefFormDirty = true;
        return true;
    }

    /// <summary>
    /// 已放置陷阱的消耗总和
    /// </summary>
    public int GetCurrentTrapCost()
    {
        int cost = 0;
        foreach (var data in mMyDefGridDict.Values)
        {
            // Adds the trapRound of each placed building's ref data; this is the sum CanTileId
            // compares with the island's trapCostLimit.
            cost += RefUGCTrap.GetRefData(data.mPlaceBuildingId).trapRound;
        }
        return cost;
    }

    public void UgcQueryFightRecords(Action<bool> _callBack)
    {
        ProtoSender.Send_UgcQueryFightRecords((ProtoSend protoSend, ProtoRecv protoRecv) =>
        {
            switch (protoRecv.InCode)
            {
                case InCodes.UgcQueryFightRecords2Ok:
                    UgcQueryFightRecords2Ok msgOk = new UgcQueryFightRecords2Ok();
                    protoRecv.UnPack(msgOk);
                    // The list is replaced only on the success code; on any other code the old
                    // records stay and the callback receives false.
                    mRecordsList = new List<UgcFightRecords>();
                    for (int i = 0; i < msgOk._records.Count; i++)
                    {
                        mRecordsList.Add(new UgcFightRecords(msgOk._records[i]));
                    }
                    if (_callBack != null)
                    {
                        _callBack(true);
                    }
                    break;
                default:
                    if (_callBack != null)
                    {
                        _callBack(false);
                    }
                    break;
            }
        });
    }

    public List<UgcFightRecords> GetRecordsList()
    {
        // Returns the live list; a later successful query swaps in a new instance, so an earlier
        // reference keeps the previous records.
        return mRecordsList;
    }

    #region 工具方法

    /// <summary>
    /// A zero-filled list of fixed length; 0 means an empty slot throughout the model.
    /// </summary>
    private static List<int> NewSlotList(int count)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < count; i++)
        {
            list.Add(0);
        }
        return list;
    }

    private static List<int> FitSlotList(List<int> ids, int count)
    {
        List<int> list = NewSlotList(count);
        for (int i = 0; ids != null && i < ids.Count && i < count; i++)
        {
            list[i] = ids[i];
        }
        return list;
    }

    /// <summary>
    /// index处须为oldId；新id(非0)不能已在其他槽位中
    /// </summary>
    private static bool SwitchSlot(List<int> slots, int oldId, int newId, int index)
    {
        // Example: with slots [5, 0, 7], switching 0 to 7 at index 1 fails because 7 is at index
        // 2, while switching 0 to 9 succeeds; newId 0 empties a slot and may repeat.
        if (index < 0 || index >= slots.Count || slots[index] != oldId)
        {
            return false;
        }
        if (newId > 0)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (i != index && slots[i] == newId)
                {
                    return false;
                }
            }
        }
        slots[index] = newId;
        return true;
    }

    private static List<int> CardRefDataIds(BoUGCItem item, List<int> cardIds)
    {
        List<int> ret = new List<int>();
        for (int i = 0; i < cardIds.Count; i++)
        {
            // Keeps one entry per slot, with 0 for an empty slot, a null item or an id the item
            // lacks, so result indices line up with slots.
            UGCItemCard card = (item != null && cardIds[i] > 0) ? item.GetCardById(cardIds[i]) : null;
            ret.Add(card == null ? 0 : card.GetRefDataId());
        }
        return ret;
    }

    private int GetMyMapLevel()
    {
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        // The map level is the float island building's level from the main-city data.
        return mainCityData.GetBuildingData(BuildingType.FloatIsland).level.Value;
    }

    private int GetMapColumns(int mapId)
    {
        return UGCMapInfoManager.Instance.Load(mapId).mapColumns;
    }

    private UGC_BUILDING_TYPE GetLayoutSlotType(int index)
    {
        UGCBuildingMapInfo.UGCBuildingBase slot;
        if (UGCMapInfoManager.Instance.Load(mMyMapId).GetAllBuildingDict().TryGetValue(index, out slot))
        {
            return slot.type;
        }
        // Indices that are not layout slots report TYPE_NONE.
        return UGC_BUILDING_TYPE.TYPE_NONE;
    }

    /// <summary>
    /// 兵营、大本营，或放了驻守类陷阱的格子可以驻守英雄
    /// </summary>
    private bool CanStationAt(int index)
    {
        UGC_BUILDING_TYPE type = GetLayoutSlotType(index);
        if (type == UGC_BUILDING_TYPE.TYPE_BARRACK || type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ)
        {
            return true;
        }
        UGCGridSerilizeData data;
        // Otherwise only a placed trap whose ref data has trapType Station qualifies.
        return mMyDefGridDict.TryGetValue(index, out data) && RefUGCTrap.GetRefData(data.mPlaceBuildingId).trapType == UGCTrapType.Station;
    }

    /// <summary>
    /// index被哪个已放置建筑占用，返回该建筑的格子索引，未占用为-1
    /// </summary>
    private int GetTakenGridIndex(int index)
    {
        foreach (var data in mMyDefGridDict.Values)
        {
            // Each footprint is rebuilt from the stored id divided by 100, and every placed
            // building is scanned in turn.
            List<int> tiles = GetTileIndexList(data.mPosIndex, data.mPlaceBuildingId / 100);
            if (tiles.Contains(index))
            {
                return data.mPosIndex;
            }
        }
        // -1 means free, so CanTileId treats any result of 0 or more as taken.
        return -1;
    }

    /// <summary>
    /// 每类陷阱可放置数量 = 配置数量 - 已放置数量
    /// </summary>
    private void RefreshTrapSetNum()
    {
        BoUGCItem me;
        // Without the ME item there are no traps to update.
        if (!mBoUGCItemDict.TryGetValue(BoUGCItemType.ME, out me))
        {
            return;
        }
        List<UGCItemTrap> traps = me.GetAllTrap();
        for (int i = 0; i < traps.Count; i++)
        {
            int placed = 0;
            foreach (var data in mMyDefGridDict.Values)
            {
                // Placed buildings are counted per trap by comparing id / 100 with the trap's item
                // id; a setNum of 3 with two placed gives 1.
                if (data.mPlaceBuildingId / 100 == traps[i].GetItemId())
                {
                    placed++;
                }
            }
            traps[i].mCanSetNum.Value = traps[i].GetRefData().setNum - placed;
        }
    }

    private static int[] HeaderCardIds(OppoDefenderForm.HeaderInfo header)
    {
        // The twelve header fields in slot order, indexed the same way as the slot lists.
        return new int[] { header.MobCardId1, header.MobCardId2, header.MobCardId3, header.MobCardId4, header.MobCardId5, header.MobCardId6,
            header.MobCardId7, header.MobCardId8, header.MobCardId9, header.MobCardId10, header.MobCardId11, header.MobCardId12 };
    }

    private static int[] HeaderCardLevels(OppoDefenderForm.HeaderInfo header)
    {
        return new int[] { header.MobCardLevel1, header.MobCardLevel2, header.MobCardLevel3, header.MobCardLevel4, header.MobCardLevel5, header.MobCardLevel6,
            header.MobCardLevel7, header.MobCardLevel8, header.MobCardLevel9, header.MobCardLevel10, header.MobCardLevel11, header.MobCardLevel12 };
    }

    /// <summary>
    /// 阵型中的陷阱与驻守英雄转成格子数据，英雄按坐标挂到同一格的建筑上
    /// </summary>
    private static List<UGCGridSerilizeData> FormToGridList(OppoDefenderForm form, int columns)
    {
        List<UGCGridSerilizeData> list = new List<UGCGridSerilizeData>();
        for (int i = 0; i < form.mUnitInfoList.Count; i++)
        {
            OppoDefenderForm.UnitInfo unit = form.mUnitInfoList[i];
            UGCGridSerilizeData data = new UGCGridSerilizeData();
            data.mX = unit.mX;
            data.mZ = unit.mZ;
            // The index uses the same x * columns + z as Tile, so columns must belong to the
            // form's map.
            data.mPosIndex = unit.mX * columns + unit.mZ;
            data.mPlaceBuildingId = CatMathUtil.UGCTrapRefDataId(unit.mUnitId, unit.mUnitLevel);
            data.mLocalPosition = UGCMapInfoManager.Instance.GetLocalPosition(unit.mX, unit.mZ);
            data.mBuildingType = RefUGCTrap.GetRefData(data.mPlaceBuildingId).tileType;
            list.Add(data);
        }
        for (int i = 0; i < form.mHeroInfoList.Count; i++)
        {
            OppoDefenderForm.HeroInfo hero = form.mHeroInfoList[i];
            bool onTrap = false;
            for (int j = 0; j < list.Count; j++)
            {
                // A hero is attached to the first unit at the same (x, z).
                if (list[j].mX == hero.mX && list[j].mZ == hero.mZ)
                {
                    UGCGridSerilizeData data = list[j];
                    data.mStationHeroId = hero.mHeroId;
                    list[j] = data;
                    onTrap = true;
                    break;
                }
            }
            // 驻守在兵营、大本营上的英雄
            if (!onTrap)
            {
                UGCGridSerilizeData data = new UGCGridSerilizeData();
                data.mX = hero.mX;
                data.mZ = hero.mZ;
                data.mPosIndex = hero.mX * columns + hero.mZ;
                data.mLocalPosition = UGCMapInfoManager.Instance.GetLocalPosition(hero.mX, hero.mZ);
                data.mStationHeroId = hero.mHeroId;
                // These grids keep building id 0, so BuildBattleMapInfo sets only their hero.
                data.mBuildingType = UGC_BUILDING_TYPE.TYPE_NONE;
                list.Add(data);
            }
        }
        return list;
    }

    /// <summary>
    /// 收到对手防守阵型：生成对手的卡牌物品、防守卡牌和格子数据
    /// </summary>
    private void SetCurOpponentDefenderForm(string formStr)
    {
        OppoDefenderForm form = new OppoDefenderForm();
        // The parsed form is cached first; GetCurOpponentTrapLevelLevel and AttackOpponent read it
        // later.
        form.Init(UGCDataParser.StringToBits(formStr));
        mCurOpponentDefenderForm = form;

        int[] cardIds = HeaderCardIds(form.mHeaderInfo);
        int[] cardLevels = HeaderCardLevels(form.mHeaderInfo);
        BoUGCItem old;
        if (mBoUGCItemDict.TryGetValue(BoUGCItemType.CurOpponent, out old))
        {
            old.Unint();
        }
        // A new item is made for each opponent, and only the form's non-empty cards are loaded
        // into it.
        BoUGCItem opponent = new BoUGCItem(RefMosterCard.GetAllCardId(), RefUGCGlobalSkill.GetAllGlobalSkillId(), RefUGCTrap.GetTrapIdList(), false);
        List<UgcMobCardSet> cardSet = new List<UgcMobCardSet>();
        mCurOpponentDefCardIdList = new List<int>();
        for (int i = 0; i < MaxCardCount; i++)
        {
            mCurOpponentDefCardIdList.Add(cardIds[i]);
            if (cardIds[i] > 0)
            {
                UgcMobCardSet set = new UgcMobCardSet();
                set._id = cardIds[i];
                // Levels below 1 are raised to 1.
                set._level = Mathf.Max(1, cardLevels[i]);
                cardSet.Add(set);
            }
        }
        opponent.InitPlayerCardSet(cardSet);
        mBoUGCItemDict[BoUGCItemType.CurOpponent] = opponent;

        // The map id is taken from the form's header, then from the opponent info, then defaults
        // to map 1.
        int mapId = form.mHeaderInfo.MapId > 0 ? form.mHeaderInfo.MapId : (mCurOpponentInfo.mMapId > 0 ? mCurOpponentInfo.mMapId : 1);
        mCurOpponentDefSerilizeDataList = FormToGridList(form, GetMapColumns(mapId));

        if (mCurOpponentDefCardIdListChange != null)
        {
            // Subscribers are notified only after both the cards and the grids are ready.
            mCurOpponentDefCardIdListChange(new List<int>(mCurOpponentDefCardIdList));
        }
    }

    /// <summary>
    /// 地图布局的副本，按格子数据填上建筑id和驻守英雄
    /// </summary>
    private static UGCBuildingMapInfo BuildBattleMapInfo(int mapId, int mapLevel, List<UGCGridSerilizeData> grids, List<int> defCards)
    {
        UGCBuildingMapInfo layout = UGCMapInfoManager.Instance.Load(mapId);
        // A new instance receives the layout's fields, and the grids are then written into the
        // slots returned by the new instance's GetAllBuildingDict.
        UGCBuildingMapInfo info = ScriptableObject.CreateInstance<UGCBuildingMapInfo>();
        info.mapId = mapId;
        info.mapLevel = mapLevel;
        info.mapRows = layout.mapRows;
        info.mapColumns = layout.mapColumns;
        info.topWaypoints = layout.topWaypoints;
        info.middleWaypoints = layout.middleWaypoints;
        info.bottomWaypoints = layout.bottomWaypoints;
        info.attackHeadquarters = layout.attackHeadquarters.Clone();
        info.defendHeadquarters = layout.defendHeadquarters.Clone();
        info.monsterCard = layout.monsterCard;
        info.randomBuff = layout.randomBuff;
        info.buffMonsters = layout.buffMonsters;
        // Relations are built after the fields are set and before the slots are read below.
        info.BuildRelation();
        info.defMonsterCard = new int[MaxCardCount];
        // Card entries missing from defCards stay 0.
        for (int i = 0; i < MaxCardCount && i < defCards.Count; i++)
        {
            info.defMonsterCard[i] = defCards[i];
        }
        Dictionary<int, UGCBuildingMapInfo.UGCBuildingBase> slots = info.GetAllBuildingDict();
        for (int i = 0; i < grids.Count; i++)
        {
            UGCBuildingMapInfo.UGCBuildingBase slot;
            // Grids whose index is not a slot of this layout are skipped.
            if (slots.TryGetValue(grids[i].mPosIndex, out slot))
            {
                // Hero-only grids have building id 0 and keep the layout's slot id.
                if (grids[i].mPlaceBuildingId > 0)
                {
                    slot.id = grids[i].mPlaceBuildingId;
                }
                slot.stationHeroId = grids[i].mStationHeroId;
            }
        }
        return info;
    }

    /// <summary>
    /// 自己的防守阵型按位格式写出
    /// </summary>
    private string BuildMyDefenderForm()
    {
        BoUGCItem me = GetBoUGCItem(BoUGCItemType.ME);
        List<int> bits = new List<int>();
        // Header: map id in 4 bits (0 to 15) and map level in 8, then an 8-bit card id and an
        // 8-bit level for each of the twelve slots, with empty slots written as 0.
        UGCDataParser.AppendBits(bits, (uint)mMyMapId, 4);
        UGCDataParser.AppendBits(bits, (uint)GetMyMapLevel(), 8);
        for (int i = 0; i < MaxCardCount; i++)
        {
            int cardId = mDefInUsedCardIdList[i];
            UGCItemCard card = cardId > 0 ? me.GetCardById(cardId) : null;
            UGCDataParser.AppendBits(bits, (uint)cardId, 8);
            UGCDataParser.AppendBits(bits, (uint)(card == null ? 0 : card.GetItemLevel()), 8);
        }
        List<UGCGridSerilizeData> grids = GetMyDefSeriliazeDataList();
        List<UGCGridSerilizeData> heroGrids = new List<UGCGridSerilizeData>();
        List<UGCGridSerilizeData> trapGrids = new List<UGCGridSerilizeData>();
        for (int i = 0; i < grids.Count; i++)
        {
            // A station trap with a hero lands in both lists, once as a trap and once as a hero.
            if (grids[i].mPlaceBuildingId > 0)
            {
                trapGrids.Add(grids[i]);
            }
            if (grids[i].mStationHeroId > 0)
            {
                heroGrids.Add(grids[i]);
            }
        }
        // Each count field is 8 bits, so a section holds at most 255 entries.
        UGCDataParser.AppendBits(bits, (uint)trapGrids.Count, 8);
        for (int i = 0; i < trapGrids.Count; i++)
        {
            UGCDataParser.AppendBits(bits, (uint)trapGrids[i].mX, 16);
            UGCDataParser.AppendBits(bits, (uint)trapGrids[i].mZ, 16);
            // The building id is split into id / 100 and id % 100 at 8 bits each, so a trap record
            // is 16 + 16 + 8 + 8 = 48 bits.
            UGCDataParser.AppendBits(bits, (uint)(trapGrids[i].mPlaceBuildingId / 100), 8);
            UGCDataParser.AppendBits(bits, (uint)(trapGrids[i].mPlaceBuildingId % 100), 8);
        }
        // 驻守英雄只写位置、id、星级、等级，属性由服务器按英雄数据填写
        UGCDataParser.AppendBits(bits, (uint)heroGrids.Count, 8);
        for (int i = 0; i < heroGrids.Count; i++)
        {
            HeroModule.BoHeroInList hero = HeroModule.BizHero.GetBoHeroInList(heroGrids[i].mStationHeroId);
            UGCDataParser.AppendBits(bits, (uint)heroGrids[i].mX, 16);
            UGCDataParser.AppendBits(bits, (uint)heroGrids[i].mZ, 16);
            UGCDataParser.AppendBits(bits, (uint)heroGrids[i].mStationHeroId, 16);
            UGCDataParser.AppendBits(bits, (uint)(hero == null ? 0 : hero.starLevel.Value), 16);
            UGCDataParser.AppendBits(bits, (uint)(hero == null ? 0 : hero.level.Value), 8);
            if (hero != null)
            {
                // The hero object is disposed right after its star and level are read.
                hero.DisposeAll();
            }
            // Pads the hero to its full record; with one trap and one hero the form is 12 + 192 +
            // 8 + 48 + 8 + 724 = 992 bits.
            for (int j = HeroHeadSize; j < HeroRecordSize; j++)
            {
                bits.Add(0);
            }
        }
        return UGCDataParser.BitsToString(bits);
    }

    private string BuildAtkForm()
    {
        List<int> bits = new List<int>();
        for (int i = 0; i < MaxCardCount; i++)
        {
            // Same 112-bit layout that InitAtkForm reads back.
            UGCDataParser.AppendBits(bits, (uint)mAtkInUsedCardIdList[i], 8);
        }
        for (int i = 0; i < MaxSkillCount; i++)
        {
            UGCDataParser.AppendBits(bits, (uint)mAtkInUsedSkillIdList[i], 8);
        }
        return UGCDataParser.BitsToString(bits);
    }

    #endregion
}
