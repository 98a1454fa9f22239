/*
 * Holds the logged-in player's profile as UniRx reactive values (team, VIP, guild, combat power
 * and assorted counters) and keeps them in step with server pushes. Init creates each reactive
 * property and registers notify handlers on LogicSession, and UnInit removes handlers again. Init
 * must therefore run before anything subscribes to a property or calls a Change method. Incoming
 * notifies are unpacked into message objects, written into the properties, and forwarded to models
 * from PersistentMgr, to UI windows, or to Lua through Util.CallMethod. Two countdowns, one for
 * the VIP upgrade and one for the lucky discount, run as GameTimer update callbacks that remove
 * themselves when they run out.
 */
using System;
using UniRx;
using UnityEngine;
using System.Collections.Generic;
using NetClient;
using LuaFramework;
using UnityEngine.UI;

public class CharacterMgr : Singleton<CharacterMgr>, ICharacterCombatPower
{
    public ReactiveProperty<int> VipLevel { get; private set; }
    public ReactiveProperty<int> VipExp { get; private set; }
    public ReactiveProperty<string> TeamName {  get; private set; }
    public ReactiveProperty<int> TeamLevel { get; private set; }
    public ReactiveProperty<string> TeamHeadFrame { get; private set; }
    public ReactiveProperty<int> TeamHeadIconId { get; private set; }
    public ReactiveProperty<int> Sex { get; set; }
    public ReactiveProperty<int> CombatPower { get; private set; }

    /// <summary>
    /// Running total of combat power gained through ChangeCombatPower since the last
    /// GetCombatPowerDeviationValue call; decreases are never subtracted from it.
    /// </summary>
    public int CombatPowerDeviationValue = 0;
    public ReactiveProperty<string> GuildName {  get; private set; }
    public ReactiveProperty<int> GuildId { get; private set; }
    public ReactiveProperty<int> HeroLevelUpperLimit { get; private set; }
    public ReactiveProperty<int> PlayerId { get; private set; }
    public ReactiveProperty<int> ServerId { get; private set; }
    public ReactiveProperty<int> Exp { get; private set; }
    public ReactiveProperty<int> ExpUpgradeNeed { get; private set; }
    public ReactiveProperty<int> curAreaIndex { get; private set; }
    public ReactiveProperty<int> UgcScore { get; private set; }
    public ReactiveProperty<int> historyhighest { get; set; }
    //新邮件数量
    public int newMail { get; set; }
    public ReactiveProperty<int> GlyphsRandom { get; set; }
    public ReactiveProperty<int> GlyphsDiamondRandom { get; set; }
    public ReactiveProperty<int> PvpRefreshNum { get; set; }
    public int ArenaFightCountBuy { get; set; }    
    public bool isFristChangePlayerName = true;
    public ReactiveProperty<bool> isRecharge { get; set; }                      //是否充值
    public ReactiveProperty<bool> OpenServiceFlag { get; set; }    //开服成就
    public ReactiveProperty<bool> OpenServiceSwitch { get; set; }  //开服成就开关
    /// <summary>升级VIP倒计时</summary>
    public int VipUpCountDown = 0;

    /// <summary>历史充值钻石</summary>
    public int historyBuyDiaTotal = 0;
    public ReactiveProperty<bool> isTriggeredDiscount { get; set; }      //是否触发幸运折扣
    /// <summary>幸运折扣倒计时</summary>
    public float TriggeredDiscountCountdownTime = 0;

    /// <summary>
    /// Wall-clock moment of the last discount countdown step; TriggeredDiscountCountdown subtracts
    /// the time elapsed since it, so it is reset whenever a new countdown starts.
    /// </summary>
    private DateTime oldDateTime;

