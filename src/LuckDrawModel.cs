/*
 * Holds the client's draw state and exchanges it with the server. LuckDrawData keeps counters
 * parsed from login data plus two free timers whose setters recompute IsGoldFree and IsDiaFree.
 * LuckDrawModel sends draw requests and keeps the caller's callback in a single slot. On success
 * it turns the server's rewards into LuckDrawResultInfo entries, calls that callback, then adds
 * the heroes and equipment. A reset notification, registered in Init, clears the free counters and
 * timers.
 */
using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 抽卡数据。
/// </summary>
public class LuckDrawData
{
    public int GoldTenTms;
    public int GoldOnceLuckDrawTotal;
    public int DiaTenTms;
    public int DiaOnceLuckDrawTotal;
    //今天剩余免费次数。
    public int TodayFreeGold;
    //剩余积分
    public int RemainPoint;
    float goldDrawFreeRemainTime;
    float diaDrawFreeRemainTime;

    public LuckDrawData()
    {
        // Both flags start true until timer data arrives through the setters.
        IsGoldFree = new UniRx.ReactiveProperty<bool>(true);
        IsDiaFree = new UniRx.ReactiveProperty<bool>(true);
        diamondLuckdrawTimes = 0;
    }

    /// <summary>
    /// 钻石抽卡次数
    /// </summary>
    public int diamondLuckdrawTimes { get; set; }

    /// <summary>
    /// 免费抽卡时间。
    /// </summary>
    public float GoldDrawFreeRemainTime
    {
        get { return goldDrawFreeRemainTime; }
        // Gold is free only while the timer is below 0.00001 and fewer than 5 free draws were used
        // today; at 0 seconds with TodayFreeGold at 5 the flag is false.
        set
        {
            goldDrawFreeRemainTime = value;
            //检测IsGoldFree，今日次数用完了，IsGoldFree仍为true
            IsGoldFree.Value = (goldDrawFreeRemainTime < 0.00001f && TodayFreeGold < 5);
        }
    }
    public float DiaDrawFreeRemainTime
    {
        get { return diaDrawFreeRemainTime; }
        set
        {
            diaDrawFreeRemainTime = value;
            // Diamond has no daily limit here; only the timer decides.
            IsDiaFree.Value = (diaDrawFreeRemainTime < 0.00001f);
        }
    }

    public UniRx.ReactiveProperty<bool> IsGoldFree { get; private set; }
    public UniRx.ReactiveProperty<bool> IsDiaFree { get; private set; }

    public void ResetFree()
    {
        // This clears the used count and also sets IsGoldFree to true directly, so the UI
        // shows gold as free, matching the setter rule.
        TodayFreeGold = 0;
        // The backing fields are written directly, so the setters' checks don't run. The flags are
        // set explicitly afterwards, so subscribers still see each change.
        goldDrawFreeRemainTime = 0;
        diaDrawFreeRemainTime = 0f;
        IsGoldFree.Value = true;
        IsDiaFree.Value = true;
    }
}

/// <summary>
/// 抽卡模型
/// </summary>
public class LuckDrawModel : ILuckDrawNetwork,ILuckDrawData, IPersistent
{
    /// <summary>
    /// A single slot: each Send_DrawHero replaces it, so the latest caller receives the next
    /// successful response.
    /// </summary>
    Action<List<LuckDrawResultInfo>> luckDrawCallBack;
    LuckDrawData luckDrawData = new LuckDrawData();

