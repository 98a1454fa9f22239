/*
 * Sits between the team screen and a BossInvadeModel. It reads the boss, team members and reward
 * counters from the model, sends ready, form, leave and purchase requests through it, and relays
 * the model's team events to its own subscribers. Each request stores the UI callback in a field;
 * the matching private callback calls it, then on success raises ChangeReadyEvent or
 * ChangeHeroesEvent with myIndex. It also sums reward-rate bonuses from today's configured time
 * windows and teammate relations, and builds the reward preview. UnRegNotify undoes the
 * subscription made in the constructor.
 */
using Logic;
using System;
using System.Collections.Generic;

/// <summary>
/// 队伍界面....
/// </summary>
public class BITeammateBiz : CatBizBase
{
    // 开始组队
    private Action<bool> beginEditTeamCallBack_UI;
    // 设置队伍
    private Action<bool> setFormCallBack_UI;
    // 准备
    private Action<bool> setReadyCallBack_UI;
    // 取消准备
    private Action<bool> cancelReadyCallBack_UI;
    // 离开队伍
    private Action<bool> leaveTeamCallBack_UI;
    // 购买挑战Boss次数
    private Action<bool> buyRewardTimesCallBack;

    // 当前玩家的 队伍序号
    public readonly int myIndex;

    // 魔王入侵数据...
    private BossInvadeModel model;

    /// <summary>
    /// One bonus window on the day this object was built, in client time, produced by
    /// InitActivityTime.
    /// </summary>
    public struct ActivityTime
    {
        //活动开始时间
        public DateTime start;
        //活动结束时间
        public DateTime end;
        public ActivityTime(DateTime _start, DateTime _end)
        {
            this.start = _start;
            this.end = _end;
        }

        public int GetRemainderSecond()
        {
            // Counts whole seconds to end, truncated, even if start is still ahead; 0 once end has
            // passed.
            if (this.end > TimeUtil.GetCurrentTimeByClient()) return (int)(this.end - TimeUtil.GetCurrentTimeByClient()).TotalSeconds;
            return 0;
        }
    }

    //活动奖励加成时间集合
    List<ActivityTime> activityTimeSet;

    /// <summary>
    /// Order matters: model must be set before myIndex and RefreshRewards read it, and
    /// InitActivityTime must run before any method that indexes activityTimeSet.
    /// </summary>
    public BITeammateBiz(BossInvadeModel _model)
    {
        model = _model;
        // Fixed at construction; the switches below treat 1 and 2 as teammate01 and teammate02 and
        // do nothing for other values.
        myIndex = model.assistorIndex;
        RefreshRewards();
        RegNotify();
        TimeUtil.RequestServerTime(null);
        InitActivityTime();
    }

    // 退组
    public event BITeamLeaderOperationHandler DestroyTeamEvent;
    // 改变Ready状态
    public event BITeammateOperationHandler ChangeReadyEvent;
    // 改变小伙伴
    public event BITeammateOperationHandler ChangeHeroesEvent;
    // 加入队伍
    public event BITeammateOperationHandler JoinTeamEvent;
    // 离开队伍
    public event BITeammateOperationHandler LeaveTeamEvent;
    // 队长踢人
    public event BITeammateOperationHandler KickTeammateEvent;

    // 组队队长的信息...
    public BITeammate TeamLeader { get { return model.teamLeader; } }
    // 组队队员01的信息...
    public BITeammate Teammate01 { get { return model.teammate01; } }
    // 组队队员02的信息...
    public BITeammate Teammate02 { get { return model.teammate02; } }

    // 队长的小伙伴们...
    public BIBattleTeam TeamLeaderHeroes { get { BITeammate tmp = model.teamLeader; return new BIBattleTeam(tmp.PlayerId, model.teamLeader.Power, model.teamLeader.HeroList); } }
    // 队员01的小伙伴们...
    public BIBattleTeam TeammateHeroes01 { get { BITeammate tmp = model.teammate01; return new BIBattleTeam(tmp.PlayerId, model.teammate01.Power, model.teammate01.HeroList); } }
    // 队员02的小伙伴们...
    public BIBattleTeam TeammateHeroes02 { get { BITeammate tmp = model.teammate02; return new BIBattleTeam(tmp.PlayerId, model.teammate02.Power, model.teammate02.HeroList); } }

