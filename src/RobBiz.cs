/*
 * Keeps the client-side state of the shard robbing feature and drives its server traffic. Each
 * request method sends through ProtoSenderRob with a response handler. The handlers unpack the
 * reply, update the cached models (robFragmentList, playerFragmentList, robBattleModelList, the
 * record and result models), open or close windows, and raise ComposeOkEvent through
 * NetWorkComplete. robFragmentList holds one RobComposeItemModel per craftable entry, and
 * SetFragmentCount keeps its shard counts current. selCurrentID tracks the selected entry by item
 * id and selIcon tracks it by position in the sorted list, so every sort is followed by
 * recomputing selIcon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NetClient;

public class RobBiz : CatBizBase
{
    /// <summary>
    /// Registers OnRobbedNotify with the session, so the session holds a delegate to this instance
    /// until Clear unregisters it.
    /// </summary>
    public RobBiz()
    {
        isActionEnd = false;
        LogicSession.Instance.RegNotifyHandler(InCodes.ShardRobbedNotify, OnRobbedNotify);
    }

    #region set数据


    /// <summary>
    /// Builds the fragment cache from the owner list. Every reference entry is tried against every
    /// owned shard, creating models only where the shard maps to that entry. Base entries with no
    /// owned shard still get an empty model. The list must end up non-empty, because the first
    /// sorted entry becomes the selection.
    /// </summary>
    private void initRobData(ShardOwnerListOk protoBody)
    {
        IEnumerator<RefRobFragmentData> robEnumerator = RefRobFragmentData.GetEnumerator();
        while (robEnumerator.MoveNext())
        {
            RefRobFragmentData data = robEnumerator.Current;
            for (int i = 0; i < protoBody._shard.Count; i++)
            {
                OtherItem item = protoBody._shard[i];
                CreateRobFragementModel(data, item);
            }

            if (data.isBase && !hasRobFragmentModel(data.id))
            {
                RobComposeItemModel robComposeModel = new RobComposeItemModel(data);
                robFragmentList.Add(robComposeModel);
            }
        }
        robFragmentList.Sort();
        // After Sort the first model is the best candidate per CompareTo (craftable, then higher
        // quality, then higher id), so it becomes the default selection at index 0.
        selCurrentID = robFragmentList[0].GetItemID;
        selIcon = 0;
    }

    /// <summary>
    /// Item id of the selected compose entry; selIcon is its index in the sorted robFragmentList.
    /// </summary>
    public int selCurrentID = 0;
    public int selIcon = 0;

    //服务器推送碎片信息
    private void OnRobbedNotify(ProtoRecv _protoRecv)
    {
        ShardRobbedNotify itemlist = new ShardRobbedNotify();
        _protoRecv.UnPack<ShardRobbedNotify>(itemlist);
        //根据itemlist更新robFragmentList
        OtherItem item = new OtherItem();
        item._item_id = itemlist._shard_id;
        item._quantity = itemlist._value;

        SetFragmentCount(item, true);
        SortFragmentList();
        NetWorkComplete(robFragmentList, InCodes.ShardComposeOk);
    }
    //碎片缓存模块：客户端维护一个服务端数据的缓存
    public int selCurrentFragmentID = 0;
    public List<RobComposeItemModel> robFragmentList = new List<RobComposeItemModel>();
    /// <summary>
    /// Updates one shard count in the cache. If no model holds the fragment id yet, every reference
    /// entry is offered the item so a matching model can be created with the quantity as its count.
    /// Otherwise the count is overwritten when isRobed is set (server push) or increased by the
    /// quantity (loot). For example, a count of 2 becomes 3 after loot of 1, but becomes 1 after a
    /// push of 1.
    /// </summary>
    private void SetFragmentCount(NetClient.OtherItem item, bool isRobed = false)
    {
        RobComposeItemModel RobFragModel = GetRobFragmentModelWithFragmentId((int)item._item_id);
        if (RobFragModel == null)
        {
            IEnumerator<RefRobFragmentData> robEnumerator = RefRobFragmentData.GetEnumerator();
            while (robEnumerator.MoveNext())
            {
                RefRobFragmentData data = robEnumerator.Current;
                CreateRobFragementModel(data, item);
            }
        }
        else
        {
            Reward reward = RobFragModel.GetFragmenRewardWithFragmentId((int)item._item_id);
            if (isRobed)
            {
                reward.Count = (int)item._quantity;
            }
            else
            {
                reward.Count += (int)item._quantity;
            }
            // Recomputed after each change because CompareTo sorts on isComplete.
            RobFragModel.CheckIsComplete();
        }
    }

    //这里是创建碎片模型
    private void CreateRobFragementModel(RefRobFragmentData data, NetClient.OtherItem item)
    {
        int itemId = data.GetDataIdforFragmentId((int)item._item_id);

        if (itemId != -1)
        {
            RobComposeItemModel robComposeModel = null;
            robComposeModel = GetRobFragmentModelWithItemId(itemId);
            if (robComposeModel == null)
            {
                robComposeModel = new RobComposeItemModel(data);
                robFragmentList.Add(robComposeModel);
            }
            Reward reward = robComposeModel.GetFragmenRewardWithFragmentId((int)item._item_id);
            reward.Count = (int)item._quantity;
            robComposeModel.CheckIsComplete();
        }
    }
    
    //合成后减去所需的碎片
    private void RemoveRobFragementModel(List<NetClient.OtherItem> list)
    {
        bool isFirstIndex = false;
        for (int i = 0; i < list.Count; i++)
        {
            RobComposeItemModel robComposeModel = robFragmentList[this.selIcon];
            Reward r = robComposeModel.GetFragmenRewardWithFragmentId((int)list[i]._item_id);
            if (r != null)
            {
                // Cost entries whose id is not a shard of the selected model give r == null and
                // are skipped.
                r.Count -= list[i]._quantity;
                RefRobFragmentData refItem = RefRobFragmentData.GetRefData(robComposeModel.GetItemID);
                if (robComposeModel.CheckIsDel() && refItem.isBase == false)
                {
                    isFirstIndex = true;
                    robFragmentList.Remove(robComposeModel);
                }
                else
                {
                    robComposeModel.CheckIsComplete();
                }
            }
        }
        robFragmentList.Sort();
        if (isFirstIndex)
        {
            this.selCurrentID = robFragmentList[0].GetItemID;
            this.selIcon = 0;
        }
        else
        {
            for (int i = 0; i < robFragmentList.Count; i++)
            {
                if (selCurrentID == robFragmentList[i].GetItemID)
                {
                    this.selIcon = i;
                }
            }
        }

    }


    /// <summary>
    /// Sorts and then moves selIcon to wherever selCurrentID ended up. If the id is no longer in
    /// the list, selIcon keeps its old value.
    /// </summary>
    private void SortFragmentList()
    {
        robFragmentList.Sort();
        for (int i = 0; i < robFragmentList.Count; i++)
        {
            if (selCurrentID == robFragmentList[i].GetItemID)
            {
                this.selIcon = i;
            }
        }
    }
    /// <summary>
    /// Returns the first model whose shard list contains the fragment id, or null.
    /// </summary>
    public RobComposeItemModel GetRobFragmentModelWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < robFragmentList.Count; i++)
        {
            RobComposeItemModel item = robFragmentList[i];
            if (item.GetRobFragmentModelWithFragmentId(fragmentId))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the model's item id, not on a shard id; returns null if there is none.
    /// </summary>
    public RobComposeItemModel GetRobFragmentModelWithItemId(int itemId)
    {
        for (int i = 0; i < robFragmentList.Count; i++)
        {
            RobComposeItemModel item = robFragmentList[i];
            if (itemId == item.GetItemID)
            {
                return item;
            }
        }
        return null;
    }

    public bool hasRobFragmentModel(int itemId)
    {
        for (int i = 0; i < robFragmentList.Count; i++)
        {
            RobComposeItemModel item = robFragmentList[i];
            if (itemId == item.GetItemID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// id is a position in robFragmentList, not an item id, and the result is the number of shard
    /// slots in that model.
    /// </summary>
    public int GetNeedFragmentNum(int id)
    {
        return robFragmentList[id].GetFragmentList.Count;
    }

    //记录 碎片里所有记录的list
    public List<RobRecordModel> recordList;

    /// <summary>
    /// Replaces the record list wholesale, with one RobRecordModel per server record.
    /// </summary>
    private void SetRecordInList(List<RobbedRecord> list)
    {
        recordList = new List<RobRecordModel>();
        for (int i = 0; i < list.Count; i++)
        {
            RobRecordModel record = new RobRecordModel(list[i]);
            recordList.Add(record);
        }
    }

    /// <summary>
    /// Raises ComposeOkEvent with any payload and the response code. Subscribers switch on the code
    /// to tell fragment list updates from player list updates.
    /// </summary>
    public void NetWorkComplete(object _object, InCodes code)
    {
        if (ComposeOkEvent != null)
        {
            ComposeOkEvent(_object, code);
        }
    }
    //碎片数据
    public List<RobPlayerListModel> playerFragmentList;
    private System.Action<bool> getShardOwnerListCallBack;
    //记录玩家列表
    private void SetPlayerList(System.Collections.Generic.List<ShardOpponent> list)
    {
        playerFragmentList = new List<RobPlayerListModel>();
        robBattleModelList = new List<RobBattleModel>();
        for (int i = 0; i < list.Count; i++)
        {
            RobPlayerListModel item = new RobPlayerListModel();
            ShardOpponent record = list[i];

            RefActor refActor = RefActor.GetRefData(record._icon);
            curHeroId = refActor.Id;

            item.GetIcon = refActor.HeadIcon;
            item.GetIsRobot = record._robot;
            item.GetHeroID = (int)record._id;
            item.GetName = record._name;
            item.GetLevel = record._level;
            item.GetBattleValue = (int)record._power;
            item.SetProbability(this.selCurrentID);

            item.GetIndex = i;
            playerFragmentList.Add(item);

            //显示战斗图片 

            List<int> hero = HeroModule.BizHero.SortOriginalHeroList();
            RobBattleModel robBattleModel = new RobBattleModel();

            robBattleModel.hero = new RobBattleModel.RobPlayerModel();
            robBattleModel.hero.GetActorId = hero[0];
            robBattleModel.hero.GetName = Singleton<CharacterMgr>.Instance.TeamName.Value;
            robBattleModel.hero.GetLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
            robBattleModel.hero.GetBattleValue = Singleton<CharacterMgr>.Instance.CombatPower.Value;
            RefRobBattleData refHero = RefRobBattleData.GetRefData(robBattleModel.hero.GetActorId);
            // A Range value of 1 in the battle reference data marks a long-range actor; any other
            // value means melee.
            robBattleModel.hero.IsLongRange = refHero.Range == 1 ? true : false;
            robBattleModel.hero.GetSkillId = refHero.skillId;

            robBattleModel.enemy = new RobBattleModel.RobPlayerModel();
            robBattleModel.enemy.GetActorId = curHeroId;
            robBattleModel.enemy.GetName = record._name;
            robBattleModel.enemy.GetLevel = record._level;
            robBattleModel.enemy.GetBattleValue = (int)record._power;
            RefRobBattleData refEnemy = RefRobBattleData.GetRefData(robBattleModel.enemy.GetActorId);
            robBattleModel.enemy.IsLongRange = refEnemy.Range == 1 ? true : false;
            robBattleModel.enemy.GetSkillId = refEnemy.skillId;
            robBattleModelList.Add(robBattleModel);

        }
    }
    private int curHeroId;
    //记录免战列表
    public List<RobAvoidWarModel> aviodWarList;
    /// <summary>
    /// RefGeneral keys for the three protection token tiers; a key's position becomes the tier
    /// index passed to RobAvoidWarModel.
    /// </summary>
    private string[] Keys=new string[]{
    "lowAviodWarToken",
    "middleAviodWarToken",
    "hightAviodWarToken"
    };
    /// <summary>
    /// Builds one RobAvoidWarModel per key, in key order. A key missing from RefGeneral yields the
    /// default value 0.
    /// </summary>
    public void SetAvoidWarList()
    {
        this.aviodWarList = new List<RobAvoidWarModel>();
        for (int i = 0; i < Keys.Length; i++)
        {
            int value = RefGeneral.GetIntValue(Keys[i], 0);
            RobAvoidWarModel item = new RobAvoidWarModel(value, i);
            this.aviodWarList.Add(item);
        }
    }

    public RobingRecordModel robingRecordModel;
    /// <summary>
    /// Applies a repeat-rob reply. The static protection timer is cleared, and each round becomes a
    /// 1-based record item. Every shard in a round's loot is added to the cache, and a successful
    /// round adds one of the selected fragment. The list is resorted only once, after all rounds.
    /// </summary>
    private void SetRobingRecord(ShardRobRepeatOk resp)
    {
        avoidWarTime = 0f;
        robingRecordModel = new RobingRecordModel();
        robingRecordModel.GetStopCode = resp._stop_code;
        for (int i = 0; i < resp._result.Count; i++)
        {
            RobingRecordModel.RobingRecordItemModel robingItem = new RobingRecordModel.RobingRecordItemModel();
            NetClient.RobRepeatResult item = resp._result[i];

            robingItem.GetIndex = i + 1;
            robingItem.GetFragmentId = selCurrentFragmentID;
            robingItem.GetRobSuccess = item._rob_success;
            robingItem.GetRobReward = (int)item._gold_reward;
            robingItem.GetGainItemBatch = item._reward;
            robingRecordModel.AddItemModel(robingItem);
            for (int j = 0; j < item._reward._item_set.Count; j++)
            {
                OtherItem2 _item = item._reward._item_set[j];
                RefUniformItem refItem = RefUniformItem.GetRefdata(_item._item_id);
                // Only items typed PyxShard affect the fragment cache; other loot is only
                // recorded.
                if (refItem.ItemType == ItemType.PyxShard)
                {
                    OtherItem tem_item = new OtherItem();
                    tem_item._item_id = _item._item_id;
                    tem_item._quantity = (ushort)_item._quantity;
                    SetFragmentCount(tem_item);
                }
            }
            if (item._rob_success)
            {
                OtherItem r_item = new OtherItem();
                r_item._item_id = (ushort)selCurrentFragmentID;
                r_item._quantity = 1;
                SetFragmentCount(r_item);
            }
        }
        SortFragmentList();
    }


    //记录本次抢夺战斗全部信息
    //结果
    public RobResultModel robResultModel;
    public List<RobBattleModel> robBattleModelList;

    //获取抢夺神器列表
    public void GetShardOwnerListReq(System.Action<bool> _callBack)
    {
        this.getShardOwnerListCallBack = _callBack;
        ProtoSenderRob.SendShardOwnerList(OnRecvNetWork);
    }

    public void ShardComposeReq(int composeId)
    {
        ProtoSenderRob.SendShardCompose(composeId, OnRecvShardComposeOk);
    }

    //获取抢夺玩家列表
    public void GetOpponentListReq(int itemId, int fragmentIndex, int fragmentId, bool isChangePlayer = false)
    {
        ProtoSenderRob.SendShardOpponentList(itemId, fragmentIndex, fragmentId, OnRecvNetWork);
        this.isChangePlayer = isChangePlayer;
    }

    /// <summary>
    /// Resolves the selected entry by selCurrentID and the shard's position in it by
    /// selCurrentFragmentID. The position is -1 if the shard is not in that entry. The request
    /// carries the entry's compose id.
    /// </summary>
    public void ChangePlayerOrOpenPlayerWin(bool isChangePlayer = false)
    {
        RobComposeItemModel robComposeModel = GetRobFragmentModelWithItemId(this.selCurrentID);
        int index = robComposeModel.GetIndexWithFragmentId(this.selCurrentFragmentID);
        this.GetOpponentListReq(robComposeModel.GetComposeID, index, this.selCurrentFragmentID, isChangePlayer);
    }

    //记录抢夺记录
    public void GetRobRecordReq()
    {
        ProtoSenderRob.SendShardQueryRobbedRecord(OnRecvNetWork);
    }

    //一键抢夺
    public void GetOneKeyRobingReq(int itemId, bool isUseEneryItem)
    {
        ProtoSenderRob.SendShardRobOnekey(itemId, isUseEneryItem, OnRecvNetWork);
    }


    //免战、
    public static float avoidWarTime = 0;
    public void GetAvoidWarReq(int itemId, int quantity)
    {
        ProtoSenderRob.SendShardFreeWar(itemId, quantity, OnRecvNetWork);
    }
    //快速抢夺
    public void QuickRobReq(int playerId, int itemId, int fragmentIndex, int fragmentId, int index)
    {
        if (avoidWarTime > 0)
        {
            string tips = GameMessage.GetLang("RobBattleInProtectTip");
            GameMessage.ConfirmCancelBox(tips, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
            {

            }, () =>
            {
                playerIndex = index;
                ProtoSenderRob.SendShardRobQuick(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobQuickNetWork);
            });
        }
        else
        {
            playerIndex = index;
            ProtoSenderRob.SendShardRobQuick(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobQuickNetWork);
        }

    }
    public int playerIndex = 0;

    /// <summary>
    /// Builds the result model for a quick rob. The description joins the opponent name at
    /// playerIndex with the fragment name, wrapped in a rich-text colour picked by quality. Shard
    /// loot is added to the cache, success adds one of the selected fragment, and the battle model
    /// at playerIndex records the fight outcome.
    /// </summary>
    private void SetRobResult(ShardRobQuickOk resp)
    {
        avoidWarTime = 0;
        robResultModel = new RobResultModel();
        robResultModel.IsWin = resp._fight_win;
        robResultModel.GetRobSuccess = resp._rob_success;

        RefUniformItem refItem = RefUniformItem.GetRefdata(this.selCurrentFragmentID);
        string itemName = Constant.ColorString[refItem.Quality] + GameMessage.GetLang(refItem.Name) + "</color>";
        string tips = GameMessage.GetLang("$Win_RobVictory_02", robBattleModelList[playerIndex].enemy.GetName, itemName);
        robResultModel.GetDesc = tips;
        //得到金币获奖惩
        robResultModel.GetGoldReward = (int)resp._gold_reward;
        robResultModel.GetGainItemBatch = resp._reward;

        //更新碎片值
        List<OtherItem2> itemList = resp._reward._item_set;
        for (int i = 0; i < itemList.Count; i++)
        {
            OtherItem2 item = itemList[i];
            RefUniformItem refItem2 = RefUniformItem.GetRefdata(item._item_id);
            if (refItem2.ItemType == ItemType.PyxShard)
            {
                OtherItem tem_item = new OtherItem();
                tem_item._item_id = item._item_id;
                tem_item._quantity = (ushort)item._quantity;
                SetFragmentCount(tem_item);
            }
        }

        if (resp._rob_success)
        {
            OtherItem patchItem = new OtherItem();
            patchItem._item_id = (ushort)selCurrentFragmentID;
            patchItem._quantity = 1;
            SetFragmentCount(patchItem);
        }
        SortFragmentList();

        robBattleModelList[playerIndex].IsWin = resp._fight_win;

    }
    //重复抢夺
    public void RepeatRobReq(int playerId, int itemId, int fragmentIndex, int fragmentId)
    {
        if (avoidWarTime > 0)
        {
            string tips = GameMessage.GetLang("RobBattleInProtectTip");
            GameMessage.ConfirmCancelBox(tips, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
            {

            }, () =>
            {
                ProtoSenderRob.SendShardRobRepeat(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobRepeatNetWork);
            });
        }
        else
        {
            ProtoSenderRob.SendShardRobRepeat(playerId, itemId, fragmentIndex, fragmentId, OnRecvRobRepeatNetWork);
        }

    }

    public bool isChangePlayer = false;
   
    #endregion

    #region 设置监听服务器广播消息

    /// <summary>
    /// Detaches the push handler registered in the constructor; without this call the session keeps
    /// calling into this instance.
    /// </summary>
    public void Clear()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ShardRobbedNotify, OnRobbedNotify);
    }

    //碎片被掠夺，重新选择物品
    private void ItemUpdateNotify(ItemStack _item)
    {
        if (_item.Item.UniformRefdata.ItemType != ItemType.PyxShard)
            return;
        CatDebugger.Log("碎片被掠夺，重新选择物品");
        NetClient.OtherItem item = new OtherItem();
        item._item_id = (ushort)_item.Item.UniformRefdata.ItemID;
        item._quantity = 1;
    }
    #endregion

    #region 服务器协议

    public delegate void ItemHandler(int x, int index);

    public ItemHandler ItemOnClickEvent;

    public void itemOnClick(int id, int index)
    {
        if (ItemOnClickEvent != null)
        {
            ItemOnClickEvent(id, index);
        }
    }

    /// <summary>
    /// Signature used by ComposeOkEvent: payload object plus the reply code it came from.
    /// </summary>
    public delegate void NetWorkHandler(object _object, InCodes code);

    public NetWorkHandler ComposeOkEvent;

    //得到合成结果，修改数据
    private void SetCompoesResp(NetClient.ShardComposeOk resp)
    {
        RemoveRobFragementModel(resp._cost);
        GainItemBatch gain = resp._gain;
        Singleton<ItemManager>.Instance.AddHeroList(gain._hero_set);
        Singleton<ItemManager>.Instance.AddEquipList(gain._equip_set);
    }
    //定时推送时间
    public static void SetRemainTime(List<NetClient.MsgRemainTime> _timerList)
    {
        RobBiz.avoidWarTime = 0f;
        for (int i = 0; i < _timerList.Count; i++)
        {
            NetClient.MsgRemainTime item = _timerList[i];
            if (item._etype == (byte)PlayerTimerType.FreeWarEnd)
            {
                RobBiz.avoidWarTime = (float)item._remain_tm;
            }
        }
    }
    //获取碎片数据
    public bool isActionEnd=false;
    /// <summary>
    /// Shared reply handler for the owner list, robbed record, opponent list and free-war requests,
    /// dispatched on the reply code. An OpNg2 reply shows a localized error whose key is built from
    /// the code; for example, code 3 gives "RobMergeError_3".
    /// </summary>
    private void OnRecvNetWork(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ShardOwnerListOk:
                {
                    NetClient.ShardOwnerListOk resp = new NetClient.ShardOwnerListOk();
                    _protoRecv.UnPack<NetClient.ShardOwnerListOk>(resp);
                    initRobData(resp);

                    if (getShardOwnerListCallBack != null)
                    {
                        getShardOwnerListCallBack(true);
                    }
                }
                break;
            case NetClient.InCodes.ShardQueryRobbedRecordOk:
                {
                    NetClient.ShardQueryRobbedRecordOk resp = new NetClient.ShardQueryRobbedRecordOk();
                    _protoRecv.UnPack<NetClient.ShardQueryRobbedRecordOk>(resp);
                    SetRecordInList(resp._record);

                    Singleton<UIWindowController>.Instance.OpenWindow("RobRecordWin", this, null);
                }
                break;
            case NetClient.InCodes.ShardOpponentListOk:
                {
                    NetClient.ShardOpponentListOk resp = new NetClient.ShardOpponentListOk();
                    _protoRecv.UnPack<NetClient.ShardOpponentListOk>(resp);
                    SetPlayerList(resp._opponents);

                    // When only the opponent is being changed, no window is opened and no event is
                    // raised here.
                    if (isChangePlayer == false)
                    {
                        // Listeners get the new player list only after the window has opened and
                        // been passed back non-null.
                        Singleton<UIWindowController>.Instance.OpenWindow("RobPlayerListWin", this, (_basewin) =>
                        {
                            if (_basewin != null)
                            {
                                NetWorkComplete(playerFragmentList, _protoRecv.InCode);

                            }
                        });
                    }
                }
                break;
            case InCodes.ShardFreeWarOk:
                {
                    NetClient.ShardFreeWarOk resp = new NetClient.ShardFreeWarOk();
                    _protoRecv.UnPack<NetClient.ShardFreeWarOk>(resp);

                    avoidWarTime = resp._remain_seconds;
                    WinMsg.SendMsg(WinMsgType.RobAvoidWarOk);

                }
                break;
            case InCodes.OpNg2:
                {
                    NetClient.OpNg2 resp = new NetClient.OpNg2();
                    _protoRecv.UnPack<NetClient.OpNg2>(resp);
                    GameMessage.TipsMessage(GameMessage.GetLang("RobMergeError_" + resp._err_code));
                }
                break;
        }
    }

    //碎片合成
    private void OnRecvShardComposeOk(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ShardComposeOk:
                {
                    NetClient.ShardComposeOk resp = new NetClient.ShardComposeOk();
                    _protoRecv.UnPack<NetClient.ShardComposeOk>(resp);
                    SetCompoesResp(resp);

                    NetClient.GainItemBatch gain = resp._gain;
                    AwardReceiveBiz awardBiz = new AwardReceiveBiz(gain._hero_set, gain._equip_set, gain._item_set, null);
                    Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardBiz);
                    
                    NetWorkComplete(robFragmentList, _protoRecv.InCode);
                }
                break;
            case NetClient.InCodes.OpNg2:
                {
                    NetClient.OpNg2 resp = new NetClient.OpNg2();
                    _protoRecv.UnPack<NetClient.OpNg2>(resp);
                    GameMessage.TipsMessage(GameMessage.GetLang("RobMergeError_" + resp._err_code));
                }
                break;
        }
        isActionEnd = false;
    }

    //快速抢夺

    private void OnRecvRobQuickNetWork(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ShardRobQuickOk:
                {
                    NetClient.ShardRobQuickOk resp = new NetClient.ShardRobQuickOk();
                    _protoRecv.UnPack<NetClient.ShardRobQuickOk>(resp);
                    // The result model is filled before RobBattleWin is opened with this biz, and
                    // RobPlayerListWin is closed first.
                    SetRobResult(resp);
                    Singleton<UIWindowController>.Instance.CloseWindow("RobPlayerListWin");
                    Singleton<UIWindowController>.Instance.OpenWindow("RobBattleWin", this, null);
                    NetWorkComplete(robFragmentList, _protoRecv.InCode);
                }
                break;
            case NetClient.InCodes.OpNg2:
                {
                    NetClient.OpNg2 resp = new NetClient.OpNg2();
                    _protoRecv.UnPack<NetClient.OpNg2>(resp);
                    GameMessage.TipsMessage(GameMessage.GetLang("RobPlayerError_" + resp._err_code));
                }
                break;
        }
    }
    
    //重复抢夺
    private void OnRecvRobRepeatNetWork(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ShardRobRepeatOk:
                {
                    NetClient.ShardRobRepeatOk resp = new NetClient.ShardRobRepeatOk();
                    _protoRecv.UnPack<NetClient.ShardRobRepeatOk>(resp);
                    SetRobingRecord(resp);
                    NetWorkComplete(robFragmentList, _protoRecv.InCode);
                    Singleton<UIWindowController>.Instance.OpenWindow("RobingWin", this, null);
                    Singleton<UIWindowController>.Instance.CloseWindow("RobPlayerListWin");
                }
                break;
            case NetClient.InCodes.OpNg2:
                {
                    NetClient.OpNg2 resp = new NetClient.OpNg2();
                    _protoRecv.UnPack<NetClient.OpNg2>(resp);
                    GameMessage.TipsMessage(GameMessage.GetLang("RobPlayerError_" + resp._err_code));
                }
                break;
        }
    }
    #endregion
}
