/*
 * Drives gold and diamond hero draws for one LuckDrawData. It mirrors that data's counters and
 * free flags into reactive properties for the UI, checks currency before paid draws, and sends
 * requests through an ILuckDrawNetwork fetched lazily from PersistentMgr. Each accepted request
 * sets isServerQuiring, which blocks any further draw until the matching callback clears it.
 * Callbacks update the counters and hand the rewards and this object to LuckDrawBehaviorMgr. They
 * then start LuckDrawStateMachine with the draw type and whether it was a single draw.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class LuckDrawBiz : CatBizBase
{
    ILuckDrawNetwork m_LuckDrawNetWork;

    private ILuckDrawNetwork luckDrawNetWork
    {
       // A null lookup result is not cached, because ?? retries the lookup on the next access; a
       // non-null result is reused for the life of the object.
       get { return m_LuckDrawNetWork ?? (m_LuckDrawNetWork = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawNetwork>()); }
    }

    public LuckDrawBiz(LuckDrawData _data)
    {
        this.luckDrawData = _data;
        this.buildingType = BuildingType.HeroHall;

        // Reactive copies are seeded from the data's current values. Later changes to
        // LuckDrawData's plain int fields don't reach them, so the callbacks below push updates by
        // hand.
        this.goldOnceLuckDrawTotal = new UniRx.ReactiveProperty<int>(this.luckDrawData.GoldOnceLuckDrawTotal);
        this.diaOnceLuckDrawTotal = new UniRx.ReactiveProperty<int>(this.luckDrawData.DiaOnceLuckDrawTotal);
        this.isGoldFree = new UniRx.ReactiveProperty<bool>(this.luckDrawData.IsGoldFree.Value);
        this.isDiamondFree = new UniRx.ReactiveProperty<bool>(this.luckDrawData.IsDiaFree.Value);
        // Remaining free gold draws today is 5 minus the used count; with TodayFreeGold at 2 this
        // starts at 3. The 5 matches the limit in LuckDrawData's GoldDrawFreeRemainTime setter.
        this.glodLukDrawFreeTimes = new UniRx.ReactiveProperty<int>(5 - this.luckDrawData.TodayFreeGold);

        this.isServerQuiring = false;

        // UniRx's ReactiveProperty pushes its current value on subscribe, so these handlers run
        // once here and again on every later change to the data's flags.
        this.luckDrawData.IsGoldFree.Subscribe((x) => OnGoldFreeChange(x));
        this.luckDrawData.IsDiaFree.Subscribe((x) => OnDiaFreeChange(x));
    }

    //----------------------------------属性相关---------------------------------
    public BuildingType buildingType { get; private set; }
    public LuckDrawData luckDrawData { get; private set; }

    /// <summary>
    /// 标记等待服务器返回。
    /// </summary>
    public bool isServerQuiring { get; private set; }

    /// <summary>
    /// 下一次免费金币抽卡剩余时间
    /// </summary>
    public float nextGoldLuckDrawFreeSurplusTime
    {
        get { return this.luckDrawData.GoldDrawFreeRemainTime; }
    }

    /// <summary>
    /// 下一次免费钻石抽卡剩余时间
    /// </summary>
    public float nextDiaLuckDrawFreeSurplusTime
    {
        get { return this.luckDrawData.DiaDrawFreeRemainTime; }
    }


    public UniRx.ReactiveProperty<bool> isGoldFree { get; private set; }
    public UniRx.ReactiveProperty<bool> isDiamondFree { get; private set; }
    public UniRx.ReactiveProperty<int> glodLukDrawFreeTimes { get; private set; }
    public UniRx.ReactiveProperty<int> goldOnceLuckDrawTotal { get; private set; }
    public UniRx.ReactiveProperty<int> diaOnceLuckDrawTotal { get; private set; }
    public bool IsNeverCostDiamondToLuckDraw()
    {
        // Only paid diamond draws are counted, added by LuckDrawModel on each successful response,
        // so a player never charged diamonds reads 0 and gets true.
        return luckDrawData.diamondLuckdrawTimes < 1;
    }
    /// <summary>
    /// Returns true only when a request was sent. _times must be 1 or 10; any other value falls
    /// through the switch and returns false with nothing sent. A failed currency check shows the
    /// gold purchase tip and returns false.
    /// </summary>
    public bool GoldLuckDraw(int _times, bool _isFree)
    {
        //正在等待服务器回复状态不能请求抽卡
        if(isServerQuiring)
        {
            return false;
        }
        // The row fetched with 1 is checked against gold: itemNum for a single draw and tenCost
        // for ten.
        RefLuckDraw data = RefLuckDraw.GetRefData(1);

        bool isLuckDraw = false;

        switch (_times)
        {
            case 1:
                if (_isFree)
                {
                    isLuckDraw = true;
                    // A free draw skips the currency check; whether a free draw is available is
                    // decided by the caller, for example from isGoldFree.
                    luckDrawNetWork.Send_DrawHero(1, 1, true, GoldLuckDrawOnceFreeCallBack);
                    isServerQuiring = true;
                }
                else
                {
                    if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) < data.itemNum)
                    {
                        isLuckDraw = false;
                        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Gold);
                    }
                    else
                    {
                        isLuckDraw = true;
                        luckDrawNetWork.Send_DrawHero(1, 1, false, GoldLuckDrawOnceCallBack);
                        isServerQuiring = true;
                    }
                }
                break;
            // Ten draws are always sent as paid, and _isFree is ignored.
            case 10:
                if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) < data.tenCost)
                {
                    isLuckDraw = false;
                    Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Gold);
                }
                else
                {
                    isLuckDraw = true;
                    luckDrawNetWork.Send_DrawHero(1, 10, false, GoldLuckDrawTensCallBack);
                    isServerQuiring = true;
                }
                break;
        }
        return isLuckDraw;
    }
    /// <summary>
    /// Mirrors GoldLuckDraw, using type 2, the diamond balance, the diamond purchase tip and the
    /// diamond callbacks.
    /// </summary>
    public bool DiamondLuckDraw(int _times, bool _isFree)
    {
        if (isServerQuiring) return false;

        RefLuckDraw data = RefLuckDraw.GetRefData(2);

        bool isLuckDraw = false;

        switch (_times)
        {
            case 1:
                if (_isFree)
                {
                    isLuckDraw = true;
                    luckDrawNetWork.Send_DrawHero(2, 1, true, DiamondLuckDrawOnceFreeCallBack);

                    isServerQuiring = true;
                }
                else
                {
                    if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < data.itemNum)
                    {
                        isLuckDraw = false;
                        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
                    }
                    else
                    {
                        isLuckDraw = true;
                        luckDrawNetWork.Send_DrawHero(2, 1, false, DiamondLuckDrawOnceCallBack);

                        isServerQuiring = true;
                    }
                }
                break;
            case 10:
                if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < data.tenCost)
                {
                    isLuckDraw = false;
                    Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
                }
                else
                {
                    isLuckDraw = true;
                    luckDrawNetWork.Send_DrawHero(2, 10, false, DiamondLuckDrawTensCallBack);

                    isServerQuiring = true;
                }
                break;
        }

        return isLuckDraw;
    }
    //请求返回回调。
    void GoldLuckDrawOnceFreeCallBack(List<LuckDrawResultInfo> _item_set)
    {
        // The count is raised before the timer is reset, so the GoldDrawFreeRemainTime setter sees
        // the new count. After the fifth free draw, IsGoldFree stays false even once the timer
        // reaches zero.
        luckDrawData.TodayFreeGold++;
        luckDrawData.GoldOnceLuckDrawTotal++;
        // Any value above 0.00001 makes the setter set IsGoldFree to false, which reaches
        // isGoldFree through the constructor's subscription.
        luckDrawData.GoldDrawFreeRemainTime = 300f;
        // Decremented here rather than recomputed; it stays equal to 5 minus TodayFreeGold because
        // both move by one.
        glodLukDrawFreeTimes.Value -= 1;
        goldOnceLuckDrawTotal.Value = luckDrawData.GoldOnceLuckDrawTotal;
        // Cleared before the hand-off, so a repeat draw requested from the result screen isn't
        // rejected as pending.
        isServerQuiring = false;
        Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;

        // The second argument is true for every single-draw callback and false for both ten-draw
        // callbacks. Without a state machine the result is stored but nothing is shown.
        if (LuckDrawStateMachine.Instance != null)
            LuckDrawStateMachine.Instance.BeginLuckDraw(LuckDrawType.gold, true);
    }
    void GoldLuckDrawOnceCallBack(List<LuckDrawResultInfo> _item_set)
    {
        luckDrawData.GoldOnceLuckDrawTotal++;

        goldOnceLuckDrawTotal.Value = luckDrawData.GoldOnceLuckDrawTotal;

        isServerQuiring = false;

        Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;

        if (LuckDrawStateMachine.Instance != null)
            LuckDrawStateMachine.Instance.BeginLuckDraw(LuckDrawType.gold, true);
    }
    /// <summary>
    /// Ten-draw callbacks leave the single-draw totals and the free timers unchanged.
    /// </summary>
    void GoldLuckDrawTensCallBack(List<LuckDrawResultInfo> _item_set)
    {
        isServerQuiring = false;

        Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;

        if (LuckDrawStateMachine.Instance != null)
            LuckDrawStateMachine.Instance.BeginLuckDraw(LuckDrawType.gold, false);
    }
    void DiamondLuckDrawOnceFreeCallBack(List<LuckDrawResultInfo> _item_set)
    {
        // The diamond cooldown is SummonCd times 3600; with SummonCd at 2 the timer becomes 7200
        // and the setter clears IsDiaFree.
        luckDrawData.DiaDrawFreeRemainTime = RefGeneral.GetIntValue("SummonCd") * 3600.0f;
        luckDrawData.DiaOnceLuckDrawTotal++;

        diaOnceLuckDrawTotal.Value = luckDrawData.DiaOnceLuckDrawTotal;

        isServerQuiring = false;

        Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
        Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;

        // Diamond draws use the activity animation while MainStage.IsNotifyNewHero is set, and the
        // diamond one otherwise.
        if (LuckDrawStateMachine.Instance != null)
            LuckDrawStateMachine.Instance.BeginLuckDraw(IsActivityLuckyDraw() ? LuckDrawType.activity : LuckDrawType.diamond, true);

    }
    void DiamondLuckDrawOnceCallBack(List<LuckDrawResultInfo> _item_set)
    {
        luckDrawData.DiaOnceLuckDrawTotal++;

        diaOnceLuckDrawTotal.Value = luckDrawData.DiaOnceLuckDrawTotal;

        isServerQuiring = false;

        Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
        if (LuckDrawStateMachine.Instance != null)
            LuckDrawStateMachine.Instance.BeginLuckDraw(IsActivityLuckyDraw() ? LuckDrawType.activity : LuckDrawType.diamond, true);

    }
    void DiamondLuckDrawTensCallBack(List<LuckDrawResultInfo> _item_set)
    {
        isServerQuiring = false;
        Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
        if (LuckDrawStateMachine.Instance != null)
            LuckDrawStateMachine.Instance.BeginLuckDraw(IsActivityLuckyDraw() ? LuckDrawType.activity : LuckDrawType.diamond, false);
    }

    /// <summary>
    /// 判断抽卡是否需要播放活动的召唤动画
    /// </summary>
    bool IsActivityLuckyDraw()
    {
        return MainStage.IsNotifyNewHero;
    }

    /// <summary>
    /// Subscription targets that copy the data's free flags into this object's reactive properties.
    /// </summary>
    void OnGoldFreeChange(bool _value)
    {
        isGoldFree.Value = _value;
    }

    void OnDiaFreeChange(bool _value)
    {
        isDiamondFree.Value = _value;
    }
}
