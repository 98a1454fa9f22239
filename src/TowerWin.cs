/*
 * Drives the tower-climbing screen. It caches its prefab's child controls once, attaches button
 * handlers when opened and removes them before closing, and repaints the selected tier whenever
 * the TowerBiz progress tier changes. The TowerBiz is taken from windowBiz in AddSubscribe and is
 * shared by every handler, so it must be set before OnAfterOpen reads it. ProgressUpdate fills the
 * tier panel and stores the tier in info, __towerId and requirePower, which the challenge, sweep
 * and reset handlers then reuse. LateUpdate turns the tower scroll position into a parallax offset
 * for the background and the front cloud layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using LitJson;
using UniRx;

/// <summary>
/// Holds the child controls of one star reward row: its star light, three item slots found as
/// Go_Reward0 to Go_Reward2, and the received, not-received and first-clear labels that InitReward
/// toggles.
/// </summary>
public struct Go_TowerReward
{
    public GameObject goReward;
    public Image imgstarlight;
    public ItemSlotCtrl[] goRewardItemList;
    public Text txtReceived;
    public Text txtNotReceived;
    public Text txtFirst;

    public Go_TowerReward(GameObject _goReward)
    {
        this.goReward = _goReward;
        imgstarlight = UGUITool.GetChildControl<Image>(goReward, "Img_star/Img_star_light");
        txtReceived = UGUITool.GetChildControl<Text>(goReward, "Txt_Received");
        txtNotReceived = UGUITool.GetChildControl<Text>(goReward, "Txt_NotReceived");
        txtFirst = UGUITool.GetChildControl<Text>(goReward, "Txt_First");

        // Fixed at three slots, matching the three indices InitReward walks; slots beyond a reward
        // list's length are hidden there.
        goRewardItemList = new ItemSlotCtrl[3];
        for (int i = 0; i < goRewardItemList.Length; ++i)
        {
            goRewardItemList[i] = UGUITool.GetChildControl<ItemSlotCtrl>(goReward, "Go_Reward" + i);
        }
    }
}

/// <summary>
/// Holds the child controls of one star condition tip, whose text CheckTowerInfo sets to that
/// star's condition.
/// </summary>
public struct Go_TowerTip
{
    public GameObject gotip;
    public Image imgstarlight;
    public Text txttip;

    public Go_TowerTip(GameObject _gotip)
    {
        this.gotip = _gotip;
        imgstarlight = UGUITool.GetChildControl<Image>(gotip, "Img_star/Img_star_light");
        txttip = UGUITool.GetChildControl<Text>(gotip, "Txt_tip");
    }
}

public class TowerWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Name used both to close this window and to register it in TeamEditWin.WindowNames.
    /// </summary>
    public static string towerWinName = "TowerWin";
    /// <summary>
    /// Static, so the localized tier-name format is loaded once and then shared by every instance
    /// of the window.
    /// </summary>
    private static string TowerName = string.Empty;
    private Text txtTowerIcon;//爬塔币
    private Text txtTomorrowReward;//明日奖励
    private Text txtLevelName;//关卡名字
    private Text txtStarNum;//持有的总星星数
    private Text[] txtFirstPassRewardNums;//初见奖励数量
    private Text txtPowerRequire;//战力需求
    private Text txtTotalStarNum;
    private GameObject goPowerRequire;
    private Image imageStar_1;
    private Image imageStar_2;
    private Image imageStar_3;
    private Image imageStarRewardRedPoint;
    private ClimbingTowerScrollRect towerScrollRect;
    private GameObject goStarReward;//满星奖励

    private Button btnWindowMask;//关御窗口
    private TowerStarRewardScrollRect starRewardScrollRect;//满星界面的列表滚动
    private Go_TowerReward[] Go_TowerRewardList = new Go_TowerReward[3];/// 三个奖励
    private Go_TowerTip[] Go_TowerTipList = new Go_TowerTip[3];/// 三个星
    private Button btnReset;//重置
    private Text txtResetTimes;//重置次数
    private Button btnFastPass;//快速通关
    private Text txtPassLevel;//快速通关层数
    private Image ImgPassRedPoint;//快速通关小红点
    private Button btnInfo;//说明
    private GameObject goRewardList;/// 奖励列表
    private Text txttip;/// 任务描述
    private GameObject goTips;/// 星级描述
    private Button btnBack;/// 返回
    private Button btnTowerShop;/// 爬塔商店
    private Button btnStarsReward;/// 满星奖励
    private Button btnChallenge;/// 挑战区域
    private ImageEffect btnChallengeEffect;/// 挑战区域
    private RectTransform backSky;/// 背景图
    private RectTransform frontCloud;/// 前景云
    private float originY = 0f;/// 起始坐标
    private float frontCloudOriginY = 0f;/// 起始坐标
    /// <summary>
    /// Velocity state that Vector3.SmoothDamp carries between LateUpdate calls for the background.
    /// </summary>
    private Vector3 curVel = Vector3.zero;

    private TowerBiz towerBiz;//爬塔逻辑
    private TowerTierInfo info;//当前的爬塔信息

    private ImageAction imageTip;
    private RefVip vip;

    /// <summary>
    /// Tier last accepted by ProgressUpdate; starts at 1 and is used when the scroll is first shown
    /// and to reselect the tier after a sweep.
    /// </summary>
    private int __towerId = 1;
    private FrontCloudScrollRect frontCloudScrollRect;//前景云滚动列表
    private float oldScrollRectNormalizedHeight = 0;
    private int requirePower = 0;//闯关样需求的战力阀值 

    /// <summary>
    /// Resolves and caches every control once by its path under the prefab root; tip and reward
    /// rows are wrapped by index (Go_tip0..2, Go_Reward_0..2), one per star level.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnReset = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Btn/Go_Reset/Btn_Reset");
        txtResetTimes = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_Btn/Go_Reset/Txt_Times");
        btnFastPass = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Btn/Go_FastPass/Btn_FastPass");
        txtPassLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_Btn/Go_FastPass/Txt_Level");
        ImgPassRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Bable/Front/Go_Btn/Go_FastPass/Btn_FastPass/Img_RedPoint");
        btnInfo = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Btn/Btn_Info");

        goRewardList = transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Detail/Go_RewardList").gameObject;
        txttip = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_LevelInfo/Go_Des/Txt_tip");
        goTips = transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Tips").gameObject;

        for (int i = 0; i < Go_TowerTipList.Length; i++)
        {
            Go_TowerTipList[i] = new Go_TowerTip(transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Tips/Go_tip" + i).gameObject);
        }

        for (int i = 0; i < Go_TowerRewardList.Length; i++)
        {
            Go_TowerRewardList[i] = new Go_TowerReward(transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Detail/Go_RewardList/Go_Reward_" + i).gameObject);
        }

        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Btn_Back");
        btnTowerShop = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Resources/Btn_Shop");
        btnStarsReward = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_StarResources/Btn_ClearReward");
        btnChallenge = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_LevelInfo/Btn_Challenge");
        btnChallengeEffect = btnChallenge.transform.GetComponent<ImageEffect>();

        txtTowerIcon = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_Resources/Txt_Num");
        txtStarNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_StarResources/Txt_Num");
        txtTomorrowReward = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_TomorrowReward/Txt_Num");
        imageTip = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_Bable/Front/Go_LevelInfo/Btn_Tip");

        GameObject goPanelTitle = transform.Find("Go_Bable/Front/Go_LevelInfo").gameObject;
        txtLevelName = UGUITool.GetChildControl<Text>(goPanelTitle, "Txt_LevelName");
        imageStar_1 = UGUITool.GetChildControl<Image>(goPanelTitle, "Go_Star/Img_Star0/Img_Star");
        imageStar_2 = UGUITool.GetChildControl<Image>(goPanelTitle, "Go_Star/Img_Star1/Img_Star");
        imageStar_3 = UGUITool.GetChildControl<Image>(goPanelTitle, "Go_Star/Img_Star2/Img_Star");
        imageStarRewardRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Bable/Front/Go_StarResources/Btn_ClearReward/Img_RedPoint");
        // Stays hidden until the red-point subscription in AddSubscribe reports a value.
        imageStarRewardRedPoint.enabled = false;
        goPowerRequire = gameObject.transform.Find("Go_Bable/Front/Go_LevelInfo/Go_PowerRequired").gameObject;
        txtPowerRequire = UGUITool.GetChildControl<Text>(goPowerRequire, "Txt_Num");

        towerScrollRect = UGUITool.GetChildControl<ClimbingTowerScrollRect>(gameObject, "Go_Bable/Go_ScrollRect");
        // The tower scroll stays hidden until OnAfterOpen has a TowerBiz to fill it with.
        if(null != towerScrollRect)
        {
			towerScrollRect.gameObject.SetActive(false);
        }

        goStarReward = transform.Find("Go_Bable/Front/Go_FullStarReward").gameObject;
        btnWindowMask = UGUITool.GetChildControl<Button>(goStarReward, "Btn_WindowMask");
        txtTotalStarNum = UGUITool.GetChildControl<Text>(goStarReward, "Go_RewardList/Go_Title/Txt_Num");
        starRewardScrollRect = UGUITool.GetChildControl<TowerStarRewardScrollRect>(goStarReward, "Go_RewardList/Go_ScrollRect");

        backSky = transform.Find("Go_Bable/Go_Bg") as RectTransform;
        // The starting Y positions of background and front cloud are the anchors from which
        // LateUpdate measures the parallax offset.
        originY = backSky.localPosition.y;
        frontCloud = transform.Find("Go_Bable/FrontCloud") as RectTransform;
        frontCloudOriginY = frontCloud.localPosition.y;

        frontCloudScrollRect = UGUITool.GetChildControl<FrontCloudScrollRect>(gameObject, "Go_Bable/FrontCloud");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Every listener added here is removed in OnPreClose, so each open/close cycle leaves one
        // listener per button.
        btnReset.onClick.AddListener(BtnReset_OnClick);
        btnFastPass.onClick.AddListener(BtnFastPass_OnClick);
        btnInfo.onClick.AddListener(BtnInfo_OnClick);
        btnBack.onClick.AddListener(OnBtn_Back);
        btnChallenge.onClick.AddListener(OnBtn_Challenge);
        btnTowerShop.onClick.AddListener(OnBtn_TowerShop);
        btnStarsReward.onClick.AddListener(OnBtn_StarsReward);
        btnWindowMask.onClick.AddListener(OnBtn_WindowMask);
        this.txtStarNum.text = towerBiz.GetTotalStars().ToString();
		towerScrollRect.gameObject.SetActive(true);
        // Shows the tower at __towerId without a scroll callback; InitInfo then loads the VIP row
        // and the reset counters.
        towerScrollRect.ShowTowerTier(__towerId, towerBiz,null, false);
        InitInfo();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Every later handler reads towerBiz, so this cast from windowBiz has to happen before
        // OnAfterOpen uses it.
        towerBiz = windowBiz as TowerBiz;
        towerBiz.RefreshInfo(true);
        // Each new progress tier value repaints the tier panel through ProgressUpdate.
        subscribe.Add(towerBiz.CurrentProgressTowerId.Subscribe(ProgressUpdate));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe((x) =>
        {
            txtTowerIcon.text = x.ToString();
        }));

        // The star-reward red point is driven only when the current stage is a MainStage;
        // otherwise it keeps the hidden state set in OnInitGUI.
        if(Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            TowerRedPointBiz redBiz = (Singleton<StageMgr>.Instance.Stage as MainStage).TowerRedPoint;
			subscribe.Add(redBiz.TowerRedPointStarsReward.Subscribe((x) =>
			{
				imageStarRewardRedPoint.enabled = x;
			}));
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Disposes the subscriptions from AddSubscribe and detaches the button and press handlers,
        // so a closed window no longer reacts to updates or clicks.
        DisposeSubscribe();
        btnReset.onClick.RemoveAllListeners();
        btnFastPass.onClick.RemoveAllListeners();
        btnInfo.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        btnChallenge.onClick.RemoveAllListeners();
        btnTowerShop.onClick.RemoveAllListeners();
        btnStarsReward.onClick.RemoveAllListeners();
        btnWindowMask.onClick.RemoveAllListeners();
        imageTip.RemovePressEvent(); 
    }

    //初始化
    private void InitInfo()
    {
        // The VIP row for the current VIP level supplies the maximum reset count shown by
        // RefreshReset and used to pick the reset cost.
        vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        RefreshReset();
        // Holding the tip image shows the star condition panel; releasing hides it.
        imageTip.SetPressEvent(0f, TipShow, TipHide);
    }

    //显示奖励提示
    private void TipShow()
    {
        goTips.SetActive(true);
    }

    //隐藏奖励提示
    private void TipHide()
    {
        goTips.SetActive(false);
    }

    //重置爬塔次数刷新
    private void RefreshReset()
    {
        // Shows resets left over the VIP maximum, e.g. 2/3; the fast-pass label shows GetMaxTower
        // and its red dot follows IsCanSweep.
        txtResetTimes.text = string.Format("{0}/{1}", towerBiz.TowerResetTimes, vip.towerResetTimes);
        txtPassLevel.text = towerBiz.GetMaxTower.ToString();
        ImgPassRedPoint.gameObject.SetActive(towerBiz.IsCanSweep());
    }

    /// <summary>
    /// 显示爬塔信息，包括奖励，描述信息
    /// </summary>
    /// <param name="_isInfo"></param>
    private void CheckTowerInfo(bool _isInfo)
    {
        // The tier comes from CurrentProgressTowerId, not a parameter. With false, only the reward
        // list is hidden and the tip texts keep their old values.
        goRewardList.SetActive(_isInfo);
        TowerTierInfo _info = towerBiz.GetTowerTierInfo(towerBiz.CurrentProgressTowerId.Value);

        if (_isInfo)
        {
            // Row n lists the rewards for star n+1, and tip n shows that star's condition text.
            InitReward(0, _info.refTower.star_1_RewardItemId, _info.refTower.star_1_RewardItemNum, _info);
            InitReward(1, _info.refTower.star_2_RewardItemId, _info.refTower.star_2_RewardItemNum, _info);
            InitReward(2, _info.refTower.star_3_RewardItemId, _info.refTower.star_3_RewardItemNum, _info);

            Go_TowerTipList[0].txttip.text = GameMessage.GetConditionString(_info.refTower.Star_1_Type, _info.refTower.Star_1_Condition);
            Go_TowerTipList[1].txttip.text = GameMessage.GetConditionString(_info.refTower.Star_2_Type, _info.refTower.Star_2_Condition);
            Go_TowerTipList[2].txttip.text = GameMessage.GetConditionString(_info.refTower.Star_3_Type, _info.refTower.Star_3_Condition);
        }
    }

    //每次Scroll回调时刷新图片的位置
    void LateUpdate()
    {
        // Work is done only on frames where the tower scroll's normalized height differs from the
        // last value seen.
        if (CatMathUtil.CompareTo(oldScrollRectNormalizedHeight, towerScrollRect.NormalizedHeight) != 0)
        {
            oldScrollRectNormalizedHeight = towerScrollRect.NormalizedHeight;
            if (backSky != null)
            {
                // The offset scales with the background height: originY 0, height 2000 and
                // normalized height 0.25 give a target Y of -500.
                float value = originY - (backSky.sizeDelta.y * towerScrollRect.NormalizedHeight);
                // Targets within 0.2 of zero are skipped, so the background is not moved for them.
                if (Mathf.Abs(value) >= 0.2f)
                {
                    Vector3 target = new Vector3(backSky.localPosition.x, value, backSky.localPosition.z);
                    // SmoothDamp with a 0.1 s smoothing time moves the background only part way
                    // toward the target each time this runs.
                    backSky.localPosition = Vector3.SmoothDamp(backSky.localPosition, target, ref curVel, 0.1f);
                }
            }

            if (null != frontCloudScrollRect)
            {
                // The cloud layer receives the raw normalized height and applies its own movement.
                frontCloudScrollRect.TowerNormalizedHeight = towerScrollRect.NormalizedHeight;
            }
        }
    }

    /// <summary>
    /// 当前进度改变
    /// </summary>
    /// <param name="_towerId"></param>
    private void ProgressUpdate(UInt16 _towerId)
    {
        // Ids outside 1..RefTower.Tiers are ignored and leave __towerId, info and the panel
        // unchanged.
        if (_towerId < 1 || _towerId > RefTower.Tiers)
        {
            return;
        }


        info = towerBiz.GetTowerTierInfo(_towerId);

        if (null != info)
        {
            if (null == info.refTower)
            {
                CatDebugger.LogError(string.Format("楼层{0}找不到静态配置数据", _towerId));
                // A tier without static config returns here, before __towerId is updated.
                return;
            }

            if (string.IsNullOrEmpty(TowerName))
            {
                TowerName = GameMessage.GetLang("Tower_Name");
            }

            CheckTowerInfo(true);

            // The cached localized name is a format string that takes the tier id as its argument.
            string value = string.Format(TowerName, _towerId);
            txtLevelName.text = value;
            txttip.text = GameMessage.GetLang(info.refTower.description);
            // A locked tier shows no stars regardless of info.star. Otherwise stars 1 to info.star
            // are lit, and any value outside 1..3 lights none.
            if (info.inLock)
            {
                imageStar_1.enabled = false;
                imageStar_2.enabled = false;
                imageStar_3.enabled = false;
            }
            else
            {
                switch (info.star)
                {
                    case 3:
                        imageStar_1.enabled = true;
                        imageStar_2.enabled = true;
                        imageStar_3.enabled = true;
                        break;
                    case 2:
                        imageStar_1.enabled = true;
                        imageStar_2.enabled = true;
                        imageStar_3.enabled = false;
                        break;
                    case 1:
                        imageStar_1.enabled = true;
                        imageStar_2.enabled = false;
                        imageStar_3.enabled = false;
                        break;
                    default:
                        imageStar_1.enabled = false;
                        imageStar_2.enabled = false;
                        imageStar_3.enabled = false;
                        break;
                }
            }

            // Once a tier has been starred at least once (historystar > 0), no power is required:
            // requirePower becomes 0 and the power panel is hidden, though its label still holds
            // powerLimit.
            requirePower = info.historystar > 0 ? 0 : info.refTower.powerLimit;
            txtPowerRequire.text = info.refTower.powerLimit.ToString();
            // Locked tiers grey the challenge button, and OnBtn_Challenge also refuses them with a
            // tip.
            if (info.inLock)
            {
                btnChallengeEffect.BeginGray();
            }
            else
            {
                btnChallengeEffect.EndGray();
            }

            goPowerRequire.gameObject.SetActive(requirePower != 0);
        }

        // Also reached when info is null, so the id is remembered even though the panel was not
        // repainted.
        __towerId = _towerId;
    }

    ///
    /// 每个界面初始化三个奖励
    /// _itemID:ItemID
    /// _itemNum:数量
    /// _info:TowerTierInfo结构体,用于判断星级关系

    private void InitReward(int _index, List<int> _itemID, List<int> _itemNum, TowerTierInfo _info)
    {
        // Slots past the reward list's count are hidden. _itemNum is indexed in step with _itemID,
        // so it must be at least as long for each shown slot.
        for (int i = 0; i < Go_TowerRewardList.Length; i++)//每个界面的三个Item
        {
            if (_itemID.Count > i)
            {
                Go_TowerRewardList[_index].goRewardItemList[i].gameObject.SetActive(true);
                Go_TowerRewardList[_index].goRewardItemList[i].Init(_itemID[i], _itemNum[i], true);
            }
            else
            {
                Go_TowerRewardList[_index].goRewardItemList[i].gameObject.SetActive(false);
            }
        }

        // Row _index stands for star _index+1. For row 1 (star 2): with star 1 and historystar 3
        // only Not Received shows; with historystar 1 only First shows; with star 2 and
        // historystar 2 only Received shows.
        int starCount = _index + 1;
        Go_TowerRewardList[_index].txtReceived.gameObject.SetActive(_info.star >= starCount);
        Go_TowerRewardList[_index].txtNotReceived.gameObject.SetActive(_info.star < starCount && starCount <= _info.historystar);
        Go_TowerRewardList[_index].txtFirst.gameObject.SetActive(starCount > _info.historystar);
    }

    private void RectAutoScrollCallBack()
    {

    }

    private void ResetChallengeCallBack(bool _isOk)
    {
        if (_isOk)
        {
            //成功后显示提示
            GameMessage.TipsMessage(GameMessage.GetLang("TowerResetSucceedTip"));
            // After a successful reset the counters are repainted, the current tier is set back to
            // 1 and the scroll jumps to tier 1.
            RefreshReset();
            towerBiz.SetCurrentTier(1);
            towerScrollRect.ShowTowerTier(1, towerBiz, RectAutoScrollCallBack, false);
        }
    }
    ///回调方法
    private void TowerSweepCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // A successful sweep opens the result window with the same TowerBiz, reselects the
            // tier last shown and refreshes the counters and red dot.
            Singleton<UIWindowController>.Instance.OpenWindow("TowerRushResultWin", towerBiz);
            towerScrollRect.SelectTowertier(__towerId);
            RefreshReset();
        }
    }

    private void BtnReset_OnClick()
    {
        // Reset is refused when tier 1 has never been starred or when a sweep is still available;
        // both cases give the same no-need tip.
        if (towerBiz.GetTowerTierInfo(1).historystar == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TowerResetTipNoNeedTip"));
            return;
        }
        if (towerBiz.IsCanSweep())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TowerResetTipNoNeedTip"));
            return;
        }
        // With no resets left, the limit tip is shown instead.
        if (towerBiz.TowerResetTimes <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TowerResetLimitTip"));
            return;
        }

        List<int> resetCost = RefGeneral.GetListValue<int>("TowerResetCost");
        // The cost index is the number of resets already used, clamped to 0..3. A VIP maximum of 5
        // with 4 left picks entry 1; with 1 left, 4 is clamped to 3, so TowerResetCost needs at
        // least four entries.
        int needDiamond = resetCost[Mathf.Clamp(vip.towerResetTimes - towerBiz.TowerResetTimes, 0, 3)];
        // A zero cost uses the plain confirm text and passes no cost list. Cancelling does
        // nothing, and confirming sends ResetChallenge.
        string tipMessage = needDiamond == 0 ? GameMessage.GetLang("TowerResetConfirmTip") : GameMessage.GetLang("TowerResetConfirmPayDiamondTip");
        GameMessage.CostConfirmCancelBox(tipMessage, ()=>{}, () =>
        {
            towerBiz.ResetChallenge(ResetChallengeCallBack);
        }, new List<int> { 1 }, needDiamond > 0 ? new List<int> { needDiamond } : null);
    }

    private void BtnFastPass_OnClick()
    {
        // A sweep is only requested when IsCanSweep reports something to sweep; the result is
        // handled in TowerSweepCallBack.
        if (!towerBiz.IsCanSweep())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TowerCantRushTip"));
            CatDebugger.Log("当前无可扫荡楼层");
            return;
        }

        towerBiz.TowerSweep(TowerSweepCallBack);
    }
    //说明界面
    private void BtnInfo_OnClick()
    {
        // The rule window reads the static ruleId, so it is set before the window opens.
        GeneralRuleDescriptionWin.ruleId = 103;
        Singleton<UIWindowController>.Instance.OpenWindow("GeneralRuleDescriptionWin", null);
    }
    /// 关闭窗口
    private void OnBtn_Back()
    {
        // After closing, the windows to restore depend on the current main stage area; an area not
        // listed opens nothing, and the red point message is sent in every case.
        Singleton<UIWindowController>.Instance.CloseWindow(towerWinName);

		switch(MainStageAreaConverter.CurrentMainStageArea)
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
        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint);
    }

    //挑战按钮方法
    private void OnBtn_Challenge()
    {
        //挑战要判断当前背包物品数量
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        // Checks run in order: full backpack first, then lock. When info is null the lock check is
        // skipped.
        if (null != info && info.inLock)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TowerLayerUnlockTip"));
            return;
        }

        // The dungeon type is set to Tower before the team editor opens, and requirePower from
        // ProgressUpdate is passed as its power threshold.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Tower;

        TeamEditBiz teamEditBiz = new TeamEditBiz(true, EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, TeamEditType.Tower, requirePower);

        // WindowNames is cleared before this window closes, and its name is added after
        // TeamEditWin opens, leaving it as the list's only entry.
        TeamEditWin.WindowNames.Clear();
        Singleton<UIWindowController>.Instance.CloseWindow(towerWinName);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz);
        TeamEditWin.WindowNames.Add(towerWinName);
    }

    //爬塔商店按钮方法
    private void OnBtn_TowerShop()
    {
        // The tower window closes only when the shop reports it is ready, and closing the shop
        // reopens the tower through TowerBiz.OpenTowerWin.
        GeneralShopBiz.OpenGeneraShop(ShopType.TowerShop, OnShopReady, OnShopClose);
    }

    private void OnShopReady(bool value)
    {
        if (value)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(towerWinName);
        }
    }

    private void OnShopClose()
    {
        TowerBiz.OpenTowerWin();
    }

    //满星奖励按钮方法
    private void OnBtn_StarsReward()
    {
        // The overlay appears only after the query succeeds; it then shows the total star count
        // and refreshes the reward list from TowerBiz.
        towerBiz.TowerQueryStarRewards(StarsRewardCallBack);
    }
    private void StarsRewardCallBack(bool _ok)
    {
        if (_ok)
        {
            txtTotalStarNum.text = towerBiz.GetTotalStars().ToString();
            goStarReward.SetActive(true);
            if (null != starRewardScrollRect)
            {
                starRewardScrollRect.RefreshData(towerBiz);
            }
        }
    }

    /// 关御半透明窗口
    private void OnBtn_WindowMask()
    {
        // Hides the full-star overlay; Escape also uses this.
        goStarReward.SetActive(false);
    }

    //按下明日提升任务，显示提示面板
    private void OnTomorrowTipPress(PointerEventData eventData)
    {
    }

    //放开明日提升，隐藏提示面板
    private void OnTomorrowTipPressEnd()
    {
    }

    public bool OnEscapeClick()
    {
        // Escape first closes an open full-star overlay and returns false. With no overlay it
        // leaves the tower as the back button does and returns true. When the window is not fully
        // opened it does nothing and returns false.
        bool result = false;
        if (windowState == WindowState.Opened)
        {
            if (goStarReward.activeSelf)
            {
                OnBtn_WindowMask();
                result = false;
            }
            else
            {
                OnBtn_Back();
                result = true;
            }
        }
        else
        {
            result = false;
        }

        return result;
    }
}