    public void Init()
    {
        NetClient.LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    /// <summary>
    /// 获取抽卡数据。
    /// </summary>
    public LuckDrawData GetLuckDrawData()
    {
        return luckDrawData;
    }

    /// <summary>
    /// 设置钻石抽卡次数
    /// </summary>
    public void SetDiamondLuckdrawCount(int _count)
    {
        luckDrawData.diamondLuckdrawTimes = _count;
    }

    /// <summary>
    /// 服务器方面。
    /// </summary>
    public void Send_DrawHero(byte _etype, byte _times, bool _free, Action<List<LuckDrawResultInfo>> _callBack)
    {
        luckDrawCallBack = _callBack;
        ProtoSender.Send_DrawHero(_etype, _times, _free, LuckDrawCallBack);
    }


    /// <summary>
    /// 获取抽奖次数。
    /// </summary>
    public void AddLuckDrawBaseData(string _infoString)
    {
        // A null or empty string leaves the data unchanged. Field 0 is skipped and fields 1 to 6
        // fill the counters, so fewer than 7 parts throws IndexOutOfRangeException and a
        // non-number throws FormatException.
        if(string.IsNullOrEmpty(_infoString) == false)
        {
            string[] strArray = _infoString.Split(',');

            luckDrawData.GoldTenTms = int.Parse(strArray[1]);
            luckDrawData.GoldOnceLuckDrawTotal = int.Parse(strArray[2]);
            luckDrawData.DiaTenTms = int.Parse(strArray[3]);
            luckDrawData.DiaOnceLuckDrawTotal = int.Parse(strArray[4]);
            luckDrawData.TodayFreeGold = int.Parse(strArray[5]);
            luckDrawData.RemainPoint = int.Parse(strArray[6]);
        }
    }

    //计时器数据初始化赋值，时间没有更新。
    public void AddLuckDrawTimerData(List<MsgRemainTime> _timerList)
    {
        // Each value goes through the setters, so the free flags are recomputed. The gold setter
        // reads TodayFreeGold, so AddLuckDrawBaseData should run first. Other timer types are
        // ignored.
        for(int i = 0;i < _timerList.Count; i++)
        {
            switch(_timerList[i]._etype)
            {
                case (byte)PlayerTimerType.GoldDrawFree:

                    luckDrawData.GoldDrawFreeRemainTime = (int)_timerList[i]._remain_tm;

                    break;
                case (byte)PlayerTimerType.DiaDrawFree:

                    luckDrawData.DiaDrawFreeRemainTime = (int)_timerList[i]._remain_tm;

                    break;
            }
        }
    }

    //================================================================
    void LuckDrawCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            // A rejected draw only logs; the stored callback is not called.
            case InCodes.OpNg:
                CatDebugger.Log("召唤失败！");
                break;
            case InCodes.DrawHeroOk:
                DrawHeroOk drawHeroOk = new DrawHeroOk();
                _protoRecv.UnPack(drawHeroOk);
                GainItemBatch gainItem = drawHeroOk._final_rewards;
				
                DrawHero drawHero = _protoSend.ProtoBody as DrawHero;
                // Only paid diamond draws are counted; a paid ten-draw adds 10.
                if(drawHero._free == false && drawHero._etype == 2)
                {
                    luckDrawData.diamondLuckdrawTimes += drawHero._times;
                }

                OtherItem2 m_otherItem2 = null;
                RefUniformItem m_RefUniformItem = null;
                RefCard card = null;

                List<LuckDrawResultInfo> otherItem = new List<LuckDrawResultInfo>();
                List<int> cardIdList = new List<int>();
                
                for (int i = 0; i < drawHeroOk._original_rewards.Count; i++)
                {
                    m_otherItem2 = drawHeroOk._original_rewards[i];
                    m_RefUniformItem = RefUniformItem.GetRefdata(m_otherItem2._item_id);

                    // Declared without new and filled field by field, so it is a value type, and
                    // each Add stores a separate copy.
                    LuckDrawResultInfo m_LuckDrawResultInfo;

                    if (m_RefUniformItem.ItemType == ItemType.Card)
                    {
                        card = RefCard.GetRefData(m_otherItem2._item_id);
                        var isActive = HeroModule.BizHero.IsHeroActived(card.ActorID);
                        // A card counts as owned if its hero was active before this draw or an
                        // earlier card in the same batch had the same actor. Two cards for one new
                        // hero give false, then true.
                        if (isActive || cardIdList.Contains(card.ActorID))
                            m_LuckDrawResultInfo.IsHeroActived = true;
                        else
                            m_LuckDrawResultInfo.IsHeroActived = false;
                        cardIdList.Add(card.ActorID);
                    }
                    else
                    {
                        m_LuckDrawResultInfo.IsHeroActived = false;
                    }
             
                    m_LuckDrawResultInfo.ItemId = m_otherItem2._item_id;
                    m_LuckDrawResultInfo.Count = (int)m_otherItem2._quantity;
                    otherItem.Add(m_LuckDrawResultInfo);
                }
                // ItemManager receives the final rewards only after the callback has run.
                if(luckDrawCallBack != null)
                {
                    luckDrawCallBack(otherItem);
                }

                Singleton<ItemManager>.Instance.AddHeroList(gainItem._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(gainItem._equip_set);

                break;
        }

    }
    void OnRecvResetNotify(NetClient.ProtoRecv _protoRecv) {
        luckDrawData.ResetFree();
	}
}
