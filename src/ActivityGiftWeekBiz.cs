/*
 * Keeps client state for a seven-day activity whose days each hold one or more activities (tabs)
 * with reward tasks and a discounted gift. Requests go out through ProtoSender, and each response
 * handler fills the caches (OpenServerActivityDataDict, HalfDataDict). Each handler also clears
 * bits in two per-day bitmasks that drive a red indicator. The requested ids and indexes, and one
 * pending callback per request type, sit in fields that each new request overwrites, so every
 * response is applied to the most recent request of its kind. Construction immediately queries the
 * current day's first tab, and the window opens only when that query succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetClient;
using LitJson;

/// <summary>
/// Created from the initial activity JSON, then passed as the data object of the
/// "ActivityGiftWeekWin" window.
/// </summary>
public class ActivityGiftWeekBiz : CatBizBase
{
    #region 数据项
    //结束时间
    public int endTime ;
    //当前天数
    public int curDay;
    //7标志
    public int sevenDayFlag;
    //7折标志
    public int sevenHalfFlag;
    //活动是否结束
    public bool activityIsEnd;
    #endregion


    #region 数据体
    
    /// <summary>
    /// One entry per day in the order the server sent them, so a list index is a day index.
    /// </summary>
    public List<OpenServerActivityDayData> openServerActivityDayDataList = new List<OpenServerActivityDayData>();
    /// <summary>
    /// Keyed by activity id; each successful query replaces the entry with freshly sorted tasks.
    /// </summary>
    public Dictionary<int, OpenServerActivityData> OpenServerActivityDataDict = new Dictionary<int, OpenServerActivityData>();
    /// <summary>
    /// Keyed by the day number sent to the server (day index + 1), not by the day index.
    /// </summary>
    public Dictionary<int,OpenServiceActivityQueryHalfJsonData> HalfDataDict = new Dictionary<int, OpenServiceActivityQueryHalfJsonData>();
    #endregion
    #region public 方法
    public ActivityGiftWeekBiz(OpenServiceActivityJsonData _data)
    {
        sevenDayFlag = _data._f;
        curDay = _data._d;
        endTime = _data._t;
        sevenHalfFlag = _data._h;
        // _data._a is nested: the outer list runs per day and the inner list per activity, giving
        // each id its matching f flag.
        for (int i = 0; i < _data._a.Count; i++)
        {
            OpenServerActivityDayData openServerActivityDayData = new OpenServerActivityDayData();
            for (int j = 0; j < _data._a[i].Count; j++)
            {
                openServerActivityDayData.ActivityIdList.Add(_data._a[i][j].id);
                openServerActivityDayData.f.Add(_data._a[i][j].f);
            }
            openServerActivityDayDataList.Add(openServerActivityDayData);
        }             
        // Sends a network request from inside the constructor; if that response fails, the window
        // is never opened.
        RequestRecommendTable();
        
    }

    /// <summary>
    /// 请求最新默认数据
    /// </summary>
    private void RequestRecommendTable()
    {
        // curDay must lie between 1 and the number of days, and that day must have at least one
        // activity, or the indexing throws.
        int _dayIndex = curDay - 1;
        int _tableIndex = 0;
        RequestOpenServerActivityData(_dayIndex, _tableIndex, openServerActivityDayDataList[_dayIndex].ActivityIdList[_tableIndex], (a, b) =>
        {
            // The day and tab indexes passed back to the callback are ignored here; the window
            // gets this object itself.
            Singleton<UIWindowController>.Instance.OpenWindow("ActivityGiftWeekWin", this);
        });
    }

    /// <summary>
    /// 重新排序任务数据
    /// </summary>
    private void ReSortingOpenServerTaskData(List<OpenServerTaskData> _list)
    {
        // Builds a new order in three passes: claimable first, then not yet claimable, then
        // claimed, keeping the original order within each group; tasks with any other status value
        // are dropped.
        List<OpenServerTaskData> TempList = new List<OpenServerTaskData>();
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].s == (int)TaskStatus.CanReward)
            {
                TempList.Add(_list[i]);
            }

        }
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].s == (int)TaskStatus.NotReward)
            {
                TempList.Add(_list[i]);
            }

        }
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].s == (int)TaskStatus.Rewarded)
            {
                TempList.Add(_list[i]);
            }

        }
        // The list is refilled in place so that the dictionary entry and any caller holding this
        // list see the new order.
        _list.Clear();
        _list.AddRange(TempList);
    }

    /// <summary>
    /// 请求开服数据
    /// </summary>
    public void RequestOpenServerActivityData(int _dayIndex, int _tableIndex, int _activityId, Action<int, int> _callBack)
    {
        if (activityIsEnd)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return;
        }
        // Only one query callback is kept, so if a second query is sent before the first reply,
        // the first callback is lost and both replies use the latest indexes.
        RequestOpenServerActivityDataCallBack = _callBack;
        activityId = _activityId;
        dayIndex = _dayIndex;
        tableIndex = _tableIndex;
        ProtoSender.Send_OpenServiceActivityQuery("OpenService", "Query", _activityId, OnResp_OpenServiceActivityQuery);
    }

    /// <summary>
    /// 领取任务奖励
    /// </summary>
    public void GetTaskRaward(int _taskId, int _activityId, Action _callBack)
    {
        if (activityIsEnd)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return;
        }
        GetTaskRawardCallBack = _callBack;
        // taskId and activityId are kept so the response can find the task to mark as claimed.
        taskId = _taskId;
        activityId = _activityId;
        ProtoSender.Send_OpenServiceActivityGain(_taskId, OnResp_OpenServiceActivityGain);
    }

    /// <summary>
    /// 请求折扣的天数
    /// </summary>
    /// <param name="_dayIndex">Day index.</param>
    /// <param name="_callBack">Call back.</param>
    public void RequestHalfData(int _dayIndex, Action<int> _callBack)
    {
        RequestHalfDataCallBack = _callBack;
        dayIndex = _dayIndex;
		// The server counts days from 1, hence _dayIndex+1; the reply is stored under the same
		// number.
		ProtoSender.Send_OpenServiceActivityQueryHalf(_dayIndex+1, OnResp_OpenServiceActivityQueryHalf);
    }

    /// <summary>
    /// 获取七折礼包
    /// </summary>
    /// <param name="_dayIndex">Day index.</param>
    /// <param name="_callBack">Call back.</param>
    public void GetHalfGift(int _dayIndex, Action _callBack)
    {
        if (activityIsEnd)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return;
        }
        GetHalfGiftCallBack = _callBack;
        dayIndex = _dayIndex;
        // As with the half-price query, the day is sent as dayIndex + 1.
        ProtoSender.Send_OpenServiceActivityBuy(_dayIndex + 1, OnResp_OpenServiceActivityBuy);
    }

    /// <summary>
    /// 时间到活动结束
    /// </summary>
    public void OnTimeOver()
    {
        activityIsEnd = true;
    }
    #endregion

    #region 服务器反馈数据接口
    /// <summary>
    /// Handles the discounted-gift query, caching the result for the day held in dayIndex and
    /// notifying the caller only on "OpOk".
    /// </summary>
    private void OnResp_OpenServiceActivityQueryHalf(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
		switch (_protoRecv.InCode)
		{
		case InCodes.ActivityQueryResult:
			ActivityQueryResult result = new ActivityQueryResult();
			_protoRecv.UnPack(result);
			if (!string.IsNullOrEmpty(result._jdata)) 
			{
				OpenServiceActivityQueryHalfJsonData _data = JsonMapper.ToObject<OpenServiceActivityQueryHalfJsonData>(result._jdata);
				if (_data._activity == "OpenService" && _data._result == "OpOk")
				{
					HalfDataDict[dayIndex + 1] = _data;
					if (RequestHalfDataCallBack != null)
						RequestHalfDataCallBack(dayIndex);
				}
				else
				{
					CatDebugger.LogError("OnResp_OpenServiceActivityQueryHalf OpNg         result : " + _data._result);
				}
			}
			break;
		case InCodes.OpNg:

			break;
		}
		// The callback is cleared whatever the outcome, including OpNg and unparsed replies, so a
		// failed request never calls it.
		RequestHalfDataCallBack = null;
    }
    /// <summary>
    /// Handles a tab query: it caches the tab's tasks under activityId, sorted by status, then
    /// calls back with the stored day and tab indexes.
    /// </summary>
    private void OnResp_OpenServiceActivityQuery(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {



        switch (_protoRecv.InCode)
        {
            case InCodes.ActivityQueryResult:
                ActivityQueryResult result = new ActivityQueryResult();
                _protoRecv.UnPack(result);
                if (!string.IsNullOrEmpty(result._jdata))
                {
                    OpenServiceActivityJsonData2 _data = JsonMapper.ToObject<OpenServiceActivityJsonData2>(result._jdata);
                    if (_data._activity == "OpenService" && _data._result == "OpOk")
                    {
                        OpenServerActivityData openServerActivityData = new OpenServerActivityData();
                        openServerActivityData.OpenServerTaskDataList.AddRange(_data._cfg);

                        //重新排序受表数据
                        ReSortingOpenServerTaskData(openServerActivityData.OpenServerTaskDataList);
                        // Stored under the activityId of the latest request, not an id read from
                        // the reply.
                        OpenServerActivityDataDict[activityId] = openServerActivityData;

                        if (RequestOpenServerActivityDataCallBack != null)
                            RequestOpenServerActivityDataCallBack(dayIndex, tableIndex);
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityQuery OpNg         result : " + _data._result);
                    }
                }
                break;
            case InCodes.OpNg:

                break;
        }
        RequestOpenServerActivityDataCallBack = null;
    }
    /// <summary>
    /// After a successful claim, shows the reward window, then marks the task as claimed and
    /// re-sorts the list. It then updates the activity's f flag and, when nothing remains, the
    /// day's bit.
    /// </summary>
    private void OnResp_OpenServiceActivityGain(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ActivityQueryResult:
                ActivityQueryResult result = new ActivityQueryResult();
                _protoRecv.UnPack(result);
                if (!string.IsNullOrEmpty(result._jdata))
                {
                    OpenServiceActivityGainJsonData _data = JsonMapper.ToObject<OpenServiceActivityGainJsonData>(result._jdata);
                    if (_data._activity == "OpenService" && _data._result == "OpOk")
                    {
                        AwardReceiveBiz m_AwardReceiveBiz = new AwardReceiveBiz(_data._r._hero_set, _data._r._equip_set, _data._r._item_set);
                        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", m_AwardReceiveBiz);
                        Singleton<ItemManager>.Instance.AddEquipList(_data._r._equip_set);
                        //修改关于任务数据的任务状态为已领取
                        for (int i = 0; i < OpenServerActivityDataDict[activityId].OpenServerTaskDataList.Count; i++)
                        {
                            // Finds the task by its t id inside the tab last set by GetTaskRaward.
                            if (OpenServerActivityDataDict[activityId].OpenServerTaskDataList[i].t == taskId)
                            {
                                OpenServerActivityDataDict[activityId].OpenServerTaskDataList[i].s = (int)TaskStatus.Rewarded;
                                // Re-sorting moves the item and reorders the list, so the loop
                                // stops right away instead of walking a changed list.
                                ReSortingOpenServerTaskData(OpenServerActivityDataDict[activityId].OpenServerTaskDataList);
                                break;
                            }
                        }

                        //修改关于红点礼盒领取标志
                        bool flag = false;
                        // flag ends true if any task of this activity can still be claimed.
                        for (int i = 0; i < OpenServerActivityDataDict[activityId].OpenServerTaskDataList.Count; i++)
                        {
                            if (OpenServerActivityDataDict[activityId].OpenServerTaskDataList[i].s == (int)TaskStatus.CanReward)
                            {
                                flag = true;
                                break;
                            }
                        }
                        // Despite its name, curTableIndex ends up holding the day index whose list
                        // contains activityId; the break only leaves the inner loop, so a later
                        // matching day wins, and it stays 0 when no day matches.
                        int curTableIndex = 0;
                        for (int i = 0; i < openServerActivityDayDataList.Count; i++)
                        {
                            for (int j = 0; j < openServerActivityDayDataList[i].ActivityIdList.Count; j++)
                            {
                                if (openServerActivityDayDataList[i].ActivityIdList[j] == activityId)
                                {
                                    curTableIndex = i;
                                    break;
                                }
                            }
                        }


                        // With nothing left to claim, the activity's f entry is set to false on
                        // every day that lists it.
                        if (!flag)
                        {
                            for (int i = 0; i < openServerActivityDayDataList.Count; i++)
                            {
                                for (int j = 0; j < openServerActivityDayDataList[i].ActivityIdList.Count; j++)
                                {
                                    if (openServerActivityDayDataList[i].ActivityIdList[j] == activityId)
                                    {
                                        openServerActivityDayDataList[i].f[j] = false;
                                        break;
                                    }
                                }
                            }
                        }

                        //判断当天还没任务并且没有领取七折礼包
                        flag = false;
                        for (int i = 0; i < openServerActivityDayDataList[curTableIndex].f.Count; i++)
                        {
                            if (openServerActivityDayDataList[curTableIndex].f[i])
                            {
                                flag = true;
                                break;
                            }
                        }
                        // Example: curTableIndex 2, sevenHalfFlag 3 (bits 0 and 1), so bit 2 is
                        // clear; with sevenDayFlag 7 the result is 7 - 4 = 3. Math.Max keeps the
                        // value from going below 0.
                        if (!flag && ((this.sevenHalfFlag & (1 << curTableIndex)) == 0))
                        {
                            sevenDayFlag = Math.Max(0, sevenDayFlag - (int)Math.Pow(2, curTableIndex));
                            CheckRedFlag();
                        }



                        if (GetTaskRawardCallBack != null)
                            GetTaskRawardCallBack();
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityGain OpNg         result : " + _data._result);
                    }
                }
                break;
            case InCodes.OpNg:

                break;
        }
        GetTaskRawardCallBack = null;
    }

    /// <summary>
    /// Handles a discounted-gift purchase: "OpOk" grants the rewards and clears red-dot bits,
    /// "OpNg2" zeroes the cached count, and other results are only logged.
    /// </summary>
    private void OnResp_OpenServiceActivityBuy(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ActivityQueryResult:
                ActivityQueryResult result = new ActivityQueryResult();
                _protoRecv.UnPack(result);
                if (!string.IsNullOrEmpty(result._jdata))
                {

                    OpenServiceActivityBuyJsonData _data = JsonMapper.ToObject<OpenServiceActivityBuyJsonData>(result._jdata);
                    if (_data._result == "OpOk")
                    {
                        AwardReceiveBiz m_AwardReceiveBiz = new AwardReceiveBiz(_data._r._hero_set, _data._r._equip_set, _data._r._item_set);
                        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", m_AwardReceiveBiz);
                        Singleton<ItemManager>.Instance.AddEquipList(_data._r._equip_set);
                        //修改红点显示标志
                        //半价礼包
                        sevenHalfFlag =  Math.Max(0, sevenHalfFlag - (int)Math.Pow(2, dayIndex));
                        //七日奖励
                        bool flag = false;
                        // After the day's discount bit is removed, the day's own bit is also
                        // removed if none of its activities has an f flag left.
                        for (int i = 0; i < openServerActivityDayDataList[dayIndex].f.Count; i++)
                        {
                            if (openServerActivityDayDataList[dayIndex].f[i])
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            sevenDayFlag = Math.Max(0, sevenDayFlag - (int)Math.Pow(2, dayIndex));
                        }
                        CheckRedFlag();

                        // HalfDataDict must already hold this day from an earlier successful
                        // RequestHalfData, otherwise this lookup throws.
                        HalfDataDict[dayIndex + 1]._b = 1;
                        HalfDataDict[dayIndex + 1]._c = _data._c;

                        
                        
                        if (GetHalfGiftCallBack != null)
                            GetHalfGiftCallBack();
                    }
                    else if (_data._result == "OpNg2")
                    {
                        //已经购买过了
                        HalfDataDict[dayIndex + 1]._c = 0;
                        // The "OpNg2" branch still calls back after showing the tip, so the window
                        // can refresh with the zeroed count.
                        GameMessage.TipsMessage(GameMessage.GetLang("HalfPriceEmptyTips"), 200, 1);
                        if (GetHalfGiftCallBack != null)
                            GetHalfGiftCallBack();
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityBuy OpNg         result : " + _data._result);
                    }
                }
                break;
            case InCodes.OpNg:

                break;
        }
        GetHalfGiftCallBack = null;
    }


    #endregion

    #region  内部方法
    /// <summary>
    /// 检查红标志
    /// </summary>
    private void CheckRedFlag()
    {
        // The shared indicator is cleared only when both bitmasks reach zero; nothing in this
        // class sets it back to true.
        if (sevenDayFlag == 0 && sevenHalfFlag == 0)
        {
            Singleton<CharacterMgr>.Instance.OpenServiceFlag.Value = false;
        }
    }
    #endregion

    #region 事件
    /// <summary>
    /// One slot for each request type; each is set when its request is sent and cleared at the end
    /// of its response handler.
    /// </summary>
    private System.Action<int,int> RequestOpenServerActivityDataCallBack;
    private System.Action GetTaskRawardCallBack;
    private System.Action<int> RequestHalfDataCallBack;
    private System.Action GetHalfGiftCallBack;
    #endregion

    #region  任意变量
    /// <summary>
    /// Shared by the query and claim paths; the buy and half-price paths use dayIndex instead.
    /// </summary>
    private int activityId = 0; //请求的活动ID
    private int dayIndex = 0;  //请求的天数索引
    private int tableIndex = 0;//请求的表格选项索引
    private int taskId = 0;  //领取的任务Idx
    #endregion
}
/// <summary>
/// f[j] is the flag for ActivityIdList[j]; both lists are filled together and must stay the same
/// length.
/// </summary>
public class OpenServerActivityDayData
{
    public List<int> ActivityIdList = new List<int>();
    public List<bool> f = new List<bool>();
}

public class OpenServerActivityData
{
    public List<OpenServerTaskData> OpenServerTaskDataList = new List<OpenServerTaskData>();
}
/// <summary>
/// s holds a TaskStatus value cast to int; ReSortingOpenServerTaskData orders tasks by it.
/// </summary>
public class OpenServerTaskData
{
    //关联的任务ID
    public int t;
    //任务状态
    public int s;
    //当前进度
    public int p;
}
/// <summary>
/// LitJson fills these fields by matching field names to JSON keys, so the field names must stay as
/// they are.
/// </summary>
public class OpenServiceActivityGainJsonData
{
    public string _activity;
    public string _action;
    public string _result;
    public GainItemBatch _r;
}
public class OpenServiceActivityQueryHalfJsonData
{
    public string _activity;
    public string _action;
    public string _result;
    /// <summary>
    /// _b is set to 1 after a successful purchase; _c takes the count from the purchase reply, or 0
    /// when the server answers "OpNg2".
    /// </summary>
    public int _b;
    public int _c;
}

/// <summary>
/// The buy handler checks only _result here and does not compare _activity.
/// </summary>
public class OpenServiceActivityBuyJsonData
{
    public string _activity;
    public string _action;
    public string _result;
    public int _c;
    public GainItemBatch _r;
}
