/*
 * Runs the gold and diamond lucky-draw screen. OnInitGUI caches child widgets by hierarchy path.
 * OnPreOpen fills the ten-draw costs and the optional new-hero activity banner, and OnAfterOpen
 * wires button listeners that OnPreClose removes again. AddSubscribe binds values from the
 * window's LuckDrawBiz and the currency manager to handlers that switch the free and cost labels,
 * the extra-award hints and the affordability colours, while Update refreshes the free-draw
 * countdowns about once a second. Closing, by button or escape, goes ahead only when no server
 * query is pending and the draw state machine's first current state is a LuckDrawDefault.
 */
using LuaFramework;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LuckDrawWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goGoldLuckDraw;
    private Text txtGoldExtraAwardTips;
    private GameObject goGoldFreeTimes;
    private Text txtGoldFreeTimes;
    private GameObject goGoldFreeCD;
    private Text txtGoldFreeCountDown;
    private GameObject goGoldFreeUseUpTip;
    private GameObject goGoldCostOnce;
    private Text txtGoldFreeTip;
    private Text txtGoldOnceCost;
    private Text txtGoldTenCost;
    private Button btnGoldLuckDrawOnce;
    private Button btnGoldLuckDrawTens;
    
    private GameObject goDiamondLuckDraw;
    private Text txtDiaExtraAwardTips;
    private GameObject goDiaFreeTimes;
    private GameObject goDiaFreeCD;
    private Text txtDiaFreeCountDown;
    private GameObject goDiaCostOnce;
    private Text txtDiaFreeTip;
    private Text txtDiaOnceCost;
    private Text txtDiaTenCost;
    private Button btnDiaLuckDrawOnce;
    private Button btnDiaLuckDrawTens;
    private Image imgDiamondBgOnce;
    private Image imgDiamondBgTens;
    private Button btnLuckDrawShop;
    private Button btnClose;

    private GameObject goActivityHeroHead;
    private GameObject goAcitvityHeroContent;
    private Image imgActivityHeroHead;
    private Image imgActivityHeroStarLevel;
    private Text txtActivityContent;
    private Text txtActivityTime;
    
    /// <summary>
    /// Assigned in AddSubscribe from windowBiz; Update skips all countdown work while it is still
    /// null.
    /// </summary>
    private LuckDrawBiz biz = null;

    private static Action bto = null;
    /// <summary>
    /// Starts at 1.0 so the first Update pushes it past the threshold and fills the countdown texts
    /// at once, instead of one second later.
    /// </summary>
    private float surplusTimeRefeshTimer = 1.0f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // transform.Find returns null for a missing path, so renaming any of these nodes makes the
        // .gameObject access throw here.
        goGoldLuckDraw = transform.Find("Go_NormalLuckDraw").gameObject;
        txtGoldExtraAwardTips = UGUITool.GetChildControl<Text>(goGoldLuckDraw, "Txt_Des");
        goGoldFreeCD = transform.Find("Go_NormalLuckDraw/Go_FreeCD").gameObject;
        txtGoldFreeCountDown = UGUITool.GetChildControl<Text>(goGoldFreeCD, "Txt_NormalFreeTimes");
        goGoldCostOnce = transform.Find("Go_NormalLuckDraw/Go_NormalLuckDraw_1/Go_NormalCost_1").gameObject;
        txtGoldFreeTip = UGUITool.GetChildControl<Text>(goGoldCostOnce, "Txt_NormalFreeTip");
        txtGoldOnceCost = UGUITool.GetChildControl<Text>(goGoldCostOnce, "Txt_NormalCost_1");
        // The ten-draw cost text is looked up from the window root with a full path, while the
        // single-draw cost is found relative to its own cost group.
        txtGoldTenCost = UGUITool.GetChildControl<Text>(gameObject, "Go_NormalLuckDraw/Go_NormalCost_10/Txt_NormalCost_1");
        goGoldFreeUseUpTip = transform.Find("Go_NormalLuckDraw/Go_FreeUseUpTip").gameObject;
        btnGoldLuckDrawOnce = UGUITool.GetChildControl<Button>(goGoldLuckDraw, "Go_NormalLuckDraw_1/Btn_NormalLuckDraw_1");
        btnGoldLuckDrawTens = UGUITool.GetChildControl<Button>(goGoldLuckDraw, "Btn_NormalLuckDraw_10");
        
        goDiamondLuckDraw = transform.Find("Go_DiamondlLuckDraw").gameObject;
        txtDiaExtraAwardTips = UGUITool.GetChildControl<Text>(goDiamondLuckDraw, "Txt_Des");
        goDiaFreeCD = transform.Find("Go_DiamondlLuckDraw/Go_FreeCD").gameObject;
        txtDiaFreeCountDown = UGUITool.GetChildControl<Text>(goDiaFreeCD, "Txt_NormalFreeTimes");
        goDiaCostOnce = transform.Find("Go_DiamondlLuckDraw/Go_DiamondLuckDraw_1/Go_DiamondCost_1").gameObject;
        txtDiaFreeTip = UGUITool.GetChildControl<Text>(goDiaCostOnce, "Txt_DiamondFreeTip");
        txtDiaOnceCost = UGUITool.GetChildControl<Text>(goDiaCostOnce, "Txt_DiamondCost_1");
        txtDiaTenCost = UGUITool.GetChildControl<Text>(gameObject, "Go_DiamondlLuckDraw/Go_DiamondCost_10/Txt_DiamondCost_1");
        btnDiaLuckDrawOnce = UGUITool.GetChildControl<Button>(goDiamondLuckDraw, "Go_DiamondLuckDraw_1/Btn_DiamondLuckDraw_1");
        btnDiaLuckDrawTens = UGUITool.GetChildControl<Button>(goDiamondLuckDraw, "Btn_DiamondLuckDraw_10");
        // These Images live on the same nodes as the diamond buttons, so the sprite swaps in
        // OnPreOpen restyle the buttons themselves.
        imgDiamondBgOnce = UGUITool.GetChildControl<Image>(goDiamondLuckDraw, "Go_DiamondLuckDraw_1/Btn_DiamondLuckDraw_1");
        imgDiamondBgTens = UGUITool.GetChildControl<Image>(goDiamondLuckDraw, "Btn_DiamondLuckDraw_10");

        btnLuckDrawShop = UGUITool.GetChildControl<Button>(gameObject, "Btn_LuckDrawShop");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");

        goActivityHeroHead = transform.Find("Go_ActivityNewHeroIcon").gameObject;
        goAcitvityHeroContent = transform.Find("Go_ActivityNewHero").gameObject;
        txtActivityContent = UGUITool.GetChildControl<Text>(goAcitvityHeroContent, "Txt_Content");
        txtActivityTime = UGUITool.GetChildControl<Text>(goAcitvityHeroContent , "Txt_Time");
        imgActivityHeroStarLevel = UGUITool.GetChildControl<Image>(goActivityHeroHead,"HeroHeadPortraitCtrl/Img_StarLevel");
        imgActivityHeroHead = UGUITool.GetChildControl<Image>(goActivityHeroHead, "HeroHeadPortraitCtrl/Img_Icon");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Hidden on each open; OnGoldFreeTimesChange shows it again when no free gold draws
        // remain.
        goGoldFreeUseUpTip.SetActive(false);
        // Set back to true only in the close callback or on the escape skip path.
        ResourceWin.ShowCrystal = false;

        // Reference id 2 holds the diamond prices and id 1 the gold prices, as everywhere else in
        // this window.
        RefLuckDraw refDiaLuckDrawData = RefLuckDraw.GetRefData(2);
        txtDiaTenCost.text = refDiaLuckDrawData.tenCost.ToString();
        RefLuckDraw refGoldLuckDrawData = RefLuckDraw.GetRefData(1);
        txtGoldTenCost.text = refGoldLuckDrawData.tenCost.ToString();

        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        if (MainStage.IsNotifyNewHero)
        {
            goActivityHeroHead.SetActive(true);
            RefIcon.SetSprite(imgDiamondBgOnce, "DiamondActivityLuckDrawBtn");
            RefIcon.SetSprite(imgDiamondBgTens, "DiamondActivityLuckDrawBtn");
            goAcitvityHeroContent.SetActive(true);
            // Expects the form "start:end:itemId": the first two parts go to TimeUtil.GetDataTime
            // and the third is an item id mapped to a hero. Any other part count leaves the banner
            // visible with its previous text, and a non-numeric part makes int.Parse throw.
            string[] value = MainStage.NewHeroTime.Split(':');
            if (value != null && value.Length == 3)
            {
                int heroId = LuaFramework.UtilGame.GetHeroIdForItemId(int.Parse(value[2]));
                int star = LuaFramework.UtilGame.GetHeroStar(heroId);
                RefActor refActor = RefActor.GetRefData(heroId);
                RefIcon.SetSprite(imgActivityHeroHead, refActor.HeadIcon);
                // HeroStarKeySet is indexed from zero, so a 1-star hero uses entry 0; a star value
                // of 0 would index out of range.
                RefIcon.SetSprite(imgActivityHeroStarLevel, Constant.HeroStarKeySet[star - 1]);
                string strName = LuaFramework.UtilGame.GetHeroName(heroId);
                txtActivityContent.text = string.Format(GameMessage.GetLang("NewHeroSummonTips"), strName);
                DateTime startTime = TimeUtil.GetDataTime(int.Parse(value[0]));
                DateTime endTime = TimeUtil.GetDataTime(int.Parse(value[1]));
                // Passes month, day, hour and minute of the start and then of the end, each padded
                // to two digits (3 becomes "03"), to fill the localized date pattern.
                txtActivityTime.text = string.Format(GameMessage.GetLang("ActivityDate"), startTime.Month.ToString("D2"), startTime.Day.ToString("D2"), startTime.Hour.ToString("D2"), startTime.Minute.ToString("D2"), endTime.Month.ToString("D2"), endTime.Day.ToString("D2"), endTime.Hour.ToString("D2"), endTime.Minute.ToString("D2"));
            }
        }
        else
        {
            RefIcon.SetSprite(imgDiamondBgOnce, "DiamondLuckDrawBtn");
            RefIcon.SetSprite(imgDiamondBgTens, "DiamondLuckDrawBtn");
            goActivityHeroHead.SetActive(false);
            goAcitvityHeroContent.SetActive(false);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and cleared by RemoveAllListeners in OnPreClose;
        // without that pairing a reopened window would fire each handler twice.
        btnGoldLuckDrawOnce.onClick.AddListener(BtnGoldLuckDrawOnce_OnClick);
        btnGoldLuckDrawTens.onClick.AddListener(BtnGoldLuckDrawTens_OnClick);
        btnDiaLuckDrawOnce.onClick.AddListener(BtnDiaLuckDrawOnce_OnClick);
        btnDiaLuckDrawTens.onClick.AddListener(BtnDiaLuckDrawTens_OnClick);
        btnLuckDrawShop.onClick.AddListener(BtnLuckDrawShop_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        // Closes the ResourceWin opened in OnPreOpen.
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
        btnGoldLuckDrawOnce.onClick.RemoveAllListeners();
        btnGoldLuckDrawTens.onClick.RemoveAllListeners();
        btnDiaLuckDrawOnce.onClick.RemoveAllListeners();
        btnDiaLuckDrawTens.onClick.RemoveAllListeners();
        btnLuckDrawShop.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        goAcitvityHeroContent.SetActive(false);
        goActivityHeroHead.SetActive(false);

        // The base close runs only after listeners and banner objects have been reset.
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // If windowBiz is not a LuckDrawBiz, the `as` cast yields null and the first Subscribe
        // below throws.
        biz = windowBiz as LuckDrawBiz;

        // Every subscription goes into `subscribe`, which keeps the handlers tied to this window's
        // lifetime.
        subscribe.Add(biz.goldOnceLuckDrawTotal.Subscribe(x =>
        {
            OnGoldOnceLuckDrawTotalChange(x);
        }));

        subscribe.Add(biz.diaOnceLuckDrawTotal.Subscribe(x => 
        {
            OnDiamondOnceLuckDrawTotalChange(x);
        }));

        // This handler and the isGoldFree one both set the gold CD, cost and free-tip widgets, so
        // whichever fires last decides what is visible.
        subscribe.Add(biz.glodLukDrawFreeTimes.Subscribe(x =>
        {
            OnGoldFreeTimesChange(x);
        }));

        subscribe.Add(biz.isGoldFree.Subscribe(x =>
        {
            OnGoldFreeableChange(x);
        }));

        subscribe.Add(biz.isDiamondFree.Subscribe(x =>
        {
            OnDiamondFreeableChange(x);
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>{
            OnGoldNumChange(x);
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => {
            OnDiamondNumChange(x);
        }));
    }

    protected override void Update()
    {
        base.Update();
        if(biz != null)
        {
            // Accumulates frame time and rewrites the countdown texts only when more than a second
            // has built up, then resets to zero.
            surplusTimeRefeshTimer += Time.deltaTime;
            if(surplusTimeRefeshTimer > 1.0f)
            {
                // The float surplus time is truncated by the int cast, so 59.9 seconds is shown as
                // 59. Gold uses the MS formatter and diamond the HMS one.
                txtGoldFreeCountDown.text = TimeUtil.ConvertSecondsToFormatStringMS((int)biz.nextGoldLuckDrawFreeSurplusTime);
                txtDiaFreeCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)biz.nextDiaLuckDrawFreeSurplusTime);
                surplusTimeRefeshTimer = 0.0f;
            }
        }
    }

    private void BtnGoldLuckDrawOnce_OnClick()
    {
        // The bag-capacity check comes before any guide bookkeeping, so a full bag leaves the
        // guide step untouched.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        // When the tutorial is at step level_2_1, that step is saved and its guide closed before
        // the draw request goes out.
        if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_2_1)
        {
            Singleton<GameGuideManager>.Instance.SavePoint(GuideType.level_2_1);
            Singleton<GameGuideManager>.Instance.CloseGuide();
        }

        // Passes the current free flag, so a single gold draw is spent as the free one whenever it
        // is available.
        biz.GoldLuckDraw(1, biz.isGoldFree.Value);
    }

    private void BtnGoldLuckDrawTens_OnClick()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        // A ten-draw always passes false and is never free.
        biz.GoldLuckDraw(10, false);
    }

    private void BtnDiaLuckDrawOnce_OnClick()
    {
        // Refuses the draw while a free diamond draw is available but guide step level_6_1 is
        // neither current nor finished. This check runs before the bag check, so the tip wins when
        // both apply.
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.level_6_1 && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_1) && biz.isDiamondFree.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SystemOpenTips"));
            return;
        }
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.level_6_1)
        {
            Singleton<GameGuideManager>.Instance.SavePoint(GuideType.level_6_1);
            Singleton<GameGuideManager>.Instance.CloseGuide();
        }
        biz.DiamondLuckDraw(1, biz.isDiamondFree.Value);
    }

    private void BtnDiaLuckDrawTens_OnClick()
    {
        // Uses the same guide condition as the single draw, even though the ten-draw itself is
        // never passed as free.
        if(Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.level_6_1 && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_1) && biz.isDiamondFree.Value)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("SystemOpenTips"));
            return;
        }
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        biz.DiamondLuckDraw(10, false);
    }

    private void BtnLuckDrawShop_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
    }

    private void BtnClose_OnClick()
    {
        // While a server query is pending the click is ignored without any message.
        if (biz.isServerQuiring == false)
        {
            // Only the first current state is checked, and the window closes only if it is a
            // LuckDrawDefault.
            LuckDrawDefault defaultState = LuckDrawStateMachine.Instance.stateMachine.CurrentStates[0] as LuckDrawDefault;
            if (defaultState != null)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
                MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                // Once the camera has stopped looking at biz.buildingType, the callback restores
                // the crystal display and reopens MainWin and ResourceWin; OnPreClose has already
                // closed the latter.
                mainStage.MainCityPresent.StopLookAtBuilding(biz.buildingType, () =>
                 {
                     ResourceWin.ShowCrystal = true;
                     Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                     Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                 });
            }
        }
    }

    private void OnGoldFreeableChange(bool _value)
    {
        if (_value)
        {
            goGoldFreeCD.SetActive(false);
            txtGoldOnceCost.gameObject.SetActive(false);
            txtGoldFreeTip.gameObject.SetActive(true);
            // The free tip shows how many free gold draws remain, taken from glodLukDrawFreeTimes.
            txtGoldFreeTip.text = GameMessage.GetLang("LuckDrawFreeTimesSurplus", biz.glodLukDrawFreeTimes.Value);
        }
        else
        {
            txtGoldOnceCost.gameObject.SetActive(true);
            txtGoldFreeTip.gameObject.SetActive(false);
            RefLuckDraw refLuckDrawData = RefLuckDraw.GetRefData(1);
            txtGoldOnceCost.text = refLuckDrawData.itemNum.ToString();
            // The countdown is shown only while free draws remain; with none left, the use-up tip
            // set in OnGoldFreeTimesChange takes its place.
            if (biz.glodLukDrawFreeTimes.Value > 0)
                goGoldFreeCD.SetActive(true);
            else
                goGoldFreeCD.SetActive(false);
                
        }
    }

    private void OnDiamondFreeableChange(bool _value)
    {
        if(_value == true)
        {
            goDiaFreeCD.SetActive(false);
            txtDiaFreeTip.gameObject.SetActive(true);
            txtDiaOnceCost.gameObject.SetActive(false);
            txtDiaFreeTip.text = GameMessage.GetLang("DiamondLuckDrawFree");
        }
        else
        {
            // Unlike gold, the diamond countdown is shown whenever no free draw is ready, since
            // diamond has no free-draw count here.
            goDiaFreeCD.SetActive(true);
            txtDiaFreeTip.gameObject.SetActive(false);
            txtDiaOnceCost.gameObject.SetActive(true);
            RefLuckDraw refLuckDrawData = RefLuckDraw.GetRefData(2);
            txtDiaOnceCost.text = refLuckDrawData.itemNum.ToString();
        }
    }

    private void OnGoldFreeTimesChange(int _times)
    {
        // Zero or a negative count both count as used up: the price label is forced on and the
        // free tip and countdown hidden.
        if(_times <= 0)
        {
            goGoldFreeUseUpTip.SetActive(true);
            goGoldFreeCD.SetActive(false);
            txtGoldOnceCost.gameObject.SetActive(true);
            txtGoldFreeTip.gameObject.SetActive(false);
            RefLuckDraw refLuckDrawData = RefLuckDraw.GetRefData(1);
            txtGoldOnceCost.text = refLuckDrawData.itemNum.ToString();
        }
        else
        {
            goGoldFreeUseUpTip.SetActive(false);
            // With free draws left, the widgets follow the current isGoldFree value, matching
            // OnGoldFreeableChange.
            if(biz.isGoldFree.Value)
            {
                goGoldFreeCD.SetActive(false);
                txtGoldOnceCost.gameObject.SetActive(false);
                txtGoldFreeTip.gameObject.SetActive(true);
            }
            else
            {
                goGoldFreeCD.SetActive(true);
                txtGoldOnceCost.gameObject.SetActive(true);
                txtGoldFreeTip.gameObject.SetActive(false);
            }
        }
    }

    private void OnGoldOnceLuckDrawTotalChange(int _times)
    {
        // A total of 0 would give 0 % 10 = 0 and read as nine draws to go, so this case shows the
        // extra-award-now message instead.
        if(_times == 0)
        {
            txtGoldExtraAwardTips.text = GameMessage.GetLang("ThisGoldLuckDrawExtraAward");
            return;
        }
        // The last digit of the running total sets the hint. At total 9 the next draw is the tenth
        // and gets the extra award; at total 23 the digit is 3, so 9 - 3 = 6 draws remain before
        // it.
        int nIntValue = _times % 10;
        if (nIntValue == 9)
        {
            txtGoldExtraAwardTips.text = GameMessage.GetLang("ThisGoldLuckDrawExtraAward");
        }
        else
        {
            txtGoldExtraAwardTips.text = GameMessage.GetLang("GoldLuckDrawExtraAwardSurplusTimes", 9 - nIntValue);
        }
    }

    private void OnDiamondOnceLuckDrawTotalChange(int _times)
    {
        if(_times == 0)
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang("ThisDiaLuckDrawExtraAward");
            return;
        }
        // Checked after the zero case, so the first-diamond tip replaces the cycle hint only once
        // the total is non-zero and no paid diamond draw has been made.
        if (biz.IsNeverCostDiamondToLuckDraw() == true)
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang("firstDiamondDropTip");
            return;
        }
        // Uses the same ten-draw cycle as gold: digit 9 means this draw gets the extra award,
        // otherwise 9 minus the digit draws remain.
        int nIntValue = _times % 10;
        if (nIntValue == 9)
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang("ThisDiaLuckDrawExtraAward");
        }
        else
        {
            txtDiaExtraAwardTips.text = GameMessage.GetLang("DiaLuckDrawExtraAwardSurplusTimes", 9 - nIntValue);
        }
    }

    private void OnGoldNumChange(int _num)
    {
        RefLuckDraw refLuckDrawData = RefLuckDraw.GetRefData(1);
        int itemNum = refLuckDrawData.itemNum;
        int tenCost = refLuckDrawData.tenCost;

        // White when the balance covers the price and red otherwise; with a price of 100, a
        // balance of 99 turns the text red. These colours are recomputed only when the currency
        // amount changes.
        txtGoldOnceCost.color = (_num >= itemNum ? Constant.CatColorWhite : Constant.CatColorRed);
        txtGoldTenCost.color = (_num >= tenCost ? Constant.CatColorWhite : Constant.CatColorRed);
    }

    private void OnDiamondNumChange(int _num)
    {
        RefLuckDraw refLuckDrawData = RefLuckDraw.GetRefData(2);
        int itemNum = refLuckDrawData.itemNum;
        int tenCost = refLuckDrawData.tenCost;

        // Applies the same affordability colouring as gold, using the diamond prices from
        // reference id 2.
        txtDiaOnceCost.color =  (_num >= itemNum ? Constant.CatColorWhite : Constant.CatColorRed);
        txtDiaTenCost.color = (_num >= tenCost ? Constant.CatColorWhite : Constant.CatColorRed);
    }

    #region IEscapeClickHandler Implementations

    public bool OnEscapeClick()
    {
        // Returns true when the escape was handled here, and false when the window is not fully
        // open or a pending query or non-default draw state blocks closing.
        if (windowState == WindowState.Opened)
        {
            if(biz.isServerQuiring == false)
            {
                LuckDrawDefault defaultState = LuckDrawStateMachine.Instance.stateMachine.CurrentStates[0] as LuckDrawDefault;
                if(defaultState != null)
                {
                    // In skip-immediately mode this only restores the crystal display and reports
                    // the escape as handled, without closing the window or moving the camera.
                    if (Singleton<RollBackKeyMgr>.Instance.buildingSkipImmediately)
                    {
                        ResourceWin.ShowCrystal = true;
                        return true;
                    }

                    BtnClose_OnClick();
                    return true;
                }
            }
        }

        return false;
    }
    #endregion
}