    // Boss Id...
    public int BossId { get { return model.assistBIData.BossId; } }
    // Boss Level...
    public int BossLevel { get { return model.assistBIData.BossLevel; } }
    // 活动剩余时间...
    public int SecondLeft { get { return (int)(model.assistBIData.EndTime - DateTime.Now).TotalSeconds; } }

    // 奖励...
    List<Reward> rewards;
    /// <summary>
    /// A new list on each call, so callers cannot change the cached one, though the Reward objects
    /// are shared.
    /// </summary>
    public List<Reward> Rewards { get { return new List<Reward>(rewards); } }
    // 奖励已购买次数
    public int bossRewardBuyTimes { get { return model.bossBuyTimes; } }
    // 奖励可购买的次数
    public int bossRewardCanBuyTimes { get { return RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).bossPurchaseTimes; } }
    // 事件相关
    public void RegNotify()
    {
        // The constructor already calls this, so a second call subscribes twice and each model
        // event would be relayed twice.
        model.JoinTeamEvent += new BITeammateOperationHandler(AddTeammateNotify);
        model.LeaveTeamEvent += new BITeammateOperationHandler(LeaveTeamNotify);
        model.ChangeReadyEvent += new BITeammateOperationHandler(ChangeReadyNotify);
        model.ChangeHeroesEvent += new BITeammateOperationHandler(ChangeFormNotify);
        model.KickTeammateEvent += new BITeammateOperationHandler(KickTeammateNotify);
    }

    public void UnRegNotify()
    {
        // Removing with new delegates works because delegate equality compares target and method;
        // without this call the model keeps this object subscribed.
        model.JoinTeamEvent -= new BITeammateOperationHandler(AddTeammateNotify);
        model.LeaveTeamEvent -= new BITeammateOperationHandler(LeaveTeamNotify);
        model.ChangeReadyEvent -= new BITeammateOperationHandler(ChangeReadyNotify);
        model.ChangeHeroesEvent -= new BITeammateOperationHandler(ChangeFormNotify);
        model.KickTeammateEvent -= new BITeammateOperationHandler(KickTeammateNotify);
    }


    /// <summary>
    /// 获取奖励材料掉率浮动...
    /// </summary>
    /// <returns>奖励浮动</returns>
    public float GetRewardRate()
    {
        // With an active event bonus of 0.2 and a leader relation of 3 giving 0.1 + 0.1, the sum
        // is 0.4.
        float fix = 0;

        // 活动...
        fix += GetActivityRewardRate();
        // 关系...
        fix += GetRelationRewardRate();
        return fix;
    }

    public float GetActivityRewardRate()
    {
        // The BossRewardFixEvent value applies only while IsDuringActivity is true; otherwise 0.
        return IsDuringActivity() ? RefGeneral.GetFloatValue("BossRewardFixEvent", 0 ) : 0;
    }
    /// <summary>
    /// 获取当前活动剩余时间...
    /// </summary>
    public int GetActivityRemainderSeconds()
    {
        int left = 0;
        //取得剩余的活动时间
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            // Takes the first window in list order whose end is still ahead; past windows give 0
            // and the loop moves on, so an empty or all-past set returns 0.
            left = this.activityTimeSet[i].GetRemainderSecond();
            if (left > 0) break;
        }
        return left;
    }
    /// <summary>
    /// 距离下一次活动开启多久时间
    /// </summary>
    /// <returns></returns>
    public int GetNextActivityRemainderSeconds()
    {
        int left = 0;
        //判断是否已经过了今天所有的活动
        DateTime localNow = TimeUtil.GetCurrentTimeByClient();
        bool isYesterday = false;
        // If the last window still ends later today, the next start is sought today; otherwise all
        // of today's windows are treated as over.
        if (activityTimeSet.Count > 0 && localNow < activityTimeSet[activityTimeSet.Count - 1].end) isYesterday = true;
        if (isYesterday)
        {
            //取得剩余的活动时间
            for (int i = 0; i < activityTimeSet.Count; i++)
            {
                // Starts already passed are skipped, so while inside the last window no start lies
                // ahead and left stays 0; a 12:00 start at 11:00 gives 3600.
                if (localNow < activityTimeSet[i].start)
                {
                    left = (int)(activityTimeSet[i].start - localNow).TotalSeconds;
                    break;
                }
            }
        }
        else if (activityTimeSet.Count > 0)
        {
            // First window's start tomorrow: a 12:00 start seen at 14:00 gives 22 hours, 79200
            // seconds; with no windows the result is 0.
            left = (int)(activityTimeSet[0].start + new TimeSpan(1, 0, 0, 0) - localNow).TotalSeconds;
        }
        return left;
    }
    /// <summary>
    /// 当前是否处于活动时间...
    /// </summary>
    public bool IsDuringActivity()
    {
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        bool hasTime = false;
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            // Strict comparisons, so the exact start or end instant counts as outside.
            if (now > activityTimeSet[i].start && now < activityTimeSet[i].end)
            {
                hasTime = true;
                break;
            }
        }
        return hasTime;
    }

    public float GetRelationRewardRate()
    {
        float allFix = 0;
        // Relation 1 or 3 adds the friend bonus and 2 or 3 the guild bonus, so 3 adds both; other
        // values add nothing.
        allFix += this.TeamLeader.Relation == 1 || this.TeamLeader.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
        allFix += this.TeamLeader.Relation == 2 || this.TeamLeader.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
        // Besides the leader, only the other teammate's relation counts: slot 1 checks teammate02,
        // slot 2 checks teammate01, and any other index adds only the leader's part.
        switch (this.myIndex)
        {
            case 1://是队员1
                allFix += this.Teammate02.Relation == 1 || this.Teammate02.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
                allFix += this.Teammate02.Relation == 2 || this.Teammate02.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
                break;
            case 2://是队员2
                allFix += this.Teammate01.Relation == 1 || this.Teammate01.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
                allFix += this.Teammate01.Relation == 2 || this.Teammate01.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
                break;
        }

        return allFix;
    }
    /// <summary>
    /// 查询幸运英雄列表...
    /// </summary>
    /// <returns></returns>
    public List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> QueryLuckyHeroInfoList()
    {
        var heroInfoList = new List<BossInvadeLuckyHeroBiz.LuckyHeroInfo>();
        List<BILuckyHero> biLuckyHeroList = model.LuckyHeroList;
        for (int i = 0; i < biLuckyHeroList.Count; i++)
        {
            var luckyHeroInfo = biLuckyHeroList[i];
            // Each lucky hero id is looked up among the player's own heroes for level, rank and
            // star; only the attack modifier comes from the model.
            HeroModule.BoHeroInfoStruct boHeroStruct = HeroModule.BizHero.GetBoHeroStructInList(luckyHeroInfo.heroId);
            heroInfoList.Add(new BossInvadeLuckyHeroBiz.LuckyHeroInfo(boHeroStruct.id,
                                                                      boHeroStruct.level,
                                                                      boHeroStruct.rankLevel,
                                                                      boHeroStruct.starLevel,
                                                                      biLuckyHeroList[i].attackFix));
        }
        return heroInfoList;
    }

    /// <summary>
    /// 当前可获得的总奖励次数...
    /// </summary>
    /// <returns></returns>
    public int GetTotalRewardTimes()
    {
        // Purchased times plus the daily BossDailyKillChance allowance; 2 bought with a daily 3
        // gives 5.
        return this.model.bossBuyTimes + RefGeneral.GetIntValue("BossDailyKillChance", 0);
    }
    /// <summary>
    /// 当前已获得的次数...
    /// </summary>
    /// <returns></returns>
    public int GetHasRewardTimes()
    {
        return model.bossRewardTimes;
    }

    // 开始编辑队伍...
    public void BeginEditTeam(Action<bool> _callBack)
    {
        bool isMeReady = false;
        // Ready state of this player's own slot; for an index other than 1 or 2 it stays false.
        switch (this.myIndex)
        {
            case 1:
                isMeReady = Teammate01.Ready;
                break;
            case 2:
                isMeReady = Teammate02.Ready;
                break;
        }
        // A ready player is only un-readied here; no form is sent on this path, and
        // CancelReadyForEditTeamCallBack reports the result.
        if (isMeReady)
        {
            beginEditTeamCallBack_UI = _callBack;
            this.model.RequestCancelReady(CancelReadyForEditTeamCallBack);
        }
        else
        {
            // One field per request, so a second call before the reply replaces the earlier UI
            // callback.
            setFormCallBack_UI = _callBack;
            // 获取当前阵容设置...
            int TeamID = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
            List<int> heroIdList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(TeamID).HeroList;
            // Sends the hero ids of the LevelChallenge attacker team as this player's form.
            this.model.RequestSetForm(heroIdList, 0, SetFormCallBack);
        }
    }
    // 设置战斗英雄/准备...
    public void SetReady(Action<bool> _callBack)
    {
        int heroSZ = 0;
        switch (this.myIndex)
        {
            case 1:
                heroSZ = TeammateHeroes01.Heros == null ? 0 : TeammateHeroes01.Heros.Count;
                break;
            case 2:
                heroSZ = TeammateHeroes02.Heros == null ? 0 : TeammateHeroes02.Heros.Count;
                break;
        }

        // With no heroes, including a null list after Reset, a tip is shown and the method returns
        // without sending a request or calling _callBack.
        if (heroSZ <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeWhileNoneHeroToSetReady"), 200, 1);
            return;
        }
        this.setReadyCallBack_UI = _callBack;
        this.model.RequestSetReady(SetReadyCallBack);
    }
    // 取消准备...
    public void CancelReady(Action<bool> _callBack)
    {
        this.cancelReadyCallBack_UI = _callBack;
        this.model.RequestCancelReady(CancelReadyCallBack);
    }
    // 离开队伍...
    public void LeaveTeam(Action<bool> _callBack)
    {
        this.leaveTeamCallBack_UI = _callBack;
        this.model.RequestLeaveTeam(LeaveTeamCallBack);
    }
    // 购买奖励次数
    public bool RequestBuyRewardTimes(Action<bool> _callBack, out int _errorId)
    {
        _errorId = 0;
        var tRet = false;
        // Refuses once purchases reach the VIP limit: limit 3 with 3 bought returns false and
        // _errorId 1; true only means the request was sent.
        if (bossRewardBuyTimes >= bossRewardCanBuyTimes)
        {
            _errorId = 1;           //次数不足...
            tRet = false;
        }
        else
        {
            buyRewardTimesCallBack = _callBack;
            this.model.RequestBuyRewardTimes(BuyRewardTimesCallBack);
            tRet = true;
        }
        return tRet;
    }



    #region 回调
    /// <summary>
    /// Each callback tells the UI first, then on success raises the matching event with this
    /// player's own index.
    /// </summary>
    void CancelReadyForEditTeamCallBack(bool _isOk)
    {
        if (beginEditTeamCallBack_UI != null)
            beginEditTeamCallBack_UI(_isOk);
        if (_isOk && ChangeReadyEvent != null)
            ChangeReadyEvent(myIndex);
    }

    void SetReadyCallBack(bool _isOk)
    {
        if (setReadyCallBack_UI != null)
            setReadyCallBack_UI(_isOk);
        if (_isOk && ChangeReadyEvent != null)
            ChangeReadyEvent(myIndex);
    }

    void CancelReadyCallBack(bool _isOk)
    {
        if (cancelReadyCallBack_UI != null)
            cancelReadyCallBack_UI(_isOk);
        if (_isOk && ChangeReadyEvent != null)
            ChangeReadyEvent(myIndex);
    }

    void SetFormCallBack(bool _isOk, int _power)
    {
        if (setFormCallBack_UI != null)
            setFormCallBack_UI(_isOk);
        if (_isOk && ChangeHeroesEvent != null)
            ChangeHeroesEvent(myIndex);
    }

    void LeaveTeamCallBack(bool _isOk)
    {
        if (leaveTeamCallBack_UI != null)
            leaveTeamCallBack_UI(_isOk);
    }

    void BuyRewardTimesCallBack(bool _ok)
    {
        // Rewards are rebuilt before the UI callback, so reading Rewards inside it gives the list
        // for the new purchase count.
        if (_ok)
        {
            RefreshRewards();
        }
        if (buyRewardTimesCallBack != null)
            buyRewardTimesCallBack(_ok);
    }
    #endregion

    #region 通知

    /// <summary>
    /// These handlers only relay the model's events to this object's subscribers, passing the
    /// model's slot index unchanged.
    /// </summary>
    void AddTeammateNotify(int _index)
    {
        if (JoinTeamEvent != null)
            JoinTeamEvent(_index);
    }

    void LeaveTeamNotify(int _index)
    {
        if (LeaveTeamEvent != null)
            LeaveTeamEvent(_index);
    }

    void KickTeammateNotify(int _index)
    {
        if (KickTeammateEvent != null)
            KickTeammateEvent(_index);
    }

    void ChangeReadyNotify(int _index)
    {
        if (ChangeReadyEvent != null)
            ChangeReadyEvent(_index);
    }

    void ChangeFormNotify(int _index)
    {
        if (ChangeHeroesEvent != null)
            ChangeHeroesEvent(_index);
    }
    #endregion

    // 刷新奖励...
    void RefreshRewards()
    {
        var refBossRaid = RefbossRaid.GetRefData(BossId, BossLevel);
        rewards = new List<Reward>();
        Reward item = null;
        // Once received times reach the total, the preview shows guaranteedReward, otherwise
        // baseReward; a total of 5 with 5 received gives the guaranteed list.
        if (GetHasRewardTimes() >= GetTotalRewardTimes())
        {
            for (int i = 0; i < refBossRaid.guaranteedReward.Count; i++)
            {
                item = new Reward();
                item.ItemId = refBossRaid.guaranteedReward[i];
                // Item and count lists are read in parallel, so each count list must be at least
                // as long as its item list.
                item.Count = refBossRaid.guaranteedRewardNum[i];
                rewards.Add(item);
            }
        }
        else
        {
            for (int i = 0; i < refBossRaid.baseReward.Count; i++)
            {
                item = new Reward();
                item.ItemId = refBossRaid.baseReward[i];
                item.Count = refBossRaid.baseRewardNum[i];
                rewards.Add(item);
            }
        }
    }


    void InitActivityTime()
    {
        this.activityTimeSet = new List<BITeammateBiz.ActivityTime>();
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        // Entries are separated by ';' with empty pieces dropped; an empty setting leaves no
        // windows, so the event bonus never applies.
        string[] timeArr = RefGeneral.GetStringValue("BossRewardFixEventTime", string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < timeArr.Length; i++)
        {
            timeArr[i] = timeArr[i].Replace("[", string.Empty);
            timeArr[i] = timeArr[i].Replace("]", string.Empty);
            // Each entry, brackets removed, needs two integer fields; int.Parse throws on other
            // text, and a single field throws on values[1].
            string[] values = timeArr[i].Split(',');
            // 600,000,000 ticks is one minute, so values are minutes after today's midnight:
            // "[720,780]" gives 12:00 to 13:00, fixed to the day of construction.
            DateTime tmpStart = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan(int.Parse(values[0]) * 600000000L);
            DateTime tmpEnd = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan(int.Parse(values[1]) * 600000000L);
            this.activityTimeSet.Add(new BITeammateBiz.ActivityTime(tmpStart, tmpEnd));
        }
    }
}