    /// <summary>
    /// Replaces every reactive property with a fresh instance holding its default, such as
    /// TeamLevel 1 and curAreaIndex -1, so subscriptions taken on earlier instances no longer see
    /// updates; bind UI only after this runs.
    /// </summary>
    public void Init()
    {
        VipLevel = new ReactiveProperty<int>(0);
        VipExp = new ReactiveProperty<int>(0);
        TeamName = new ReactiveProperty<string>();
        TeamLevel = new ReactiveProperty<int>(1);
        TeamHeadFrame = new ReactiveProperty<string>();
        TeamHeadIconId = new ReactiveProperty<int>(111);
        CombatPower = new ReactiveProperty<int>(0);
        GuildName = new ReactiveProperty<string>();
        GuildId = new ReactiveProperty<int>();
        HeroLevelUpperLimit = new ReactiveProperty<int>();
        PlayerId = new ReactiveProperty<int>(0);
        ServerId = new ReactiveProperty<int>(0);
        UgcScore = new ReactiveProperty<int>(0);
        Exp = new ReactiveProperty<int>();
        historyhighest = new ReactiveProperty<int>();
        GlyphsRandom = new ReactiveProperty<int>(10);
        GlyphsDiamondRandom = new ReactiveProperty<int>();
        PvpRefreshNum = new ReactiveProperty<int>(0);
        ExpUpgradeNeed = new ReactiveProperty<int>();
        curAreaIndex = new ReactiveProperty<int>(-1);
        Sex = new ReactiveProperty<int>(1);
        isFristChangePlayerName = true;
        isRecharge = new ReactiveProperty<bool>(false);
        isTriggeredDiscount = new ReactiveProperty<bool>(false);
        VipUpCountDown = 0;
        historyBuyDiaTotal = 0;
        OpenServiceFlag = new ReactiveProperty<bool>(false);
        OpenServiceSwitch = new ReactiveProperty<bool>(false);
        // ResetNotify is registered here and again further down with OnResetNotify, so one reset
        // push reaches both handlers.
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecv_ResetNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.RecvNewMailNotify, OnRecv_ReadNewMail);
        LogicSession.Instance.RegNotifyHandler(InCodes.MaxPowerChangedNotify, OnRecv_MaxPowerChangedNotify);
        //聊天
        LogicSession.Instance.RegNotifyHandler(InCodes.ChatWorldNotify, OnRecv_ChatWorld);
        LogicSession.Instance.RegNotifyHandler(InCodes.ChatPrivateNotify, OnRecv_ChatPrivate);
        LogicSession.Instance.RegNotifyHandler(InCodes.GmScrollerMessageNotify, OnRecv_ChatSys);

