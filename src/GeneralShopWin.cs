/*
 * Runs a shop window with one tab per shop type. OnInitGUI binds four nested panels and the
 * diamond and return controls. AddSubscribe takes the GeneralShopBiz from windowBiz, gives it to
 * the panels and subscribes to its good list, its current shop type and the diamond count.
 * OnAfterOpen adds the click handlers and OnPreClose removes them. A toggle asks the biz to switch
 * shop type, and that change comes back through the shop-type subscription to swap the currency
 * display and the refresh cost. Update counts down the current shop's auto-refresh time by writing
 * into the biz's refresh data.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GeneralShopWin : UIBaseWindow, IEscapeClickHandler
{
    private TogglePanel togglePanel;
    private RefreshPanel refreshPanel;
    private GoodPanel goodPanel;
    private SpecialCurrencyPanel specialCurrencyPanel;

    private GameObject goDiamond;

    private Button btnAddDiamond;

    private Text txtDiamondNum;

    private Button btnReturn;

    private GeneralShopBiz biz;

    /// <summary>
    /// Looked up again on every access from the biz's current shop type, so after a shop switch it
    /// points at the new shop's data. It may be null, which Update checks.
    /// </summary>
    private ShopRefreshData refreshData
    {
        get { return biz.GetRefreshData(biz.mCurShopType.Value); }

    }

    /// <summary>
    /// Seconds gathered since the last countdown tick. Update ticks once this passes 1.
    /// </summary>
    private float timer = 0;

    /// <summary>
    /// Only binds controls by child path. The panels hold no biz yet, so nothing reads shop data
    /// until AddSubscribe runs.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goodPanel = new GoodPanel();
        togglePanel = new TogglePanel();
        refreshPanel = new RefreshPanel();
        specialCurrencyPanel = new SpecialCurrencyPanel();

        goodPanel.BindController(transform.Find("Go_ShopItem/Go_ScrollRect").gameObject);
        togglePanel.BindController(transform.Find("Go_ToggleList/Go_ScrollRect/Go_ToggleGroup").gameObject);
        refreshPanel.BindController(transform.Find("Go_Refresh").gameObject);
        specialCurrencyPanel.BindController(transform.Find("Go_ResourceBar/SpecialCurrency").gameObject);

        GameObject goMoneys = transform.Find("Go_ResourceBar").gameObject;
        goDiamond = goMoneys.transform.Find("Diamond").gameObject;
        btnAddDiamond = UGUITool.GetChildControl<Button>(goMoneys, "Diamond/Img_Bg");
        txtDiamondNum = UGUITool.GetChildControl<Text>(goMoneys, "Diamond/Txt_Num");

        btnReturn = UGUITool.GetChildControl<Button>(base.gameObject, "Go_Return/Btn_Return");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        {
            // Every later call here and in the panels dereferences biz, so windowBiz must be a
            // GeneralShopBiz. The as-cast leaves biz null otherwise.
            biz = windowBiz as GeneralShopBiz;
        }
        // All panels share this one biz instance. TogglePanel.Init also reads the current shop
        // type to decide which toggle starts on.
        goodPanel.Init(biz);
        togglePanel.Init(biz);
        refreshPanel.Init(biz);

        // Each good list the biz emits goes straight to the good panel, which grows its pool of
        // item views as needed.
        subscribe.Add(biz.mCurShowGoodList.Subscribe(x => { goodPanel.RefreshGood(x); }));
        // A shop type change updates the special currency bar and the refresh cost, and forces an
        // immediate countdown tick.
        subscribe.Add(biz.mCurShopType.Subscribe(x => { OnShopTypeChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => { OnDiamondNumChange(x); }));

        timer = 0;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // If AddSubscribe has already run TogglePanel.Init, the isOn values it set were applied
        // before these listeners existed, so that starting state does not call SwitchShopType.
        togglePanel.AddListener();
        refreshPanel.AddListener();
        btnReturn.onClick.AddListener(BtnReturn_OnClick);

        btnAddDiamond.onClick.AddListener(BtnAddDiamond_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Mirrors OnAfterOpen. Each listener added there is removed here, so reopening the window
        // does not stack duplicate handlers.
        togglePanel.RemoveListener();
        refreshPanel.RemoveListener();
        btnReturn.onClick.RemoveAllListeners();

        btnAddDiamond.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        biz.RemoveSubscribe();
        biz.ProcessOnWindowClose();
        // The currency panel holds its own subscription outside the window's subscribe list, so it
        // has to be disposed separately.
        specialCurrencyPanel.Dispose();
        base.OnAfterClose();
    }

    /// <summary>
    /// Counts down once per second of frame time. At about 0.017 s per frame, the timer passes 1
    /// after about 60 frames. The shop's remaining seconds then drop by one, the label is redrawn
    /// and the timer restarts at 0, so any time past the second is dropped. Nothing happens while
    /// refreshData is null or its remaining time is already 0.
    /// </summary>
    protected override void Update()
    {
        timer += Time.deltaTime;

        if (timer > 1 && refreshData != null && refreshData.mNextRefreshLeftTime.Value > 0)
        {
            // The decrement is stored on the ShopRefreshData object that the biz returns, not in
            // this window.
            refreshData.mNextRefreshLeftTime.Value -= 1;
            refreshPanel.UpdateAutoRefreshCountDown(refreshData.mNextRefreshLeftTime.Value);
            timer = 0;
        }
    }

    #region Event

    private void BtnReturn_OnClick()
    {
        // Closes the window through the controller, using this window's type name.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    private void BtnAddDiamond_OnClick()
    {
        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
    }

    #region Biz Event

    private void OnShopTypeChange(ShopType _shopType)
    {
        specialCurrencyPanel.RefreshCurrency(_shopType);
        refreshPanel.RefreshCost();

        // Setting the timer to 1 means the next frame with any positive deltaTime passes the timer
        // > 1 test. The new shop's countdown then shows at once instead of up to a second later.
        timer = 1f;
    }

    private void OnDiamondNumChange(int diamondNum)
    {
        txtDiamondNum.text = diamondNum.ToString();
    }

    #endregion

    #endregion

    /// <summary>
    /// Returns true, meaning the escape key was handled, only when the window is Opened and has
    /// started closing. In any other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnReturn_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// One toggle per shop type. Whether each toggle shows depends on team level thresholds, main
    /// city building levels or guild membership. Which toggle is on follows the biz's current shop
    /// type.
    /// </summary>
    public class TogglePanel
    {
        private GameObject parent;

        private Toggle togMystery;

        private Toggle togRepution;

        private Toggle togTower;

        private Toggle togDuelist;

        private Toggle togUGC;

        private Toggle togGuild;

        private GeneralShopBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            togMystery = UGUITool.GetChildControl<Toggle>(parent, "Tog_Mystery");
            togRepution = UGUITool.GetChildControl<Toggle>(parent, "Tog_Repution");
            togTower = UGUITool.GetChildControl<Toggle>(parent, "Tog_Tower");
            togDuelist = UGUITool.GetChildControl<Toggle>(parent, "Tog_Duelist");
            togUGC = UGUITool.GetChildControl<Toggle>(parent, "Tog_UGC");
            togGuild = UGUITool.GetChildControl<Toggle>(parent, "Tog_Guild");
        }

        public void Init(GeneralShopBiz _biz)
        {
            biz = _biz;

            // Each of these three toggles shows only when the team level reaches the TeamLevelNeed
            // of its RefFunctionOpen row. For example, a need of 20 shows it at team level 20 and
            // hides it at 19.
            togRepution.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(13).TeamLevelNeed);
            togTower.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(35).TeamLevelNeed);
            togDuelist.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(44).TeamLevelNeed);

            // The UGC and mystery toggles depend on a building level instead: any level above 0
            // shows them.
            BuildingData floatBuildData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland);
            togUGC.gameObject.SetActive(floatBuildData.level.Value > 0);

            BuildingData mysteryBuildData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.MysteryStore);
            togMystery.gameObject.SetActive(mysteryBuildData.level.Value > 0);

            RefFunctionOpen refFunctionOpenData = RefFunctionOpen.GetRefData(49);
            // The guild toggle needs both the level threshold and a guild Id above 0. The guild
            // data is fetched only after the level check passes.
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFunctionOpenData.TeamLevelNeed)
            {
                GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
                GuildBaseData guildBaseData = guildModel.GetGuildBaseData();
                togGuild.gameObject.SetActive(guildBaseData.Id > 0);
            }
            else
            {
                togGuild.gameObject.SetActive(false);
            }

            // The six shop types compared here are distinct, so at most one toggle starts on. If
            // the current type matches none of them, all six start off.
            togMystery.isOn = biz.mCurShopType.Value == ShopType.MysteryShop;
            togRepution.isOn = biz.mCurShopType.Value == ShopType.ReputationShop;
            togTower.isOn = biz.mCurShopType.Value == ShopType.TowerShop;
            togDuelist.isOn = biz.mCurShopType.Value == ShopType.DuelistShop;
            togUGC.isOn = biz.mCurShopType.Value == ShopType.UGCShop;
            togGuild.isOn = biz.mCurShopType.Value == ShopType.GuildShop;
        }

        public void AddListener()
        {
            togMystery.onValueChanged.AddListener(ToggleMyster_OnValueChange);
            togRepution.onValueChanged.AddListener(ToggleReputation_OnValueChange);
            togTower.onValueChanged.AddListener(TogTower_OnValueChange);
            togDuelist.onValueChanged.AddListener(TogDuelist_OnValueChange);
            togUGC.onValueChanged.AddListener(TogUGCShop_OnValueChange);
            togGuild.onValueChanged.AddListener(TogGuildShop_OnValueChange);
        }

        public void RemoveListener()
        {
            togMystery.onValueChanged.RemoveAllListeners();
            togRepution.onValueChanged.RemoveAllListeners();
            togTower.onValueChanged.RemoveAllListeners();
            togDuelist.onValueChanged.RemoveAllListeners();
            togUGC.onValueChanged.RemoveAllListeners();
            togGuild.onValueChanged.RemoveAllListeners();
        }

        #region event
        /// <summary>
        /// Each handler ignores the false value sent when its toggle turns off, so only a toggle
        /// turning on triggers a shop switch.
        /// </summary>
        void ToggleMyster_OnValueChange(bool _value)
        {
            if (_value)
                biz.SwitchShopType(ShopType.MysteryShop);
        }

        void ToggleReputation_OnValueChange(bool _value)
        {
            if (_value)
                biz.SwitchShopType(ShopType.ReputationShop);
        }

        void TogTower_OnValueChange(bool _value)
        {
            if (_value)
                biz.SwitchShopType(ShopType.TowerShop);
        }

        void TogDuelist_OnValueChange(bool _value)
        {
            if (_value)
                biz.SwitchShopType(ShopType.DuelistShop);
        }

        void TogUGCShop_OnValueChange(bool _value)
        {
            if (_value)
                biz.SwitchShopType(ShopType.UGCShop);
        }

        void TogGuildShop_OnValueChange(bool _value)
        {
            if (_value)
                biz.SwitchShopType(ShopType.GuildShop);
        }
        #endregion
    }

    /// <summary>
    /// Pools GeneralShopItem views under the shop list. The pool only grows, and each refresh fills
    /// the first views with goods and hides the rest.
    /// </summary>
    public class GoodPanel
    {
        private GameObject parent;

        private GameObject goodContainer;

        private ScrollRect scrollRect;

        private List<GeneralShopItem> controllerList;

        private GeneralShopBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            goodContainer = parent.transform.Find("Go_ShopList").gameObject;
            scrollRect = parent.GetComponent<ScrollRect>();
        }

        public void Init(GeneralShopBiz _biz)
        {
            biz = _biz;
        }

        public void RefreshGood(List<Good> _goodList)
        {
            // A null list leaves the current items as they are.
            if (_goodList == null)
            {
                return;
            }
            // 动态增加GoodController
            LoadController(goodContainer.transform, _goodList.Count);

            // For example, 6 pooled views and 4 goods leave views 0 to 3 active with goods 0 to 3.
            // Views 4 and 5 are hidden but stay in the pool for a later, larger list.
            for (int i = 0; i < controllerList.Count; i++)
            {
                if (i < _goodList.Count)
                {
                    controllerList[i].gameObject.SetActive(true);
                    controllerList[i].InitCtrl(_goodList[i], biz);
                }
                else
                {
                    controllerList[i].gameObject.SetActive(false);
                }
            }

            // Scrolls back to the left end, so a new list starts at its first item.
            scrollRect.horizontalNormalizedPosition = 0;
        }

        /// <summary>
        /// Makes sure at least _count views exist, creating the list on first use.
        /// </summary>
        void LoadController(Transform _parent, int _count)
        {
            controllerList = controllerList ?? new List<GeneralShopItem>();

            // 增加不足的量
            int addVol = _count - controllerList.Count;

            // For example, 4 existing views and a _count of 6 give addVol 2, so two prefab copies
            // are added. With a _count of 3, addVol is -1 and nothing is created or removed.
            if (addVol > 0)
            {
                GameObject goGoodPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_GeneralShopItem", false, true);
                GameObject go = null;
                for (int i = 0; i < addVol; ++i)
                {
                    go = GameObject.Instantiate(goGoodPrefab) as GameObject;
                    // 为item设置parent
                    go.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                    // Names come from the loop index, so views added in a later growth also start
                    // at ShopItem_0.
                    go.name = "ShopItem_" + i;

                    controllerList.Add(go.AddMissingComponent<GeneralShopItem>());
                }
            }
        }
    }

    /// <summary>
    /// Shows the currency spent in the current shop type and keeps at most one live subscription to
    /// that currency's count.
    /// </summary>
    public class SpecialCurrencyPanel
    {
        private GameObject parent;
        /// <summary>
        /// 特殊货币的Icon
        /// </summary>
        private Image imgCurrency;

        /// <summary>
        /// 特殊货币数量
        /// </summary>
        private Text txtCurrency;

        private IDisposable currencySubscribe;


        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgCurrency = UGUITool.GetChildControl<Image>(parent, "Img_Resource");
            txtCurrency = UGUITool.GetChildControl<Text>(parent, "Txt_Num");
        }

        public void RefreshCurrency(ShopType _shopType)
        {
            // Dropping the previous subscription first means only the newly chosen currency can
            // write to txtCurrency.
            if (currencySubscribe != null)
            {
                currencySubscribe.Dispose();
            }

            // For a shop type not listed here, the icon and text stay as they were and no new
            // subscription is made.
            switch (_shopType)
            {
                case ShopType.MysteryShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Icon_MagicSpar");
                    break;
                case ShopType.ReputationShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Item_11");
                    break;
                case ShopType.DuelistShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Icon_PeakMoney");
                    break;
                case ShopType.TowerShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Item_47");
                    break;
                case ShopType.UGCShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Icon_resource_cloudiron");
                    break;
                case ShopType.GuildShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.GuildMedal.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Item_20");
                    break;
            }
        }
        /// <summary>
        /// Called from OnAfterClose, so the currency stream stops updating this panel once the
        /// window has closed.
        /// </summary>
        public void Dispose()
        {
            if (currencySubscribe != null)
                currencySubscribe.Dispose();
        }

        private void OnCurrencyChange(int _count)
        {
            txtCurrency.text = _count.ToString();
        }
    }

    /// <summary>
    /// Shows the manual refresh cost and the auto-refresh countdown, and handles the refresh
    /// button. A positive refreshBrandNum makes the brand item the cost. Otherwise the shop's
    /// currency and the cost from the biz are shown.
    /// </summary>
    public class RefreshPanel
    {
        private GameObject parent;

        /// <summary>
        /// 刷新倒计时显示
        /// </summary>
        private Text txtCountDown;

        /// <summary>
        /// 刷新召集令图标
        /// </summary>
        private GameObject goBrand;

        /// <summary>
        /// 刷新召集令值
        /// </summary>
        private Text txtBranch;

        /// <summary>
        /// 刷新召集令tip
        /// </summary>
        private GameObject goBrandTooltip;

        /// <summary>
        /// 召集令事件触发
        /// </summary>
        private ImageAction imageActionBrandTooltip;

        /// <summary>
        /// 道具图标
        /// </summary>
        private GameObject goCurrency;

        /// <summary>
        /// 道具图标
        /// </summary>
        private Image imgCurrency;

        /// <summary>
        /// 道具花费数量
        /// </summary>
        private Text txtCurrency;

        private Text txtRefreshButtonTip;

        /// <summary>
        /// 道具图标tip
        /// </summary>
        private GameObject goCurrencyToolTip;

        /// <summary>
        /// 道具图标事件触发
        /// </summary>
        private ImageAction imageActionCurrencyTooltip;

        /// <summary>
        /// 刷新按钮
        /// </summary>
        private Button btnRefresh;

        private GeneralShopBiz biz;

        /// <summary>
        /// 自己拥有某种刷新货币的数量
        /// </summary>
        private int ownCurrency
        {
            // Read from the biz on every access, so each comparison uses the values current at
            // click time.
            get { return biz.GetOwnCurency(); }
        }

        /// <summary>
        /// 刷新所需道具数量
        /// </summary>
        private int currencyCost
        {
            get { return biz.GetRefreshCost(); }
        }

        private ShopRefreshData refreshData
        {
            get { return biz.GetRefreshData(biz.mCurShopType.Value); }
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtCountDown = UGUITool.GetChildControl<Text>(parent, "Go_CountDown/Txt_CountDown");

            goBrand = parent.transform.Find("Go_CostItem").gameObject;
            txtBranch = UGUITool.GetChildControl<Text>(parent, "Go_CostItem/Txt_Num");
            goBrandTooltip = parent.transform.Find("Go_CostItem/Go_Tooltip").gameObject;
            imageActionBrandTooltip = goBrand.GetComponent<ImageAction>();

            goCurrency = parent.transform.Find("Go_CostCurrency").gameObject;
            imgCurrency = UGUITool.GetChildControl<Image>(parent, "Go_CostCurrency/Img_Icon");
            txtCurrency = UGUITool.GetChildControl<Text>(parent, "Go_CostCurrency/Txt_Num");
            goCurrencyToolTip = parent.transform.Find("Go_CostCurrency/Go_Tooltip").gameObject;
            imageActionCurrencyTooltip = goCurrency.GetComponent<ImageAction>();

            btnRefresh = UGUITool.GetChildControl<Button>(parent, "BtnRefresh");
            txtRefreshButtonTip = UGUITool.GetChildControl<Text>(parent, "BtnRefresh/Text");
        }

        public void Init(GeneralShopBiz _biz)
        {
            biz = _biz;
        }

        public void AddListener()
        {
            btnRefresh.onClick.AddListener(BtnRefresh_OnClick);
            // The first callback shows the tooltip and the second hides it. The currency tooltip
            // below works the same way.
            imageActionBrandTooltip.SetPressEvent(0, () =>
            {
                goBrandTooltip.SetActive(true);
            }, () =>
            {
                goBrandTooltip.SetActive(false);
            });
            imageActionCurrencyTooltip.SetPressEvent(0, () =>
            {
                goCurrencyToolTip.SetActive(true);
            }, () =>
            {
                goCurrencyToolTip.SetActive(false);
            });
        }

        public void RemoveListener()
        {
            btnRefresh.onClick.RemoveAllListeners();
            imageActionBrandTooltip.RemovePressEvent();
            imageActionCurrencyTooltip.RemovePressEvent();
        }

        public void UpdateAutoRefreshCountDown(int _seconds)
        {
            txtCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(_seconds);
        }

        public void RefreshCost()
        {
            // Brand stock decides which of the two cost groups is visible; exactly one of them is
            // shown.
            bool withBrand = biz.refreshBrandNum > 0;
            goBrand.SetActive(withBrand);
            goCurrency.SetActive(!withBrand);

            int timeRemain = biz.GetRefreshTimesRemain(biz.mCurShopType.Value);
            // Only the mystery shop adds its remaining refresh count, and only when paying with
            // currency. With 3 left, the label becomes the localized text followed by "(3)".
            if (biz.mCurShopType.Value == ShopType.MysteryShop && !withBrand && timeRemain > 0)
            {
                txtRefreshButtonTip.text = GameMessage.GetLang("$Win_GeneralShop_04") + string.Format("({0})", timeRemain);
            }
            else
            {
                txtRefreshButtonTip.text = GameMessage.GetLang("$Win_GeneralShop_04");
            }
            // The currency icon comes from the shop's RefShop currency entry even while the brand
            // group is shown, so it is already correct when brand stock runs out.
            RefShop refShop = RefShop.GetRefData((int)biz.mCurShopType.Value);
            RefUniformItem refCurrency = RefUniformItem.GetRefdata(refShop.currency);
            RefIcon.SetSprite(imgCurrency, refCurrency.Icon);

            // Only the number in the visible group is updated.
            if (withBrand)
                txtBranch.text = biz.refreshBrandNum.ToString();
            else
                txtCurrency.text = currencyCost.ToString();
        }

        /// <summary>
        /// Mystery shop refreshes have a limit on remaining times and other shops do not, so each
        /// takes its own path.
        /// </summary>
        void BtnRefresh_OnClick()
        {
            if (biz.mCurShopType.Value == ShopType.MysteryShop)
            {
                MysteryShopRefresh();
            }
            else
            {
                OtherShopRefresh();
            }
        }

        private void MysteryShopRefresh()
        {
            // Checks run in order: brand stock is spent first, then the remaining-times limit is
            // checked, then currency. A player with brands can still refresh when times or
            // currency have run out.
            if (biz.refreshBrandNum > 0)
            {
                biz.RefreshByRefreshBrand((bool _ok) =>
                {
                    RefreshCost();
                });
            }
            else if (biz.GetRefreshTimesRemain(biz.mCurShopType.Value) <= 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ShopRefreshFail"), 200f, 1f);
            }
            else if (ownCurrency < currencyCost)
            {
                // A shortfall here opens the diamond purchase tip. OtherShopRefresh instead shows
                // a message naming the shop's own currency.
                Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
            }
            else
            {
                // The callback redraws the cost whatever _ok is, so the brand count, remaining
                // times and cost shown afterwards are the ones the biz then reports.
                biz.Refresh((bool _ok) =>
                {
                    RefreshCost();
                });
            }
        }

        private void OtherShopRefresh()
        {
            if (biz.refreshBrandNum > 0)
            {
                biz.RefreshByRefreshBrand((bool _ok) =>
                {
                    RefreshCost();
                });
            }
            else if (ownCurrency < currencyCost)
            {
                // Looks up the shop's currency name to fill in the localized not-enough message.
                RefShop refShop = RefShop.GetRefData((int)biz.mCurShopType.Value);
                RefUniformItem refCurrency = RefUniformItem.GetRefdata(refShop.currency);
                GameMessage.TipsMessage(GameMessage.GetLang("CurrencyNotEnough", GameMessage.GetLang(refCurrency.Name)), 200f, 1f);
            }
            else
            {
                biz.Refresh((bool _ok) =>
                {
                    RefreshCost();
                });
            }
        }
    }
}
