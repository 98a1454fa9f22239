/*
 * Runs the asynchronous arena lobby window. Controls are bound once by hierarchy path, then rank,
 * rewards, opponents and the defence team are drawn from the AsyncArenaPvpBiz passed in as the
 * window's biz. AddSubscribe sets Biz and wires the currency and refresh-count streams.
 * OnAfterOpen attaches button handlers, the session-rebuilt hook and Biz.RefreshOpponent, and
 * OnPreClose detaches them and stops both coroutines by name. ShowCountDown tracks the challenge
 * cooldown in RefreshTime, while ButtonStateBack counts down the refresh button's lockout in
 * ButtonTime; server calls go through IAsyncArenaData or IGeneralRank, whose callbacks open
 * follow-up windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Logic;
using UnityEngine.UI;

/// <summary>
/// Implementing IEscapeClickHandler lets the escape key act like the back button while this window
/// is open.
/// </summary>
public class AsyncArenaWin : UIBaseWindow, IEscapeClickHandler
{

    /// <summary>
    /// Holds one entry per reward slot, opponent slot and defence hero slot, sized from
    /// GeneralDefine; all three lists are cleared before refilling in OnInitGUI, so a repeated init
    /// does not append duplicates.
    /// </summary>
    private readonly List<Go_Reward> _CurReward = new List<Go_Reward>(); 
    private readonly List<Go_TargetAsyncArena> _TargetAsyncArenaList = new List<Go_TargetAsyncArena>();
    private readonly List<HeroPortraitCtrl> _GoTeamList = new List<HeroPortraitCtrl>(); 

    private Button mBtnBack;
    private Button mBtnAddDiamond;

    private Button mBtnAddVigor;
    private GameObject mGoImgVigor;
    private UIEventListener mListener;

    private Text mTxtDiamondNum;    
    private Text mTxtVigorNum;
    private Text mTxtReputation;

    private Image Img_RankSymbol;
    private Text Txt_RankGrade;

    private GameObject Go_Content;

    private Button Btn_RuleDescription;

    private Button Btn_Rank;
    private Button Btn_Record;
    private Button Btn_Shop;

    private GameObject Go_RankReward;

    private Text Txt_PlayRankNum;
    private Text Txt_No;
    private Text Txt_PlayPowerNum;
    private GameObject Go_Team;

    private Button Btn_Edit;
    private Text Txt_LimitNum;
    private Button Btn_Refresh;
    private Button Btn_Clear;
    private ImageEffect Btn_RefreshEffect;

    private Text Txt_RefreshText;
    private Button Btn_LimitAdd;
    private GameObject Go_TimeLeft;
    private Text Txt_TimeNum;
    private GameObject Go_TargetInfo;
    private Animator mAnimator;

    private AsyncArenaPvpBiz Biz;
    /// <summary>
    /// Seconds left on the challenge cooldown; ShowCountDown reloads it from Biz on every tick, and
    /// BtnClear_OnClick prices clearing the cooldown from it.
    /// </summary>
    double RefreshTime;
    /// <summary>
    /// Seconds left before the refresh button is usable again; ButtonStateBack counts it down to
    /// zero.
    /// </summary>
    double ButtonTime;
    /// <summary>
    /// Clearing price captured when the confirm box opens, so ArenaClearCD checks diamonds against
    /// the same amount the player was shown.
    /// </summary>
    int cost;
    /// <summary>
    /// Kept in a field so RequestArenaRecordCallBack builds ArenaRecordBiz from the same instance
    /// the record request was sent on.
    /// </summary>
    IAsyncArenaData iAsyncArenaData;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Go_Content = transform.Find("Go_Content").gameObject;

        Go_RankReward = Go_Content.transform.Find("Go_PlayerInfo/Go_RankReward").gameObject;

        Btn_Rank = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_Function/Go_Rank/Btn_Rank");
        Btn_Record = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_Function/Go_Record/Btn_Record");
        Btn_Shop = UGUITool.GetChildControl<Button>(Go_Content, "Go_PlayerInfo/Go_Function/Go_Shop/Btn_Shop");

        mBtnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");

        Btn_RuleDescription = UGUITool.GetChildControl<Button>(gameObject, "Btn_RuleDescription");

        Txt_No = UGUITool.GetChildControl<Text>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Go_Rank/Go_RankNum/Txt_No");
        Txt_PlayRankNum = UGUITool.GetChildControl<Text>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Go_Rank/Go_RankNum/Txt_PlayRankNum");

        _CurReward.Clear();
        // Reward slots are found by index suffix, e.g. with PvprewardNum 3 it binds Go_Reward_0,
        // Go_Reward_1 and Go_Reward_2.
        for (var i = 0; i < Singleton<GeneralDefine>.Instance.PvprewardNum; i++)
        {
            Go_Reward reward = new Go_Reward(transform.Find(String.Format("Go_Content/Go_PlayerInfo/Go_RankReward/Go_Reward_{0}", i)).gameObject);
            _CurReward.Add(reward);
        }

        _TargetAsyncArenaList.Clear();
        Go_TargetInfo = Go_Content.transform.Find("Go_TargetInfo").gameObject;
        for (var i = 0; i < Singleton<GeneralDefine>.Instance.PvpopponentNum; i++)
        {
            _TargetAsyncArenaList.Add(Go_TargetInfo.transform.Find(string.Format("OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_{0}", i)).GetComponent<Go_TargetAsyncArena>());
        }

        Txt_PlayPowerNum = UGUITool.GetChildControl<Text>(Go_Content, "Go_DefenceTeam/Go_TeamPower/Txt_PlayPowerNum");

        Btn_Edit = UGUITool.GetChildControl<Button>(Go_Content, "Go_DefenceTeam/Btn_Edit");

        Go_Team = Go_Content.transform.Find("Go_DefenceTeam/Go_Team").gameObject;
        _GoTeamList.Clear();
        for (var i = 0; i < Singleton<GeneralDefine>.Instance.PvpSquadnumber; i++)
        {
            _GoTeamList.Add(Go_Team.transform.Find(string.Format("Go_HeroIcon_BattleSettlement_{0}/HeroHeadPortraitCtrl", i)).GetComponent<HeroPortraitCtrl>());
        }

        Txt_LimitNum = UGUITool.GetChildControl<Text>(Go_Content, "Go_Limit/Go_Times/Txt_LimitNum");

        Btn_Refresh = UGUITool.GetChildControl<Button>(Go_Content, "Go_Limit/Btn_Refresh");
        // The ImageEffect on the refresh button supplies BeginGray and EndGray, which mark the
        // lockout state.
        Btn_RefreshEffect = Btn_Refresh.GetComponent<ImageEffect>();

        Btn_LimitAdd = UGUITool.GetChildControl<Button>(Go_Content, "Go_Limit/Go_Times/Btn_LimitAdd");

        Go_TimeLeft = Go_Content.transform.Find("Go_Limit/Go_TimeLeft").gameObject;
        Txt_TimeNum = UGUITool.GetChildControl<Text>(Go_TimeLeft, "Txt_TimeNum");
        Txt_RefreshText = UGUITool.GetChildControl<Text>(Go_Content, "Go_Limit/Btn_Refresh/Txt_RefreshText");
        Btn_Clear = UGUITool.GetChildControl<Button>(Go_Content, "Go_Limit/Go_TimeLeft/Btn_Clear");

        mAnimator = GetComponent<Animator>();
        var Go_Top = transform.Find("Go_Top").gameObject;
        mBtnAddDiamond = UGUITool.GetChildControl<Button>(Go_Top, "Go_Diamond/Img_Base");
        mBtnAddVigor = UGUITool.GetChildControl<Button>(Go_Top, "Go_Vigor/Img_Base");

        mGoImgVigor = Go_Top.transform.Find("Go_Vigor/Img_Vigor").gameObject;
        mListener = UGUITool.AddMissingComponent<UIEventListener>(mGoImgVigor);

        mTxtDiamondNum = UGUITool.GetChildControl<Text>(Go_Top, "Go_Diamond/Txt_Num");
        mTxtVigorNum = UGUITool.GetChildControl<Text>(Go_Top, "Go_Vigor/Txt_Num");
        mTxtReputation = UGUITool.GetChildControl<Text>(Go_Top, "Go_Reputation/Txt_Num");


        Img_RankSymbol = UGUITool.GetChildControl<Image>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Img_RankSymbol");
        Txt_RankGrade = UGUITool.GetChildControl<Text>(Go_Content, "Go_PlayerInfo/Go_RankInfo/Txt_RankGrade");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Rank.onClick.AddListener(BtnRank_OnClick);
        Btn_Shop.onClick.AddListener(BtnShop_OnClick);
        Btn_Record.onClick.AddListener(BtnRecord_OnClick);

        mBtnBack.onClick.AddListener(BtnBack_OnClick);
        mBtnAddDiamond.onClick.AddListener(BtnDiamond_OnClick);
        mBtnAddVigor.onClick.AddListener(BtnAddVigor_OnClick);

        Btn_RuleDescription.onClick.AddListener(BtnRuleDescription_OnClick);

        Btn_Refresh.onClick.AddListener(BtnRefresh_OnClick);

        Btn_Edit.onClick.AddListener(BtnEdit_OnClick);

        Btn_LimitAdd.onClick.AddListener(BtnLimitAdd_OnClick);
        Btn_Clear.onClick.AddListener(BtnClear_OnClick);

        // Registered here and removed in OnPreClose, so the opponent list is re-requested after a
        // session rebuild only while this window is open.
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnSessionRebulit);

        // Biz is assigned in AddSubscribe; if it is still null here, the window does not redraw
        // when opponents refresh.
        if (Biz != null)
        {
            Biz.RefreshOpponent += InitInfo;
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // RemoveAllListeners clears every runtime listener on each button, so reopening the window
        // does not make a click fire twice.
        Btn_Rank.onClick.RemoveAllListeners();
        Btn_Shop.onClick.RemoveAllListeners();
        Btn_Record.onClick.RemoveAllListeners();

        mBtnBack.onClick.RemoveAllListeners();
        mBtnAddDiamond.onClick.RemoveAllListeners();
        mBtnAddVigor.onClick.RemoveAllListeners();

        Btn_RuleDescription.onClick.RemoveAllListeners();

        Btn_Refresh.onClick.RemoveAllListeners();

        Btn_Edit.onClick.RemoveAllListeners();

        Btn_LimitAdd.onClick.RemoveAllListeners();
        Btn_Clear.onClick.RemoveAllListeners();

        if (Biz != null)
        {
            Biz.RefreshOpponent -= InitInfo;
        }

        // The string overload of StopCoroutine matches the string overload used to start both
        // coroutines; stopping one that is not running has no effect.
        StopCoroutine("ButtonStateBack");

        StopCoroutine("ShowCountDown");


        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnSessionRebulit);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => OnVigorChange(x)));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(x => OnReputationChange(x)));
        // PvpRefreshNum feeds ChallengeTime, which shows the remaining refresh count.
        subscribe.Add(Singleton<CharacterMgr>.Instance.PvpRefreshNum.Subscribe(x => ChallengeTime(x)));

        // windowBiz must be an AsyncArenaPvpBiz; any other type leaves Biz null and the next line
        // throws.
        Biz = windowBiz as AsyncArenaPvpBiz;

        // RefreshTime is read before VipTimeReset because that check only acts when a cooldown is
        // pending; InitInfo needs Biz filled in before the coroutines start.
        RefreshTime = Biz.Refreshtime;
        VipTimeReset();
        ButtonTime = Biz.Buttontime;

        InitInfo();

        StartCoroutine("ShowCountDown");

        // A lockout still pending in Biz.Buttontime resumes greyed with its countdown; otherwise
        // the button shows its normal localized label right away.
        if (ButtonTime > 0)
        {
            Btn_RefreshEffect.BeginGray();
            StartCoroutine("ButtonStateBack");
        }
        else
        {
            Txt_RefreshText.text = GameMessage.GetLang("$Win_GeneralShop_04");
            Btn_RefreshEffect.EndGray();
        }
    }

    public bool OnEscapeClick()
    {
        // Returns false outside the Opened state so the escape press is not consumed; otherwise it
        // behaves exactly like the back button.
        if (windowState != WindowState.Opened)
            return false;

        BtnBack_OnClick();
        return true;
    }

    /// <summary>
    /// VIP3赠送刷新服务
    /// </summary>
    private void VipTimeReset()
    {
        // Asks Biz to reset the refresh time only when a cooldown is running and VIP level is at
        // least 3; the local RefreshTime is left as it is here.
        if (RefreshTime > 0 && Singleton<CharacterMgr>.Instance.VipLevel.Value >= 3)
        {
            Biz.SetRefreshtime();
        }

    }


    private void ChallengeTime(int _time)
    {
        // A count of zero is shown in red, e.g. 0 gives a red "0" and 2 gives a white "2".
        Txt_LimitNum.color = _time != 0 ? Color.white : Color.red;
        Txt_LimitNum.text = _time.ToString();
    }

    private void InitInfo()
    {
        // A mMyRank of 0 means the player is off the leaderboard: the rank prefix is hidden, the
        // grade reads Grading_6 and the rank reads OutLeaderboard; otherwise the grade key is
        // Grading_ plus mMyStage.
        Txt_No.gameObject.SetActive(Biz.mMyRank != 0);

        Txt_RankGrade.text = Biz.mMyRank != 0 ? GameMessage.GetLang(String.Format("Grading_{0}", Biz.mMyStage)) : GameMessage.GetLang("Grading_6");
        Txt_PlayRankNum.text = Biz.mMyRank != 0 ? Biz.mMyRank.ToString() : GameMessage.GetLang("OutLeaderboard");

        // The grade icon is always chosen from mMyStage, even when the player is unranked.
        RefIcon.SetSprite(Img_RankSymbol, string.Format("Icon_Grade_{0}", Biz.mMyStage));

        // Loops over the bound slot count, so Biz.CurAward must hold at least PvprewardNum
        // entries.
        for (var i = 0; i < _CurReward.Count; i++)
        {
            AsyncArenaSwipeBonusData d = Biz.CurAward[i];
            RefUniformItem item = RefUniformItem.GetRefdata(d.mItemId);

            var reward = _CurReward[i];
            RefIcon.SetSprite(reward.Img_ItemIcon, item.Icon);
            _CurReward[i].Txt_Num.text = Biz.CurAward[i].mItemNum.ToString();
        }

        // Biz.OpponentInfoList must hold at least PvpopponentNum entries; each slot receives its
        // opponent data together with the biz.
        for (var i = 0; i < Singleton<GeneralDefine>.Instance.PvpopponentNum; i++)
        {
            _TargetAsyncArenaList[i].InitInfo(Biz.OpponentInfoList[i], Biz);
        }

        var Power = 0;
        for (var i = 0; i < Singleton<GeneralDefine>.Instance.PvpSquadnumber; i++)
        {
            // Slots past the end of HeroList and hero id 0 both count as empty. With
            // PvpSquadnumber 5 and HeroList [11, 0, 7], slots 0 and 2 show heroes and add their
            // fight power, and slots 1, 3 and 4 are cleared with all-zero content.
            var heroid = i >= Biz.DefenderbattleTeamBiz.HeroList.Count ? 0 : Biz.DefenderbattleTeamBiz.HeroList[i];
            if (heroid != 0)
            {
                Power += HeroModule.BizHero.GetFightPower(heroid);
                var bo = HeroModule.BizHero.GetBoHero(heroid, true);
                _GoTeamList[i].SetContent(bo.id, bo.rankLevel.Value, bo.level.Value, bo.starLevel.Value);
            }
            else
            {
                _GoTeamList[i].SetContent(0, 0, 0, 0);
            }
        }

        Txt_PlayPowerNum.text = Power.ToString();
    }

    IEnumerator ShowCountDown()
    {
        // Each tick re-reads the remaining seconds from Biz and shows one less, e.g.
        // GetRefreshtime returning 65 displays 64 seconds. Once the decremented value is 0 or
        // below, the loop ends and the timer panel hides.
        Go_TimeLeft.SetActive(RefreshTime > 0);
        while (RefreshTime > 0)
        {
            RefreshTime = Biz.GetRefreshtime();
            RefreshTime--;
            Txt_TimeNum.text = TimeUtil.ConvertSecondsToFormatStringMS((int)RefreshTime);
            yield return new WaitForSeconds(1f);
        }
        Go_TimeLeft.SetActive(false);

    }

    IEnumerator ButtonStateBack()
    {
        // Shows the remaining lockout at once, then decrements once per second; starting from 3,
        // the label goes 3, 2, 1, 0 over three seconds before the button is un-greyed.
        Txt_RefreshText.text = TimeUtil.ConvertSecondsToFormatStringMS((int)ButtonTime);

        while (ButtonTime > 0)
        {
            yield return new WaitForSeconds(1f);
            ButtonTime--;
            Txt_RefreshText.text = TimeUtil.ConvertSecondsToFormatStringMS((int)ButtonTime);
        }
        Txt_RefreshText.text = "Refresh";
        Btn_RefreshEffect.EndGray();
    }

    void OnDiamondChange(int goldNum)
    {
        mTxtDiamondNum.text = goldNum.ToString();
    }

    void OnVigorChange(int vigorNum)
    {
        // Vigor is shown against the limit read at the moment of change, e.g. 45 with a limit of
        // 120 gives "45/120".
        mTxtVigorNum.text = vigorNum + "/" + Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
    }

    void OnReputationChange(int reputation)
    {
        mTxtReputation.text = reputation.ToString();
    }


    private void BtnLimitAdd_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaPurchaseWin");
    }

    /// <summary>
    /// 刷新对手
    /// </summary>
    private void BtnRefresh_OnClick()
    {

        // A refresh needs at least one remaining PvpRefreshNum; otherwise a tip appears and
        // neither the request nor the lockout starts.
        if (Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChallengeTimesTips_2"), 200, 1f);
            return;
        }
        IAsyncArenaData data = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        data.AgainRequestOpponentList();

        // Starts a 3-second lockout: the label counts down, the button greys out, and
        // IgnoreRaycast receives the same 3.
        ButtonTime = 3;
        StartCoroutine("ButtonStateBack");
        Btn_RefreshEffect.BeginGray();
        UGUITool.IgnoreRaycast(Btn_Refresh.gameObject, 3);
        // TimeSpan(30000000L) is 30,000,000 ticks of 100 ns, i.e. 3 seconds, so the expiry stored
        // on the data matches ButtonTime.
        data.SetButtonTime(DateTime.Now + new TimeSpan(30000000L));
    }

    /// <summary>
    /// "战斗次数清空CD"
    /// </summary>
    void BtnClear_OnClick()
    {
        // The price depends on the cooldown seconds remaining now and is saved in cost for the
        // confirm handler.
        cost = Biz.GetCost((int)RefreshTime);
        string content = string.Format(GameMessage.GetLang("ArenaClear"), cost);

        // The first callback does nothing; only the second one runs ArenaClearCD.
        GameMessage.ConfirmCancelBox(content, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
        {

        }, delegate
        {
            ArenaClearCD();
        });
    }

    void ArenaClearCD()
    {
        // If diamonds fall short, the recharge screen opens instead of sending the clear request.
        if (cost > Singleton<CurrencyMgr>.Instance.DiamondCount.Value)
        {
            Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
            return;
        }
        IAsyncArenaData data = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        data.RequestArenaClearCD(ArenaClearCDCallBack);
    }

    void ArenaClearCDCallBack(bool _isok)
    {
        // Only a successful clear hides the timer panel; a failed request changes nothing.
        if (_isok)
        {
            Go_TimeLeft.SetActive(false);
        }

    }

    private void BtnEdit_OnClick()
    {
        // Both arena windows close before TeamEditWin opens with a biz set up to edit the
        // async-arena defender team.
        var teamEditBiz = new TeamEditBiz(true, EDungeonType.AsyncBattle, EDungeonTeamType.Defender, TeamEditType.DefendAsyncArena);
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaBgWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin", true);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz);
    }

    private void BtnRuleDescription_OnClick()
    {
        // The arena's rules are the general rules window's row 104.
        GameMessage.OpenGeneralRuleWin(104);
    }

    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaBgWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin", true);

        // Reopens the windows of the area the player came from; an area not listed here reopens
        // nothing.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
        }
        // Resetting the dungeon type and sending the red-point message happen for every area.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.None;
        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint);

    }
    void QueryAsypvpInfoListCallBack(bool _isOk)
    {
        // Skips opening when the query failed or GeneralRankWin is already open, so repeated
        // clicks do not stack rank windows.
        if (_isOk && !Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralRankWin"))
        {
            IGeneralRank data = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
            IAsyncArenaData assdata = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            // Rank and score come from the IGeneralRank data the query has just filled.
            var biz = new GeneralRankBiz(data, assdata, data.GetmyRank(), data.GetmyScore(), GeneralRankType.Asypvprank);
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", biz);

        }
    }

    private void BtnRank_OnClick()
    {
        IGeneralRank data = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
        data.QueryAsypvpInfoList(QueryAsypvpInfoListCallBack);
    }

    void BtnShop_OnClick()
    {

        // OnShopReady closes this window once the shop reports it is ready; OnShopClose asks for a
        // fresh opponent list when the shop closes.
        GeneralShopBiz.OpenGeneraShop(ShopType.ReputationShop, OnShopReady, OnShopClose);

    }

    private void OnShopReady(bool value)
    {
        if (value)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin", true);
        }
    }

    private void OnShopClose()
    {
        IAsyncArenaData data = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        data.RequestOpponentList();
    }

    private void BtnRecord_OnClick()
    {
        iAsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        iAsyncArenaData.RequestArenaRecord(RequestArenaRecordCallBack);
    }


    void RequestArenaRecordCallBack(bool _isOk)
    {
        if (_isOk)
        {
            var biz = new ArenaRecordBiz(iAsyncArenaData);
            Singleton<UIWindowController>.Instance.OpenWindow("ArenaRecordWin", biz);
        }
    }


    void BtnDiamond_OnClick()
    {
        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
    }

    void BtnAddVigor_OnClick()
    {
        var data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        var biz = new ItemPurchaseBiz(data, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("PurchaseWin", biz);
    }

    public void OnSessionRebulit()
    {
        // Requests the opponent list again after the session is rebuilt.
        IAsyncArenaData _data = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        _data.AgainRequestOpponentList();
    }

}
