/*
 * Drives one guild chest slot through its closed, counting-down and opened states, keeping the
 * remaining seconds and the state in reactive properties that observers can watch. The constructor
 * picks the starting state from the server record. The Send_ methods issue guild chest protocols,
 * and their callbacks either start the countdown or hand out the rewards and tear the chest down
 * through Clear. While counting down, Update is registered on GameTimer and ticks cdTime down once
 * per elapsed real second. It unregisters itself when cdTime reaches zero.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UniRx;
using UnityEngine;

public class UGCChestControl
{
    public RefcdBox ChestData;
    public int index;
    public ReactiveProperty<int> cdTime;//倒计时  掉线重连时需要从服务器获取
    public ReactiveProperty<UGCChestState> state;//状态  掉线重连时需要从服务器获取

    private IUGCMapInterface ugcMapInterface;
    UGCCardReceiveBiz cardReceiveBiz;

    private float time;

    System.DateTime oldDateTime;
    /// <summary>
    /// A chest whose countdown is running with zero seconds left starts as Opened. One with seconds
    /// left starts as InTheOpen and begins ticking at once. One not yet started starts as Closs,
    /// with the full countdown length from its RefcdBox row.
    /// </summary>
    public UGCChestControl(UGCTBSet _chest)
    {
        ChestData = RefcdBox.GetRefData(_chest._id);
        this.index = _chest._slot;
        if (_chest._cd_ing)
        {
            this.cdTime = new ReactiveProperty<int>((int)_chest._cd_tm);
            if (cdTime.Value == 0)
            {
                this.state = new ReactiveProperty<UGCChestState>(UGCChestState.Opened);
            }
            else
            {
                //此时需要初始化一个协程刷新倒计时
                this.state = new ReactiveProperty<UGCChestState>(UGCChestState.InTheOpen);
                // The timestamp must be set before Update is registered, because Update measures
                // elapsed time against it.
                oldDateTime = System.DateTime.Now;
                GameTimer.Instance.UpdateCallBack.Add(Update);
            }
        }
        else
        {
            this.state = new ReactiveProperty<UGCChestState>(UGCChestState.Closs);
            this.cdTime = new ReactiveProperty<int>(ChestData.cdTime);
        }

        this.ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
    }

    /// <summary>
    /// Drops the chest data first, so any Update call that still arrives does nothing. It then
    /// removes the chest from the map model and broadcasts both chest messages so listeners
    /// refresh.
    /// </summary>
    public void Clear()
    {
        ChestData = null;
        ugcMapInterface.RemoveUGCChest(this);
        // Update is only registered while counting down, and it unregisters itself on reaching
        // Opened, so it is removed only in the InTheOpen state.
        if (state.Value == UGCChestState.InTheOpen)
        {
            GameTimer.Instance.UpdateCallBack.Del(Update);
        }
        MsgSender.SendMsg(SendType.UGCChestStateChange);
        MsgSender.SendMsg(SendType.UGCChestOpened);
    }

    #region 业务逻辑
    /// <summary>
    /// 发送开始倒计时协议（打开宝箱倒计时或更新）
    /// </summary>
    public void Send_StartChestCountdown()
    {
        ProtoSender.Send_GuildSetTBCountdown((ushort)ChestData.ID, (byte)index, OnRecv_GuildSetTBCountdown);
    }

    /// <summary>
    /// 发送请求奖励协议
    /// </summary>
    public void Send_GetReward()
    {
        ProtoSender.Send_GuildTurnOnTB((ushort)ChestData.ID, (byte)index, OnRecv_GuildTurnOnTB);
    }

    /// <summary>
    /// 发送减少CD时间
    /// </summary>
    public void Send_ReduceCDTime()
    {
        
    }

    /// <summary>
    /// 发送快速开启协议
    /// </summary>
    public void Send_FastOpen()
    {
        // The diamond cost scales with the remaining time in 600-second blocks, rounded up. For
        // example, with 1250 seconds left the cost is ceil(2.08) = 3 times the UgcChestCostFix
        // value. This only checks locally, before the request is sent.
        if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < Mathf.CeilToInt(cdTime.Value / 600f) * RefGeneral.GetIntValue("UgcChestCostFix"))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondNotEnoughTip"));
            return;
        }
        ProtoSender.Send_GuildTBTurnOnRN((ushort)ChestData.ID, (byte)index, OnRecv_FastOpen);
    }

    #endregion

    #region 协议回调
    /// <summary>
    /// 回调 快速开启协议
    /// </summary>
    /// <param name="protoSend"></param>
    /// <param name="protoRecv"></param>
    private void OnRecv_FastOpen(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.GuildTBTurnOnRNOk://服务器边打开宝箱（如宝箱已打开则不计算）
                GuildTBTurnOnRNOk pResv = new GuildTBTurnOnRNOk();
                protoRecv.UnPack(pResv);
                DealwithChestReward(pResv._item_reward, pResv._ugc_card);
                // Only cdTime is zeroed here and the state stays InTheOpen, so Clear still finds
                // the state that tells it to unregister Update.
                cdTime.Value = 0;
                Singleton<UIWindowController>.Instance.CloseWindow("UGCChestWin");
                Clear();
                break;
            case InCodes.OpNg://此箱已删除
                CatDebugger.Log("消耗钻石快速开启宝箱 OpNg");
                break;
        }
    }

    /// <summary>
    /// 回调：减少CD时间
    /// </summary>
    /// <param name="protoSend"></param>
    /// <param name="protoRecv"></param>
    private void OnRecv_ReduceCDTime(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.GuildUgcBoxCDChangeNotify://宝箱CD时间变更通知
                GuildUgcBoxCDChangeNotify resv = new GuildUgcBoxCDChangeNotify();
                protoRecv.UnPack(resv);

                //发放助力好友宝箱奖励
                GetHelpReward();

                break;
            case InCodes.OpNg://此箱已删除
                CatDebugger.Log("加速好友宝箱 OpNg");
                break;
        }
    }

    /// <summary>
    /// Opens the item award window, adds the heroes and equipment to ItemManager, and adds each
    /// card to the local player's BoUGCItem. A card of type 1 goes in as a card, and any other type
    /// goes in as a global skill.
    /// </summary>
    private void DealwithChestReward(GainItemBatch _item_reward, List<UGCCard> _ugc_card)
    {
        //英雄、装备、物品
        AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz(_item_reward._hero_set, _item_reward._equip_set, _item_reward._item_set);
        // The card window is chained to the closing of the item award window, so the two reward
        // windows appear one after the other.
        awardReceiveBiz.AfterCloseWindownEvent += OpenCardAwardWindown;

        //怪物卡、技能卡
        cardReceiveBiz = new UGCCardReceiveBiz(_ugc_card);
        
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);

        Singleton<ItemManager>.Instance.AddHeroList(_item_reward._hero_set);
        Singleton<ItemManager>.Instance.AddEquipList(_item_reward._equip_set);

        for (int i = 0; i < _ugc_card.Count; i++)
        {
            if (_ugc_card[i]._type == 1)
            {
                ugcMapInterface.GetBoUGCItem(BoUGCItemType.ME).AddUGCItemCard(_ugc_card[i]._id, (int)_ugc_card[i]._quility);
            }
            else
            {
                ugcMapInterface.GetBoUGCItem(BoUGCItemType.ME).AddUGCItemGlobalSkill(_ugc_card[i]._id, (int)_ugc_card[i]._quility);
            }
        }
    }

    /// <summary>
    /// 回调：领取奖励
    /// </summary>
    /// <param name="protoSend"></param>
    /// <param name="protoRecv"></param>
    private void OnRecv_GuildTurnOnTB(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.GuildTurnOnTBOk://打开宝箱成功
                GuildTurnOnTBOk pResv = new GuildTurnOnTBOk();
                protoRecv.UnPack(pResv);

                DealwithChestReward(pResv._item_reward, pResv._ugc_card);
                Singleton<UIWindowController>.Instance.CloseWindow("UGCChestWin");
                Clear();
                break;
            case InCodes.OpNg:
                CatDebugger.Log("获取宝箱奖励 OpNg");
                break;
        }
    }

    private void OnRecv_GuildSetTBCountdown(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.MsgRemainTm://返回宝箱的剩余时间
                StartChestCountdown();
                Singleton<UIWindowController>.Instance.CloseWindow("UGCChestWin");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("开始宝箱冷却 OpNg");
                break;
        }
    }
    #endregion

    #region 工具方法
    /// <summary>
    /// 开启CD倒计时
    /// </summary>
    private void StartChestCountdown()
    {
        // Only a Closs chest may start counting. This keeps Update from being registered twice for
        // a chest that is already counting or already opened.
        if (state.Value != UGCChestState.Closs)
        {
            return;
        }
        cdTime.Value = ChestData.cdTime;
        state.Value = UGCChestState.InTheOpen;
        MsgSender.SendMsg(SendType.UGCChestStateChange);
        oldDateTime = System.DateTime.Now;
        GameTimer.Instance.UpdateCallBack.Add(Update);
    }

    public void GetHelpReward()
    {
    }

    /// <summary>
    /// Sums real wall-clock time since the previous call instead of using the passed delta, and
    /// consumes at most one second per call. For example, an accumulated 2.3 seconds drops cdTime
    /// by 1 and leaves 1.3 seconds for the next call.
    /// </summary>
    private void Update(float _delta)
    {
        if (ChestData != null)
        {
            if (state.Value == UGCChestState.InTheOpen)
            {
                time += (float)TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, oldDateTime);
                oldDateTime = DateTime.Now;

                if (time < 1f)
                {
                    return;
                }

                time -= 1;

                // The value is clamped at zero, so cdTime never goes negative even if it was
                // already zero.
                cdTime.Value = Mathf.Max(0, cdTime.Value - 1);

                if (cdTime.Value <= 0)
                {
                    this.state.Value = UGCChestState.Opened;
                    MsgSender.SendMsg(SendType.UGCChestStateChange);
                    // Removing the callback here is what lets Clear skip unregistering once the
                    // state is Opened.
                    GameTimer.Instance.UpdateCallBack.Del(Update);
                }
            }
        }
    }

    private void OpenCardAwardWindown()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCardReceiveWin", cardReceiveBiz);
    }
    #endregion
}