        //队伍升级
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateTeamLevelNotify, OnTeamLevelChangeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateTeamLevelUpRewardNotify,OnUpdateTeamLevelUpRewardNotify);
        //Vip升级
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateVipInfoNotify, OnVipLevelChangeNotify);
        //首充相关
        LogicSession.Instance.RegNotifyHandler(InCodes.ActivityFirstRechargeOkNotify, OnActivityFirstRechargeOkNotify);

        //联盟指引帮助
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddHeroShardHelpNotify, OnAddHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildUpdateHeroShardHelpNotify, OnUpdateHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddUgcBoxHelpNotify, OnAddUgcBoxHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildRemoveUgcBoxHelpNotify, OnRemoveUgcBoxHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildUpdateUgcBoxHelpNotify, OnUpdateUgcBoxHelpNotify);

        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnResetNotify);
        // The lucky discount handler is registered both as an internal notify and as a normal one,
        // so it runs for either source of LuckyDiscountNotify; UnInit removes both registrations.
        LogicSession.Instance.RegInteralNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
    }

    /// <summary>
    /// Unregisters using the same InCodes and method pairs that Init registered, including both
    /// lucky discount registrations.
    /// </summary>
    public void UnInit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecv_ResetNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.MaxPowerChangedNotify, OnRecv_MaxPowerChangedNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ChatWorldNotify, OnRecv_ChatWorld);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ChatPrivateNotify, OnRecv_ChatPrivate);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GmScrollerMessageNotify, OnRecv_ChatSys);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateTeamLevelNotify, OnTeamLevelChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateTeamLevelUpRewardNotify, OnUpdateTeamLevelUpRewardNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateVipInfoNotify, OnVipLevelChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ActivityFirstRechargeOkNotify, OnActivityFirstRechargeOkNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddHeroShardHelpNotify, OnAddHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildUpdateHeroShardHelpNotify, OnUpdateHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddUgcBoxHelpNotify, OnAddUgcBoxHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildRemoveUgcBoxHelpNotify, OnRemoveUgcBoxHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildUpdateUgcBoxHelpNotify, OnUpdateUgcBoxHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnResetNotify);
        LogicSession.Instance.UnregInteralNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
    }
    /// <summary>
    /// Each Do* action only shows a localized tip looked up by key and changes no state.
    /// </summary>
    public void DoSetHeadIcon()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("PortraitChangeNotAvailable").Content, 200f, 1f);
    }
    public void DoChangeName()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("TeamNameChangeNotAvailable").Content, 200f, 1f);
    }
    public void DoBindAccount()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("AccountBindingNotAvailable").Content, 200f, 1f);
    }
    public void DoExitGuild()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("GuildQuiNotAvailable").Content, 200f, 1f);
    }
    public void DoOpenSystemSet()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("SystemSettingsNotAvailable").Content, 200f, 1f);
    }
    /// <summary>
    /// 修改队伍名称
    /// </summary>
    /// <param name="_name"></param>
    public void ChangTeamName(string _name)
    {
        // Null or empty names are ignored. A valid name is also copied to
        // ThirdPlatformConfig.PlayerName, which the level-up statistics string reads.
        if (!string.IsNullOrEmpty(_name))
        {
            TeamName.Value = _name;
            ThirdPlatformConfig.PlayerName = _name;
        }
    }
    
    /// <summary>
    /// 改变队伍等级
    /// </summary>
    /// <param name="_teamLevel"></param>
    public void ChangeTeamLevel(int _teamLevel)
    {
        // The level is set before TeamLevelUpgrade is broadcast, so anything reading TeamLevel
        // after the message sees the new value.
        TeamLevel.Value = _teamLevel;
        MsgSender.SendMsg(SendType.TeamLevelUpgrade, null);
    }

    /// <summary>
    /// 改变队伍头像框
    /// </summary>
    /// <param name="_iconId"></param>
    public void ChangeTeamHeadFrame(string _iconId)
    {
        TeamHeadFrame.Value = _iconId;
    }

    /// <summary>
    /// 改变队伍头像
    /// </summary>
    /// <param name="_iconId"></param>
    public void ChangeTeamHeadIcon(int _iconId)
    {
        TeamHeadIconId.Value = _iconId;
    }

    /// <summary>
    /// 改变玩家战斗力
    /// </summary>
    /// <param name="_value"></param>
    public void ChangeCombatPower(int _value)
    {
        // Only increases are added to the deviation. With CombatPower at 1000, a value of 1200
        // adds 200; a later 1100 adds nothing but still lowers CombatPower to 1100.
        if (_value > CombatPower.Value)
        {
            CombatPowerDeviationValue = CombatPowerDeviationValue + (_value - CombatPower.Value);
        }
        CombatPower.Value = _value;
    }

    /// <summary>
    /// 获取玩家战斗力偏移后的数值
    /// </summary>
    /// <returns>返回战斗力偏移值</returns>
    public int GetCombatPowerDeviationValue()
    {
        // Read-and-clear: returns the gain accumulated since the previous call and resets it to 0,
        // so a second call made right after returns 0.
        int value = CombatPowerDeviationValue;
        CombatPowerDeviationValue = 0;
        return value;
    }

    /// <summary>
    /// 减少战斗力
    /// </summary>
    /// <param name="_fighting"></param>
    public void ReduceFighting(int _fighting)
    {
        // Writes the value directly without touching CombatPowerDeviationValue, unlike
        // ChangeCombatPower.
        CombatPower.Value = _fighting;
    }
    /// <summary>
    /// 改变玩家帮会信息
    /// </summary>
    /// <param name="_guildName"></param>
    /// <param name="_guildId"></param>
    public void ChangeGuild(string _guildName, int _guildId)
    {
        // The id is written before the name, so a GuildId subscriber that reads GuildName during
        // its callback still sees the old name.
        GuildId.Value = _guildId;
        GuildName.Value = _guildName;
    }

    public void ChangeCurAreaIndex(int _id)
    {
        curAreaIndex.Value = _id;
    }

    /// <summary>
    /// Fractional seconds carried between frames for the VIP countdown.
    /// </summary>
    private float deltaTime = 0.0f;
    public void StartVipUpCountDown()
    {
        // Del before Add keeps repeated starts from stacking a second copy of the callback.
        GameTimer.Instance.UpdateCallBack.Del(VipUpCountDownUpdate);
        GameTimer.Instance.UpdateCallBack.Add(VipUpCountDownUpdate);
    }

    private void VipUpCountDownUpdate(float _deltaTimie)
    {
        // While VipUpCountDown is positive, frame time accumulates and one second is taken off per
        // frame in which the total passes 1. For example, 0.98 plus a 0.05 frame gives 1.03, which
        // leaves 0.03 and lowers the countdown by one.
        if (VipUpCountDown > 0)
        {
            deltaTime += _deltaTimie;
            if (deltaTime > 1)
            {
                deltaTime--;
                VipUpCountDown--;
            }
            return;
        }

        // Once the countdown is zero or below, this asks the Lua VipQueryInfo module to send its
        // query to the server, then the callback removes itself, so the query fires once per
        // start.
        Util.CallMethod("VipQueryInfo", "SendPotocolToServer");
        GameTimer.Instance.UpdateCallBack.Del(VipUpCountDownUpdate);
    }


    private void OnRecv_ResetNotify(ProtoRecv _protoRecv)
    {
        // Daily reset: clears the challenge counts in ChapterModel first, then broadcasts
        // ResetChallangeNum so listeners read the cleared model.
        ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        chapterModel.ResetDailyChallengeTimes();
        MsgSender.SendMsg(SendType.ResetChallangeNum);
    }
    private void OnRecv_ReadNewMail(ProtoRecv _protoRecv)
    {
        // The push payload is not unpacked here; the mail editor fetches the new mail itself.
        IMailBoxEditor mailEditor = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxEditor>();
        mailEditor.GetNewMail();
    }

    private void OnRecv_ChatWorld(ProtoRecv _protoRecv)
    {
        // Each chat handler unpacks its own message type, wraps the payload in ChatData and hands
        // it to the shared IChatData model through the matching Receive method; GM scroller
        // messages are tagged ChatType.SysChat.
        ChatWorldNotify _notify = new ChatWorldNotify();
        _protoRecv.UnPack(_notify);
        IChatData data = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        ChatData worldData = new ChatData(_notify._data);
        data.ReceiveWorld(worldData);
    }
    private void OnRecv_MaxPowerChangedNotify(ProtoRecv _protoRecv)
    {
        MaxPowerChangedNotify _notify = new MaxPowerChangedNotify();
        _protoRecv.UnPack(_notify);
    }
    private void OnRecv_ChatPrivate(ProtoRecv _protoRecv)
    {
        ChatPrivateNotify _notify = new ChatPrivateNotify();
        _protoRecv.UnPack(_notify);
        IChatData data = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        ChatData worldData = new ChatData(_notify._data);
        data.ReceivePrivate(worldData);
    }
    private void OnRecv_ChatSys(ProtoRecv _protoRecv)
    {
        GmScrollerMessageNotify _notify = new GmScrollerMessageNotify();
        _protoRecv.UnPack(_notify);
        IChatData data = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        ChatData worldData = new ChatData(_notify._message_content,ChatType.SysChat);
        data.ReceiveSysChat(worldData);
    }

    private void OnTeamLevelChangeNotify(ProtoRecv _recv)
    {
        UpdateTeamLevelNotify _notify = new UpdateTeamLevelNotify();
        _recv.UnPack(_notify);
        // Level and experience are taken straight from the server, with _exp cast down to int.
        this.TeamLevel.Value = _notify._level;
        this.Exp.Value = (int)_notify._exp;
        CatDebugger.Log(string.Format("同步:  <color=yellow>队伍等级</color> ;数量:<color=yellow>{0}</color>", this.TeamLevel.Value));
        CatDebugger.Log(string.Format("同步:  <color=yellow>队伍经验</color> ;数量:<color=yellow>{0}</color>", this.Exp.Value));
    }

    private void OnUpdateTeamLevelUpRewardNotify(ProtoRecv _protoRecv) 
    {
        UpdateTeamLevelUpRewardNotify _notify = new UpdateTeamLevelUpRewardNotify();
        _protoRecv.UnPack(_notify);
        // The comparison must happen before TeamLevel is overwritten. When the level did not rise,
        // the level is still synced but no reward window or statistics event is produced.
        bool isUp = TeamLevel.Value < _notify._level;

        TeamLevel.Value = _notify._level;

        if (!isUp)
            return;

        // The biz gets the hero, equipment and item sets, and the equipment is also added to
        // ItemManager before the window opens.
        TeamLevelUpBiz _biz = new TeamLevelUpBiz(_notify._reaward._hero_set, _notify._reaward._equip_set,_notify._reaward._item_set);
        ItemManager.Instance.AddEquipList(_notify._reaward._equip_set);
        UIWindowController.Instance.OpenWindow("TeamLevelUPWin",_biz);

        // Reports the new level to the third-party platform as one string whose fields are joined
        // by the ";_;_;" separator, in this order: account, server id, server name, player id,
        // player name, level.
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(12/* 等级上升 */, ";_;_;", ThirdPlatformConfig.AccountID, ";_;_;", ThirdPlatformConfig.ServerID, ";_;_;",
                ThirdPlatformConfig.ServerName, ";_;_;", ThirdPlatformConfig.PlayerID, ";_;_;", ThirdPlatformConfig.PlayerName, ";_;_;", TeamLevel.Value));
    }

    private void OnVipLevelChangeNotify(ProtoRecv _protoRecv)
    {
        UpdateVipInfoNotify _notify = new UpdateVipInfoNotify();
        _protoRecv.UnPack(_notify);

        // The check runs before assignment, so only a VIP level increase requests convenient shop
        // info; the reply is handled in OnResp_ConvenientShop.
        if (_notify._vip_level > VipLevel.Value)
        {
            ProtoSender.Send_RequestConvenientShopInfo(4, OnResp_ConvenientShop);
        }

        VipLevel.Value = _notify._vip_level;
        VipExp.Value = (int)_notify._vip_exp;
        // Pushes the synced level and experience to the Lua-side CharacterMgr.
        Util.CallMethod("CharacterMgr", "SetVipInfo", VipLevel.Value, VipExp.Value);
    }

    private void OnActivityFirstRechargeOkNotify(ProtoRecv _protoRecv)
    {
        ActivityFirstRechargeOkNotify _notify = new ActivityFirstRechargeOkNotify();
        _protoRecv.UnPack(_notify);
        // Only the arrival of this notify matters; none of its fields are read.
        isRecharge.Value = true;
    }

    private void OnAddHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildAddHeroShardHelpNotify _notify = new GuildAddHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnUpdateHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildUpdateHeroShardHelpNotify _notify = new GuildUpdateHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnAddUgcBoxHelpNotify(ProtoRecv _protoRecv)
    {
        GuildAddUgcBoxHelpNotify _notify = new GuildAddUgcBoxHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnRemoveUgcBoxHelpNotify(ProtoRecv _protoRecv)
    {
        GuildRemoveUgcBoxHelpNotify _notify = new GuildRemoveUgcBoxHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnUpdateUgcBoxHelpNotify(ProtoRecv _protoRecv)
    {
        GuildUpdateUgcBoxHelpNotify _notify = new GuildUpdateUgcBoxHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnResetNotify(ProtoRecv _protoRecv)
    {
        ResetNotify _notify = new ResetNotify();
        _protoRecv.UnPack(_notify);

        BossInvadeModel bossModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();

    }

    private void OnTriggeredDiscountOnNotify(ProtoRecv _protoRecv)
    {
        LuckyDiscountNotify _notify = new LuckyDiscountNotify();
        _protoRecv.UnPack(_notify);

        // The server's remaining time becomes the local countdown. Purchased, positive-time and
        // expired cases are then handled in that order.
        TriggeredDiscountCountdownTime = (float)_notify._lastTs;

        ActivityFlashSalesWin.isPurchased = _notify._purchased;

        // A purchase closes the sale window and clears goodId, so a later offer for any goods id
        // is treated as new.
        if (_notify._purchased)
        {
            UIWindowController.Instance.CloseWindow("ActivityFlashSalesWin");

            ActivityFlashSalesWin.goodId = 0;
            isTriggeredDiscount.Value = false;

        }
        else if (TriggeredDiscountCountdownTime > 0)
        {
            isTriggeredDiscount.Value = true;
            // Baseline for the wall-clock countdown started below.
            oldDateTime = DateTime.Now;
            // A goods id different from the one already shown is a new offer. If MainWin is open,
            // the sale window opens after a one-second coroutine; otherwise MainWin is flagged to
            // open it. The same id only clears that flag.
            if (ActivityFlashSalesWin.goodId != _notify._goods_id)
            {
                //有这个包，1秒之后弹窗
                if (UIWindowController.Instance.IsWindowOpened("MainWin")==true)
                {
                    CoDelegator.Instance.StartCoroutine(Co_OpenActivityFlashSalesWinWaitForTime());
                }
                else
                    MainWin.isOpenActivityFlashSalesWin = true;
            }
            else
            {
                MainWin.isOpenActivityFlashSalesWin = false;
            }

            ActivityFlashSalesWin.goodId = _notify._goods_id;

            // Del then Add keeps a single countdown callback when discount notifies repeat.
            GameTimer.Instance.UpdateCallBack.Del(TriggeredDiscountCountdown);
            GameTimer.Instance.UpdateCallBack.Add(TriggeredDiscountCountdown);
        }
        else
        {
            // Zero or negative time without a purchase ends the offer.
            ActivityFlashSalesWin.goodId = 0;
            isTriggeredDiscount.Value = false;
        }
    }
    IEnumerator<WaitForSeconds> Co_OpenActivityFlashSalesWinWaitForTime()
    {
        yield return new WaitForSeconds(1f);
        UIWindowController.Instance.OpenWindow("ActivityFlashSalesWin", null, null);
    }
    /// <summary>
    /// 幸运折扣倒计时
    /// </summary>
    /// <param name="_delta"></param>
    private void TriggeredDiscountCountdown(float _delta)
    {
        // Ignores the frame delta and subtracts the wall-clock seconds TimeUtil reports since
        // oldDateTime, then moves the baseline. For example, 30 s left and 0.5 s since the last
        // step leaves 29.5. The offer ends only once the value drops below zero.
        TriggeredDiscountCountdownTime = TriggeredDiscountCountdownTime - (float)TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, oldDateTime);
        oldDateTime = DateTime.Now;
        if (TriggeredDiscountCountdownTime < 0)
        {
            isTriggeredDiscount.Value = false;
            GameTimer.Instance.UpdateCallBack.Del(TriggeredDiscountCountdown);
        }
    }
    
    private void OnResp_ConvenientShop(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Only two reply codes are handled and others are ignored; on success the goods of the
        // first rack become the convenient goods list.
        switch (_protoRecv.InCode)
        {
            case InCodes.QueryShopInfoOk:
                QueryShopInfoOk _queryOk = new QueryShopInfoOk();
                _protoRecv.UnPack(_queryOk);
                List<Rack> racks = _queryOk._racks;
                IShopData data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                data.SetConvenientGoodList(racks[0]._goods);
                break;
            case InCodes.OpNg:
                CatDebugger.LogError("便捷购买的商店信息获取失败");
                break;
        }
    }
}
