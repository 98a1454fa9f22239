/*
 * Sits between the UI and a BossInvadeModel for the leader of a team with up to two teammates. It
 * reads team, boss and purchase data from the model and re-raises the model's join, leave, ready
 * and hero-change notifications as its own events. It turns UI requests (kick, start fight,
 * invitee list, disband, abandon, buy reward times) into model requests, holding each UI callback
 * in a field until the model's reply arrives. It also works out a reward bonus rate from
 * configured daily activity windows and teammate relations, and builds the reward list for the
 * current boss. Construction subscribes to the model, and a successful disband unsubscribes again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BITeamLeaderBiz : CatBizBase
{
    /// <summary>
    /// Each request keeps only one pending UI callback, so a second call before the reply replaces
    /// the first, and only the latest caller is told the result.
    /// </summary>
    private System.Action<bool> kickTeammateCallBack_UI;        // UI回调：房主踢出队友
    private System.Action<bool> refreshRewardsCallBack_UI;      // UI回调：刷新奖励（本地刷新）
    private System.Action<bool> beginFightCallBack_UI;          // UI回调：开始战斗
    private System.Action<bool, List<BIInviteeData>> queryInviteeListCallBack_UI; // UI回调：获取可邀请玩家的列表
    private System.Action<bool> destroyTeamCallBack_UI;         // UI回调：解散房间
    private System.Action<bool> buyRewardTimesCallBack;         // UI回调：购买奖励次数回调
    private System.Action<bool> bossAbandonCallBack;            // UI回调主动离开战斗回调
    private BossInvadeModel model;

    /// <summary>
    /// One activity window, held as absolute client-clock times on the day InitActivityTime ran.
    /// </summary>
    public struct ActivityTime
    {
        public System.DateTime start;
        public System.DateTime end;

        public ActivityTime(System.DateTime _start, System.DateTime _end)
        {
            start = _start;
            end = _end;
        }

        /// <summary>
        /// Returns whole seconds until end, truncated, even if start is still ahead; returns 0 once
        /// end is reached or passed.
        /// </summary>
        public int GetRemainderSecond()
        {
            if (end > TimeUtil.GetCurrentTimeByClient())
            {
                return (int)(end - TimeUtil.GetCurrentTimeByClient()).TotalSeconds;
            }
            return 0;
        }
    }
    private List<ActivityTime> activityTimeSet;
    private List<Reward> rewards;

    /// <summary>
    /// The model must be set first, because RefreshRewards reads the boss id and level and the
    /// reward counters from it.
    /// </summary>
    public BITeamLeaderBiz(BossInvadeModel _model)
    {
        model = _model;

        //初始化Boss奖励数据
        RefreshRewards();

        RegNotify();

        // Server time is requested with no callback, so InitActivityTime below reads whatever
        // client time TimeUtil has at that moment.
        TimeUtil.RequestServerTime(null);

        // Windows are built only here, anchored to the date at construction, and are not rebuilt
        // when the day changes.
        InitActivityTime();
    }

    #region my methodss

    public BITeammate TeamLeader { get { return model.teamLeader; } }

    public BITeammate Teammate01 { get { return model.teammate01; } }

    public BITeammate Teammate02 { get { return model.teammate02; } }

    /// <summary>
    /// Builds a new BIBattleTeam from the model's slot on every access, so callers get a fresh
    /// object each time.
    /// </summary>
    public BIBattleTeam TeamLeaderHeroes { get { BITeammate mate = model.teamLeader;  return new BIBattleTeam(mate.PlayerId, model.teamLeader.Power, model.teamLeader.HeroList); } }

    public BIBattleTeam TeammateHeroes01 { get { BITeammate mate = model.teammate01; return new BIBattleTeam(mate.PlayerId, model.teammate01.Power, model.teammate01.HeroList); } }

    public BIBattleTeam TeammateHeroes02 { get { BITeammate mate = model.teammate02; return new BIBattleTeam(mate.PlayerId, model.teammate02.Power, model.teammate02.HeroList); } }

    public int BossId { get { return model.ownBIData.BossId; } }

    public int BossLevel { get { return model.ownBIData.BossLevel; } }

    /// <summary>
    /// Unlike the activity methods, this reads DateTime.Now, not TimeUtil's client time; it goes
    /// negative after EndTime.
    /// </summary>
    public int SecondLeft { get { return (int)(model.ownBIData.EndTime - System.DateTime.Now).TotalSeconds; } }

    public event BITeammateOperationHandler ChangeReadyEvent;

    public event BITeammateOperationHandler ChangeHeroesEvent;

    public event BITeammateOperationHandler JoinTeamEvent;

    public event BITeammateOperationHandler LeaveTeamEvent;

    public List<Reward> Rewards
    {
        get
        {
            // Returns a shallow copy: callers can reorder the list without touching the stored
            // one, but the Reward objects are shared.
            return new List<Reward>(rewards);
        }
    }

    public int bossRewardBuyTimes
    {
        get
        {
            return model.bossBuyTimes;
        }
    }

    public int bossRewardCanBuyTimes
    {
        get
        {
            // The purchase limit comes from the VIP reference row for the player's current VIP
            // level.
            return RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).bossPurchaseTimes;
        }
    }
    #endregion

    #region 监听网络消息

    /// <summary>
    /// C# events allow duplicate handlers, so calling this twice without UnRegNotify makes each
    /// notification fire twice.
    /// </summary>
    public void RegNotify()
    {
        model.JoinTeamEvent     += AddTeammateNotify;
        model.LeaveTeamEvent    += LeaveTeamNotify;
        model.ChangeReadyEvent  += ChangeReadyNotify;
        model.ChangeHeroesEvent += ChangeFormNotify;
    }

    public void UnRegNotify()
    {
        model.JoinTeamEvent     -= AddTeammateNotify;
        model.LeaveTeamEvent    -= LeaveTeamNotify;
        model.ChangeReadyEvent  -= ChangeReadyNotify;
        model.ChangeHeroesEvent -= ChangeFormNotify;
    }

    #endregion

    #region 计算获得奖励概率
    /// <summary>
    /// The two bonuses are added together. For example, an activity bonus of 0.1 plus one friend
    /// teammate at 0.05 gives 0.15.
    /// </summary>
    public float GetRewardRate()
    {
        float rewardRate = 0;

        //活动奖励系数
        rewardRate += GetActivityRewardRate();

        //好友奖励系数
        rewardRate += GetRelationRewardRate();

        return rewardRate;
    }

    //活动奖励系数
    //活动奖励时间计算
    public float GetActivityRewardRate()
    {
        // The bonus is the configured "BossRewardFixEvent" value inside a window and 0 otherwise,
        // with 0 also used when the key is missing.
        return IsDuringActivity() ? RefGeneral.GetFloatValue("BossRewardFixEvent", 0) : 0;
    }

    // 得到当前激活的活动的剩余时间
    public int GetActivityRemainderSeconds()
    {
        int resultRemainderSecond = 0;
        // Walks the windows in list order and stops at the first whose end is still ahead. That
        // may be a later window that has not yet started. Returns 0 if every window has ended or
        // the list is empty.
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            resultRemainderSecond = activityTimeSet[i].GetRemainderSecond();
            if (resultRemainderSecond > 0)
            {
                break;
            }
        }
        return resultRemainderSecond;
    }

    // 得到距下一次开始活动的剩余时间
    public int GetNextActivityRemainderSeconds()
    {
        int resultRemainderSecond = 0;

        // 获取当前时间
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();

        // 循环活动时间数组若有小于endTime时, 计算第一个大于本活动startTime的时间, 返回相差值
        bool isFindStartTimeFlag = false;
        // Assumes the windows are configured in time order: the last entry is treated as the
        // latest to end and the first as the earliest to start.
        isFindStartTimeFlag = activityTimeSet.Count > 0 && curTime < activityTimeSet[activityTimeSet.Count - 1].end;
        if (isFindStartTimeFlag)
        {
            System.DateTime temp = activityTimeSet.Count > 0 ? activityTimeSet[0].start : System.DateTime.Now;
            // Finds the first window starting after now. If now falls inside the last window,
            // nothing matches and the result stays 0.
            for (int i = 0; i < activityTimeSet.Count; i++)
            {
                if (curTime < activityTimeSet[i].start)
                {
                    temp = activityTimeSet[i].start;
                    resultRemainderSecond = (int)(temp - curTime).TotalSeconds;
                    break;
                }
            }
        }
        // 若找不到返回最小开始时间+1天 - 当前时间
        else if (activityTimeSet.Count > 0)
        {
            // After the last window has ended, the next start is the first window's start on the
            // following day. With a 12:00–13:00 window and a time of 14:00, this gives 22 hours,
            // or 79200 seconds.
            resultRemainderSecond = (int)(activityTimeSet[0].start + new System.TimeSpan(1,0,0,0) - curTime).TotalSeconds;
        }
        return resultRemainderSecond;
    }

    // 判断当前是否活动时间段
    public bool IsDuringActivity()
    {
        // 获取当前时间
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();

        //循环活动时间, 判断当前时间在startTime和endTime之间
        //若在, flag = true, 跳出
        //若不在, flag = false, 继续循环
        bool resultFlag = false;
        // Both comparisons are strict, so a time exactly at a window's start or end counts as
        // outside it.
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            if (curTime > activityTimeSet[i].start)
            {
                if (curTime < activityTimeSet[i].end)
                {
                    resultFlag = true;
                    break;
                }
            }
        }
        return resultFlag;
    }
    
    //好友奖励系数
    public float GetRelationRewardRate()
    {
        float rewardRate = 0;
        
        // Each filled teammate slot adds the bonus of that teammate's relation. Relation 3 earns
        // both the friend and the guild bonus.
        if (Teammate02.PlayerId > 0)
        {
            rewardRate += Teammate02.Relation == 1 || Teammate02.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
            rewardRate += Teammate02.Relation == 2 || Teammate02.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
        }

        if(Teammate01.PlayerId > 0)
        {
            rewardRate += Teammate01.Relation == 1 || Teammate01.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
            rewardRate += Teammate01.Relation == 2 || Teammate01.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
        }

        return rewardRate;
    }

    #endregion

    //得到幸运英雄的信息
    public List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> QueryLuckyHeroInfoList()
    {
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> luckyInfoList = new List<BossInvadeLuckyHeroBiz.LuckyHeroInfo>();
        // Each lucky hero is resolved through the hero module's list by heroId. Its id, level,
        // rank and star come from that data, and the attack bonus from the model entry.
        List<BILuckyHero> luckyIdList = model.LuckyHeroList;
        BossInvadeLuckyHeroBiz.LuckyHeroInfo temp;
        HeroModule.BoHeroInfoStruct heroData;

        for (int i = 0; i < luckyIdList.Count; i++)
        {
            BILuckyHero luckyHero = luckyIdList[i];
            heroData = HeroModule.BizHero.GetBoHeroStructInList(luckyHero.heroId);
            temp = new BossInvadeLuckyHeroBiz.LuckyHeroInfo(heroData.id, heroData.level, heroData.rankLevel, heroData.starLevel, luckyIdList[i].attackFix);
            luckyInfoList.Add(temp);
        }
        return luckyInfoList;
    }

    // 获取总奖励次数（包括购买的次数）
    public int GetTotalRewardTimes()
    {
        int total = 0;
        // The total is purchased times plus the configured daily "BossDailyKillChance" allowance.
        // For example, 2 daily plus 1 bought gives 3.
        total = model.bossBuyTimes + RefGeneral.GetIntValue("BossDailyKillChance", 0);
        return total;
    }

    public int GetHasRewardTimes()
    {
        // This is the model's count of reward times already used, compared against
        // GetTotalRewardTimes in RefreshRewards.
        return model.bossRewardTimes;
    }

#region 开始编辑队伍
    /// <summary>
    /// 
    /// </summary>
    /// <param name="_callBack">回调UI</param>
    public void BeginEditTeam(System.Action<bool> _callBack)
    {
        //模拟服务器回一个消息
        bool ok = true;
        // Answers at once with success and makes no request to the model.
        if (_callBack != null)
        {
            _callBack(ok);
        }
    }
#endregion

#region 踢出队伍
    /// <summary>
    /// 
    /// </summary>
    /// <param name="_index">1第一个队友，2第二个对友</param>
    /// <param name="_callBack">回调UI</param>
    public void KickTeammate(int _index, System.Action<bool> _callBack)
    {
        string teammateName = string.Empty;
        int playerId = 0;
        // Index 1 and 2 select the teammate slot. Any other index is logged, and the code
        // continues with an empty name and player id 0.
        if (_index == 1)
        {
            playerId = model.teammate01.PlayerId;
            teammateName = model.teammate01.Name;
        }
        else if (_index == 2)
        {
            playerId = model.teammate02.PlayerId;
            teammateName = model.teammate02.Name;
        }
        else
        {
            CatDebugger.Log(string.Format("Error index:{0}", _index));
        }
        // The confirm box's first action does nothing. The second stores the UI callback and sends
        // the kick, so the callback is only kept once the player confirms.
        GameMessage.ConfirmCancelBox(string.Format(GameMessage.GetLang("BossInvadeKickMateTip"), teammateName), 
            GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), 
            ()=> 
            {

            },
            ()=>
            {
                kickTeammateCallBack_UI = _callBack;

                model.RequestKickTeammate(playerId, OnKickTeammateCallBack);
            }, string.Empty, false);
    }
#endregion

#region 开始战斗
    /// <summary>
    /// 开始挑战队长的BOSS
    /// </summary>
    /// <param name="_callBack">回调UI</param>
    public void BeginFight(System.Action<bool> _callBack)
    {
        // 是否所有队友都已准备
        bool isAllReady = true;
        // 是否没有队友
        bool hasNoMate = true;
        // 是否没有英雄
        bool noHeroForFight = false;

        BIBattleTeam heroTeam = TeamLeaderHeroes;
        // With no heroes in the leader's team, the fight is refused with a tip and no request is
        // sent.
        if (heroTeam.Heros == null || (TeamLeaderHeroes.Heros == null || TeamLeaderHeroes.Heros.Count <= 0))
        {
            noHeroForFight = true;
        }

        // 是否没有英雄上阵
        if (noHeroForFight)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeWhileNoneHeroToBeginFight"), 200 ,1);
            return;
        }

        // 判断是否有队友未准备
        // 判断是否没有队友
        if (Teammate01.PlayerId > 0)
        {
            hasNoMate = false;
            if (!Teammate01.Ready)
            {
                isAllReady = false;
            }
        }
        
        if (Teammate02.PlayerId > 0)
        {
            hasNoMate = false;
            if (!Teammate02.Ready)
            {
                isAllReady = false;
            }
        }


        // 队友未准备
        if (!isAllReady)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeNotAllReadyTip"), 200, 1);
            return;
        }
        
        // 没有队友
        if (hasNoMate)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeLackOfTeammates"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                () =>
                {
                },
                () =>
                {
                    beginFightCallBack_UI = _callBack;

                    model.RequestBeginFight(OnBeginFightCallBack);
                }, string.Empty, false);
            return;
        }
        else
        {
            beginFightCallBack_UI = _callBack;

            // With at least one teammate, all of them ready, the request is sent without any
            // prompt.
            model.RequestBeginFight(OnBeginFightCallBack);
        }
    }
#endregion

#region 查询可邀请玩家列表
    /// <summary>
    /// 查询可邀请玩家列表
    /// </summary>
    /// <param name="_callBack">回调UI</param>
    public void QueryInviteeList(System.Action<bool, List<BIInviteeData>> _callBack)
    {
        queryInviteeListCallBack_UI = _callBack;

        // The invitee list comes back through OnQueryInviteeListCallBack and is passed to the UI
        // unchanged.
        model.RequestQueryInviteeList(OnQueryInviteeListCallBack);
    }
#endregion

#region 解散房间
    /// <summary>
    /// 队长解散房间
    /// </summary>
    /// <param name="_callBack"></param>
    public void DestroyTeam(System.Action<bool> _callBack)
    {
        destroyTeamCallBack_UI = _callBack;

        model.RequestDestroyTeam(OnDestroyTeamCallBack);
    }
#endregion

    public void RequestBossAbandon(System.Action<bool> _callBack)
    {
        bossAbandonCallBack = _callBack;
        // The model's reply goes through BossAbandonCallBack, which forwards the result to the
        // stored UI callback.
        model.RequestLeaveBossFight(BossAbandonCallBack);
    }

    /// <summary>
    /// 请求购买奖励次数
    /// </summary>
    /// <param name="_callBack"></param>
    public bool RequestBuyRewardTimes(System.Action<bool> _callBack, out int _errorId)
    {
        bool isBuy = false;
        _errorId = 0;

        // Refuses when purchases have reached the VIP limit. For example, with a limit of 3 and 3
        // bought, it returns false with _errorId 1 and sends nothing. Otherwise it returns true
        // once the request is sent, before any reply.
        if (bossRewardBuyTimes >= bossRewardCanBuyTimes)
        {
            _errorId = 1;
            isBuy = false;
        }
        else
        {
            buyRewardTimesCallBack = _callBack;
            model.RequestBuyRewardTimes(BuyRewardTimesCallBack);
            isBuy = true;
        }

        return isBuy;
    }

#region 网络回调

    private void BossAbandonCallBack(bool _ok)
    {
        if (_ok)
        {
        }
        if (bossAbandonCallBack != null)
        {
            bossAbandonCallBack(_ok);
        }
    }
    private void OnDestroyTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // After a successful disband the model subscriptions are removed, so later model
            // notifications no longer reach this object's events.
            UnRegNotify();
        }
        if (destroyTeamCallBack_UI != null)
        {
            destroyTeamCallBack_UI(_isOk);
        }
    }

    /// <summary>
    /// 无意义，作为全局邀请的回调
    /// </summary>
    /// <param name="_isOk"></param>
    private void OnGlobalInviteJoinCallBack(bool _isOk)
    {
    }

    /// <summary>
    /// On success the kicked slot's index is raised as LeaveTeamEvent, the same event used for a
    /// teammate leaving. With no subscriber, only a log line is written.
    /// </summary>
    private void OnKickTeammateCallBack(bool _isOk, int _index)
    {
        if (_isOk)
        {
            if (LeaveTeamEvent != null)
            {
                LeaveTeamEvent(_index);
            }
            else
            {
                CatDebugger.Log(string.Format("Error PlayerId:{0}", _index));
            }
        }
        if (kickTeammateCallBack_UI != null)
        {
            kickTeammateCallBack_UI(_isOk);
        }
    }

    private void OnBeginFightCallBack(bool _isOk)
    {
        if (_isOk)
        {
        }
        if (beginFightCallBack_UI != null)
        {
            beginFightCallBack_UI(_isOk);
        }
    }

    private void OnQueryInviteeListCallBack(bool _isOk, List<BIInviteeData> _inviteeList)
    {
        if (_isOk)
        {
        }
        if (queryInviteeListCallBack_UI != null)
        {
            queryInviteeListCallBack_UI(_isOk, _inviteeList);
        }
    }

    private void BuyRewardTimesCallBack(bool _ok)
    {
        if (_ok)
        {
            //刷新奖励
            RefreshRewards();
        }
        if (buyRewardTimesCallBack != null)
        {
            buyRewardTimesCallBack(_ok);
        }
    }
#endregion

    #region 消息推送相应函数

    /// <summary>
    /// 加入队伍通知
    /// </summary>
    /// <param name="_index"></param>
    private void AddTeammateNotify(int _index)
    {
        // Each of these handlers re-raises the model's slot index unchanged, and does nothing when
        // the UI has no subscriber.
        if (JoinTeamEvent != null)
        {
            JoinTeamEvent(_index);
        }
    }

    /// <summary>
    /// 离开队伍通知
    /// </summary>
    /// <param name="_index"></param>
    private void LeaveTeamNotify(int _index)
    {
        if (LeaveTeamEvent != null)
        {
            LeaveTeamEvent(_index);
        }
    }

    /// <summary>
    /// 准备状态改变通知
    /// </summary>
    /// <param name="_index"></param>
    private void ChangeReadyNotify(int _index)
    {
        if (ChangeReadyEvent != null)
        {
            ChangeReadyEvent(_index);
        }
    }

    /// <summary>
    /// 阵型改变通知
    /// </summary>
    /// <param name="_index"></param>
    private void ChangeFormNotify(int _index)
    {
        if (ChangeHeroesEvent != null)
        {
            ChangeHeroesEvent(_index);
        }
    }

    #endregion

    /// <summary>
    /// 刷新奖励根据
    /// </summary>
    private void RefreshRewards()
    {
        // The boss reference row is looked up by the model's current boss id and level.
        RefbossRaid refbossRaid = RefbossRaid.GetRefData(BossId, BossLevel);
        rewards = new List<Reward>();
        Reward reward = null;
        // When used times reach the total, the guaranteed rewards are listed; otherwise the base
        // rewards are. For example, with 3 used and a total of 3, the guaranteed list is used.
        if (GetHasRewardTimes() >= GetTotalRewardTimes())
        {
            // The item and count lists are paired by index, so each count list must be at least as
            // long as its item list.
            for (int i = 0; i < refbossRaid.guaranteedReward.Count; i++)
            {
                reward = new Reward();
                reward.ItemId = refbossRaid.guaranteedReward[i];
                reward.Count = refbossRaid.guaranteedRewardNum[i];
                rewards.Add(reward); 
            }
        }else
        {
            for (int i = 0; i < refbossRaid.baseReward.Count; i++)
            {
                reward = new Reward();
                reward.ItemId = refbossRaid.baseReward[i];
                reward.Count = refbossRaid.baseRewardNum[i];
                rewards.Add(reward);
            }
        }
    }

    private void InitActivityTime()
    {
        activityTimeSet = new List<ActivityTime>();

        // 获取当前时间
        System.DateTime curTime = TimeUtil.GetCurrentTimeByClient();

        // 配置文本，每段为“[开始分钟,结束分钟]”，以“;”分隔
        string activityTimeStr = RefGeneral.GetStringValue("BossRewardFixEventTime", string.Empty);

        //字符串按“;”分割成数组
        string[] spitBySem = activityTimeStr.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

        //去掉方括号后按“,”分割成开始和结束
        for (int i = 0; i < spitBySem.Length; i++)
        {
            spitBySem[i] = spitBySem[i].Replace("[", string.Empty);
            spitBySem[i] = spitBySem[i].Replace("]", string.Empty);
            string[] spitbyComma = spitBySem[i].Split(',');

            //获取当前的年月日 加上 配置的分钟数
            //600000000 ticks 为一分钟
            System.DateTime startTime = new System.DateTime(curTime.Year, curTime.Month, curTime.Day) + new System.TimeSpan(int.Parse(spitbyComma[0]) * 600000000L);
            System.DateTime endTime = new System.DateTime(curTime.Year, curTime.Month, curTime.Day) + new System.TimeSpan(int.Parse(spitbyComma[1]) * 600000000L);

            //将活动的最小和最后一秒加入活动时间数组
            activityTimeSet.Add(new ActivityTime(startTime, endTime));
        }
    }
}
