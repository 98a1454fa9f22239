/*
 * Keeps the client-side state of the tower climb: stars and lock state for each tier, which
 * star-count rewards were claimed, the reset count and the daily reward lists. Each public request
 * method stores the caller's callback in the single requestCallBack field and sends a message
 * through LogicSession. The matching OnRecv handler unpacks the reply, updates the arrays, invokes
 * that callback with success or failure, then clears it. Init must run before any request or
 * handler, because it builds the tier array and the reward list and registers the reset
 * notification. The needRequestTowInfo and needQueryStarRewards flags let the query methods answer
 * true from cached data instead of calling the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

public class TowerModel:IPersistent, ITowerModel
{
	/// <summary>
	/// Indexed directly by tier id, which starts at 1. Slot 0 and slot topTier + 1 stay null, and
	/// every loop over the array skips null slots.
	/// </summary>
	private TowerTierInfo[] towerInfos;
	
    /// <summary>
    /// Keyed by star threshold and sorted in ascending order, so GetRewardInfoByIndex can map a
    /// list position to a threshold.
    /// </summary>
    private SortedList<int, StarRewardInfo> starRewardInfos;

	private ushort totalStars;

    /// <summary>
    /// Holds the callback of the most recent request only. A later request overwrites it before the
    /// earlier reply arrives.
    /// </summary>
    private Action<bool> requestCallBack;
		
	private int currentFightTowerId;
	
	/// <summary>
	/// After a progress reply this is the highest tier id in the reply, plus one when that is below
	/// topTier, so it points at the next open tier.
	/// </summary>
	private int maxProgressTowerId;//玩家爬塔进度 -- 曾经进度到达的最大已挑战塔层
	
	private List<OtherItem2> dailyRewardList;
	
	private List<OtherItem2> tomorrowRewardList;
	
	private int resetCount;

	private int topTier;

	private bool needRequestTowInfo = true;

	private bool needQueryStarRewards = true;

    /// <summary>
    /// The threshold sent with the last claim request. The claim reply marks this threshold as
    /// gained.
    /// </summary>
    private ushort pendingStarNum; 

    public TowerModel()
    {

    }

	public void Init()
	{
        // New instances are created on every call, so anything subscribed to earlier instances
        // stops receiving updates.
        TowerSweepFlag = new ReactiveProperty<bool>(false);
        TowerStarsRewardsFlag = new ReactiveProperty<bool>(false);

        topTier = RefTower.Tiers;
		
		// The tables are built only once, so calling Init again keeps the loaded progress.
		if(towerInfos == null)
		{
			// For example, topTier 30 gives a length of 32, with tiers 1 to 30 filled and created
			// locked with 0 stars.
			towerInfos = new TowerTierInfo[topTier + 2];
			for (int ip = 0; ip < topTier ; ip++)
			{
				int tier = ip + 1;
	            towerInfos[tier] = new TowerTierInfo();
				towerInfos[tier].id = (ushort)tier;
				towerInfos[tier].star = 0;
				towerInfos[tier].inLock = true;
	            towerInfos[tier].refTower = RefTower.GetRefdata(tier);
			}
		}
		
        if(starRewardInfos == null)
		{
            starRewardInfos = new SortedList<int, StarRewardInfo>();
            var starRewards = RefTowerStarReward.GetEnumerator();
			int index = 0;
            while (starRewards.MoveNext())
            {
                StarRewardInfo info = new StarRewardInfo();
                info.starNum = starRewards.Current.Id;
                info.gained = false;
                info.refTowerStarReward = starRewards.Current;
                // Two reward rows with the same Id would make SortedList.Add throw.
                starRewardInfos.Add(info.starNum, info);
				index ++;
            }
		}

        // The handler only marks the progress as stale; the next progress request then reloads it
        // from the server.
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
	}

    ~TowerModel()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }


    private void OnRecvResetNotify(ProtoRecv _protoRecv)
    {
        needRequestTowInfo = true;
    }

    /// <summary>
    /// Sets TowerStarsRewardsFlag to true when any threshold at or below totalStars is not yet
    /// gained. It walks from totalStars down to 1 and stops at the first unclaimed threshold. For
    /// example, with thresholds 10, 20 and 30, 25 stars, and 20 claimed: 20 gives false and the
    /// loop goes on, then 10 gives true and the loop stops. With 0 stars the loop does not run and
    /// the flag is false.
    /// </summary>
    void CheckStarRewardFlag()
    {
        bool flag = false;
        for (int k = totalStars; k > 0; --k)
        {
            if (starRewardInfos.ContainsKey(k))
            {
                flag = !starRewardInfos[k].gained;
                if (flag)
                {
                    break;
                }
            }
        }
        TowerStarsRewardsFlag.Value = flag;
    }
	
	#region Callback
	private void OnRecvTowerRequireReset(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.OpOk:
			// The clamp keeps the count from dropping below zero.
			resetCount = Mathf.Clamp(resetCount - 1, 0, Int32.MaxValue);
			// Clears stars tier by tier from the bottom and stops at the first locked tier. Tiers
			// above that tier keep their values.
			for (var i = 0; i < towerInfos.Length; i++)
			{
				if (towerInfos[i] != null)
				{
					if (towerInfos[i].inLock)
					{
						break;
					}
					
					towerInfos[i].star = 0;
				}
			}
			CatDebugger.Log("重置成功");
		break;
			
		case InCodes.OpNg:
			CatDebugger.Log("重置失败");
			r = false;
		break;
		default:
			GameMessage.TipsMessage("未处理 inCode", 200, 1);
			r = false;
		break;
		}
		
		if(requestCallBack != null)
            requestCallBack(r);
        // Clearing the callback means a later reply cannot call back a caller that has already
        // been answered.
        requestCallBack = null;
	}
	
	private void OnRecvTowerRequireSweep(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TowerRequireSweepOk:
			CatDebugger.Log("扫荡成功");

			TowerRequireSweepOk inCode = new TowerRequireSweepOk();
			_protoRecv.UnPack(inCode);
			// The same list instance is returned by GetTowerResulInfoList, so anyone holding it
			// sees the new contents.
			towerResulInfoList.Clear();
			for (var i = 0; i < towerInfos.Length; i++)
			{
				if (towerInfos[i] != null)
				{
					if (towerInfos[i].inLock)
					{
						break;
					}

					// Every unlocked tier takes its history star count as its current stars.
					towerInfos[i].star = towerInfos[i].historystar;
				}
			}
			for (int i = 0; i < inCode._res.Count; i++)
			{
				// Reads historystar after the loop above, so each result shows the star count that
				// the sweep restored.
				TowerResulInfo info = new TowerResulInfo(inCode._res[i]._tower_id, towerInfos[inCode._res[i]._tower_id].historystar, inCode._res[i]._rewards);
				towerResulInfoList.Add(info);
			}
		break;
			
		case InCodes.OpNg:
			CatDebugger.Log("扫荡失败");
			r = false;
		break;
		default:
			GameMessage.TipsMessage("未处理 inCode", 200, 1);
			r = false;
		break;
		}
		
		if(requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
	}

	private void OnRecvQueryTowerInfoNew(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TowerQueryProgress2Ok:
		{
			TowerQueryProgress2Ok inCode = new TowerQueryProgress2Ok();
			_protoRecv.UnPack(inCode);			
			// Only this progress reply updates resetCount; the other progress reply leaves it
			// unchanged.
			resetCount = inCode._reset_count;
			ushort totalStarCount = 0;
			// Reset first so the value reflects only this reply.
			maxProgressTowerId = 0;
			
			for (int i = 0; i < inCode._tower_set.Count; i++)
			{
				var pkg = inCode._tower_set[i];
				var tid = pkg._tower_id;
				if (tid > maxProgressTowerId)
				{
					maxProgressTowerId = tid;
				}
				// The server tower id is used as the array index directly. Null slots still count
				// toward the star total.
				var ti = towerInfos[tid];
				if (ti != null)
				{
					towerInfos[tid].star = pkg._star;
					towerInfos[tid].historystar = pkg._history_star;
					towerInfos[tid].inLock = false;
				}
				totalStarCount += pkg._star;
			}

			// Example: topTier 30 and a reply with tiers 1 to 5 gives 5, then 6, and tier 6 opens
			// with 0 stars. An empty reply opens tier 1. A reply that includes tier 30 leaves the
			// value at 30.
			if(maxProgressTowerId < topTier)
			{
				maxProgressTowerId++;
				if(maxProgressTowerId < towerInfos.Length && towerInfos[maxProgressTowerId] != null)
				{
					towerInfos[maxProgressTowerId].star = 0;
					towerInfos[maxProgressTowerId].inLock = false;
				}
			}
			
			totalStars = totalStarCount;
			CheckStarRewardFlag();
			// Marks the cache as fresh, so RequestTowerInfo answers without the network until a
			// reset notification or a fight win.
			needRequestTowInfo = false;
			
			if(maxProgressTowerId >= topTier)
			{
				CatDebugger.LogWarning("当前的进度的塔层已达最大层数!");
			}
		}
			break;
			
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TowerQueryProgress failure!", 200, 1);
			r = false;
		break;
		default:
			GameMessage.TipsMessage("未处理 inCode", 200, 1);
			r = false;
		break;
		}

        if (requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
	}
	
	private void OnRecvQueryTowerInfo(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TowerQueryProgressOk:
		{
			TowerQueryProgressOk inCode = new TowerQueryProgressOk();
			_protoRecv.UnPack(inCode);
			
			// Only this reply fills the daily and tomorrow lists, which GainDailyReward and
			// GetTomorrowRewardQuality read. Unlike the other progress reply, it neither sets
			// historystar nor touches resetCount.
			dailyRewardList = inCode._daily_rewards;
			tomorrowRewardList = inCode._tmr_rewards;
			
			ushort totalStarCount = 0;
			maxProgressTowerId = 0;
			
			for (int i = 0; i < inCode._tower_set.Count; i++)
			{
				var pkg = inCode._tower_set[i];
				var tid = pkg._tower_id;
				if (tid > maxProgressTowerId)
				{
					maxProgressTowerId = tid;
				}
				var ti =towerInfos[tid];
				if (ti != null)
				{
					towerInfos[tid].star = pkg._stars;
                    towerInfos[tid].inLock = false;
				}
				totalStarCount += pkg._stars;
			}

			if(maxProgressTowerId < topTier)
			{
				maxProgressTowerId++;
				if(maxProgressTowerId < towerInfos.Length && towerInfos[maxProgressTowerId] != null)
				{
					towerInfos[maxProgressTowerId].star = 0;
					towerInfos[maxProgressTowerId].inLock = false;
				}
			}
			
			totalStars = totalStarCount;
			CheckStarRewardFlag();
			needRequestTowInfo = false;
			
			if(maxProgressTowerId >= topTier)
			{
				CatDebugger.LogWarning("当前的进度的塔层已达最大层数!");
			}
		}
			break;
			
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TowerQueryProgress failure!", 200, 1);
			r = false;
		break;
		default:
			GameMessage.TipsMessage("未处理 inCode", 200, 1);
			r = false;
		break;
		}
		
		if(requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
	}
	
	private void OnRecvTowerBeginFight(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.OpOk:
			// Uses the tier id that TowerBeginFight stored when it sent the request.
			DungeonStage.LoadDungeon(RefTower.GetRefdata(currentFightTowerId).stageId);
            MsgSender.SendMsg(SendType.TowerFightBegin);
		break;
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TowerBeginFight failure!", 200, 1);
			r = false;
		break;
		default:
			GameMessage.TipsMessage("未处理 inCode", 200, 1);
			r = false;
		break;
		}
		
		if(requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
	}
	
	private void OnRecvTowerFightWin(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TowerFightWinOk2:
		{
			TowerFightWinOk2 inCode = new TowerFightWinOk2();
			_protoRecv.UnPack(inCode);
            BattleSettlementWinbiz biz = new BattleSettlementWinbiz(inCode);
            Singleton<UIWindowController>.Instance.OpenWindow("BattleSettlementWin", biz);
            // A win makes the cached progress stale, so the next progress request goes to the
            // server.
            needRequestTowInfo = true;
		}
		break;
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TowerFightWinOk failure!", 200, 1);
			r = false;
		break;
		default:
			GameMessage.TipsMessage(string.Format("未处理 inCode :{0}", _protoRecv.InCode), 200, 1);
			r = false;
		break;
		}
		
		if(requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
	}
	
	private void OnRecvTowerFightLose(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		var r = true;
		switch (_protoRecv.InCode)
		{
		// A loss reply changes no state; it only reports success or failure.
		case InCodes.OpOk:
		break;
		case InCodes.OpNg:
			r = false;
		break;
		default:
			GameMessage.TipsMessage("未处理 inCode", 200, 1);
			r = false;
		break;
		}
		
		if(requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
	
	}

    private void OnRecvTowerQueryStarRewards(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        var r = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.TowerQueryStarRewardsOk:
                TowerQueryStarRewardsOk inCode = new TowerQueryStarRewardsOk();
                _protoRecv.UnPack(inCode);

                // Marks each listed threshold as gained and ignores thresholds the table does not
                // have. TowerStarsRewardsFlag keeps its value until CheckStarRewardFlag runs again
                // from a progress reply or a claim.
                for (int i = 0; i < inCode._list.Count; ++i)
                {
                    int starNum = inCode._list[i];
                    if (starRewardInfos.ContainsKey(starNum))
                    {
                        starRewardInfos[starNum].gained = true;
                    }
                }
                needQueryStarRewards = false;
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerQueryStarRewards failure!", 200, 1);
                r = false;
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200, 1);
                r = false;
                break;
        }

        if (requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
    }

    private void OnRecvTowerQueryGainStarReward(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Starts as false here; only the success case sets it to true.
        var r = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.TowerQueryGainStarRewardOk:
                TowerQueryGainStarRewardOk inCode = new TowerQueryGainStarRewardOk();
                _protoRecv.UnPack(inCode);
                //Add Reward Window
                List<EquipInfo1> equipInfos = new List<EquipInfo1>();
                List<OtherItem2> otherItem2 = new List<OtherItem2>();
                otherItem2.AddRange(inCode._rewards);
                AwardReceiveBiz awardBiz = new AwardReceiveBiz(null, equipInfos, otherItem2, null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardBiz);
                
                if(equipInfos.Count > 0)
                    Singleton<ItemManager>.Instance.AddEquipList(equipInfos);
                // pendingStarNum was set by the latest TowerQueryGainStarReward call.
                if (starRewardInfos.ContainsKey(pendingStarNum))
                {
                    starRewardInfos[pendingStarNum].gained = true;
                }
                CheckStarRewardFlag();
                r = true;
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerQueryGainStarReward failure!", 200, 1);
                break;
            default:
                GameMessage.TipsMessage(string.Format("未处理 inCode :{0}", _protoRecv.InCode), 200, 1);
		        break;
        }

        if (requestCallBack != null)
            requestCallBack(r);
        requestCallBack = null;
    }
	
	#endregion

	public TowerTierInfo[] GetTowerTierInfos()
	{
		return towerInfos;
	}

    public StarRewardInfo GetRewardInfoByIndex(int _index)
    {
        // Returns null for any position outside the sorted keys. Position 0 is the lowest
        // threshold.
        if(_index < starRewardInfos.Keys.Count && _index >= 0)
        {
            int starNum = starRewardInfos.Keys[_index];
            return starRewardInfos[starNum];
        }
        return null;
    }

    
    public int GetMaxProgressTier()
	{
			
		return maxProgressTowerId;
	}
	
	/// <summary>
	/// 获取重置次数
	/// </summary>
	public int GetResetCount()
	{
		return resetCount;
	}
	
	
	/// <summary>
	/// 进度重置
	/// </summary>
	public void TowerRequireReset(Action<bool> _callBack)
	{
        requestCallBack = _callBack;
		
		var inCode = new TowerRequireReset() {};
        var proto = new ProtoSend(OutCodes.TowerRequireReset, MessageType.Request, 122, inCode, true);
        LogicSession.Instance.Send(proto, OnRecvTowerRequireReset);
	}

	/// <summary>
	/// 扫荡
	/// </summary>
	public void TowerRequireSweep(Action<bool> _callBack)
	{
        requestCallBack = _callBack;
		
		var inCode = new TowerRequireSweep() {};
        var proto = new ProtoSend(OutCodes.TowerRequireSweep, MessageType.Request, 122, inCode, true);
        LogicSession.Instance.Send(proto, OnRecvTowerRequireSweep);
	}

	/// <summary>
	/// 向服务器请求玩家的塔的进度信息
	/// </summary>
	public void RequestTowerInfo(Action<bool>  _callBack)
	{
		// Sends a request only when the data is stale. Otherwise it calls back true right away and
		// leaves requestCallBack untouched. A null callback is allowed.
		if(needRequestTowInfo)
		{
            requestCallBack = _callBack;
		
			var inCode = new TowerQueryProgress2(){};
	        var proto = new ProtoSend(OutCodes.TowerQueryProgress2, MessageType.Request, 122, inCode, true);
            LogicSession.Instance.Send(proto, OnRecvQueryTowerInfoNew);
		}
		else if(_callBack != null)
		{
            _callBack(true);
		}

	}
	
	
	public void RequestTowerInfoNew(Action<bool>  _callBack)
	{
		// Also goes to the server when the daily list has never been loaded, since only this reply
		// fills that list.
		if(needRequestTowInfo || dailyRewardList == null)
		{
            requestCallBack = _callBack;

            var inCode = new TowerQueryProgress() { };
            var proto = new ProtoSend(OutCodes.TowerQueryProgress, MessageType.Request, 122, inCode, true);
            LogicSession.Instance.Send(proto, OnRecvQueryTowerInfo);
		}
		else if(_callBack != null)
		{
            _callBack(true);
		}

	}
	
	/// <summary>
	/// Returns the quantity of the first daily entry and sets it to zero, so a second call returns
	/// 0. Needs a successful RequestTowerInfoNew first, because the list is null until then.
	/// </summary>
	public int GainDailyReward()
	{
		int res = 0;
		if(dailyRewardList.Count > 0)
		{
			res = (int)dailyRewardList[0]._quantity;
			dailyRewardList[0]._quantity = 0;
		}
		
		return res;
	}
	
	public int GetTomorrowRewardQuality()
	{
		// Reads only the first entry and, like GainDailyReward, needs the list to have been
		// loaded.
		if(tomorrowRewardList.Count > 0)
		{
			return (int)tomorrowRewardList[0]._quantity;
		}
		
		return 0;
	}
	
	/// <summary>
	/// _towerId (1 based)
	/// </summary>
	public void TowerBeginFight(byte _towerId, Action<bool> _callBack = null)
	{
        requestCallBack = _callBack;
		
		var inCode = new TowerBeginFight(){};
		inCode._tower_id = _towerId;
		// Stored so that OnRecvTowerBeginFight can load the stage of this tier.
		currentFightTowerId = _towerId;
        var proto = new ProtoSend(OutCodes.TowerBeginFight, MessageType.Request, 122, inCode, true);
		CatDebugger.Log(string.Format("发送爬塔请求 {0}", _towerId));
        LogicSession.Instance.Send(proto, OnRecvTowerBeginFight);
	}
	
	/// <summary>
	/// 战斗胜利
	/// </summary>
	public void TowerFightWin(byte _stars, Action<bool> _callBack, List<PlayerBattleData> _battleData)
	{
        requestCallBack = _callBack;
		
		var inCode = new TowerFightWin2(){};
		inCode._stars = _stars;
		
		// The record holds up to three "actorId,damage" pairs joined by ';'. For example, (101,
		// 500) and (102, 300) give "101,500;102,300". With an empty list the loop does not run.
		int recordCount = Mathf.Min(_battleData.Count, 3);
		for (int i = 1; i <= recordCount; i++)
		{
			inCode._record = inCode._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
			if (i != recordCount)
			{
				inCode._record += ";";
			}
		}
        CatDebugger.LogWarning("战斗数据 : " + inCode._record);
		
        var proto = new ProtoSend(OutCodes.TowerFightWin2, MessageType.Request, 122, inCode, true);
        LogicSession.Instance.Send(proto, OnRecvTowerFightWin);
	}
	
	/// <summary>
	/// 战斗失败
	/// </summary>
	public void TowerFightLose(Action<bool> _callBack, List<PlayerBattleData> _battleData)
	{
        requestCallBack = _callBack;
		
		var inCode = new TowerFightLose2(){};
		int recordCount = Mathf.Min(_battleData.Count, 3);
		for (int i = 1; i <= recordCount; i++)
		{
			inCode._record = inCode._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
			if (i != recordCount)
			{
				inCode._record += ";";
			}
		}
        CatDebugger.LogWarning("战斗数据 : " + inCode._record);
		
        var proto = new ProtoSend(OutCodes.TowerFightLose2, MessageType.Request, 122, inCode, true);
        LogicSession.Instance.Send(proto, OnRecvTowerFightLose);
	}

    public void TowerQueryStarRewards(Action<bool> _callBack)
    {
        if (needQueryStarRewards)
        {
            requestCallBack = _callBack;

            var inCode = new TowerQueryStarRewards() { };
            var proto = new ProtoSend(OutCodes.TowerQueryStarRewards, MessageType.Request, 122, inCode, true);
            LogicSession.Instance.Send(proto, OnRecvTowerQueryStarRewards);
        }
        else if (_callBack != null)
        {
            _callBack(true);
        }
    }

    public void TowerQueryGainStarReward(ushort _star, Action<bool> _callBack)
    {
        requestCallBack = _callBack;

        var inCode = new TowerQueryGainStarReward() { };
        inCode._stars = _star;

        var proto = new ProtoSend(OutCodes.TowerQueryGainStarReward, MessageType.Request, 122, inCode, true);
        // Set before sending, so the reply handler knows which threshold to mark as gained.
        pendingStarNum = _star;
        LogicSession.Instance.Send(proto, OnRecvTowerQueryGainStarReward);
    }

	public int GetCurrentFightTowerId()
	{
		return currentFightTowerId;
	}

    #region TowerModelForIPersistent

    public ReactiveProperty<bool> TowerSweepFlag
    {
        get;
        private set;
    }

    public ReactiveProperty<bool> TowerStarsRewardsFlag
    {
        get;
        private set;
    }

	/// <summary>
	/// Created once and refilled in place by the sweep handler.
	/// </summary>
	private List<TowerResulInfo> towerResulInfoList = new List<TowerResulInfo>();

    public List<TowerResulInfo> GetTowerResulInfoList()
    {
        return towerResulInfoList;
    }

    public ushort TotalStars
    {
        get { return totalStars; }
        private set
        {
            if (totalStars != value)
            {
                totalStars = value;
            }
        }
    }
    #endregion
}
