/*
 * Runs the treasure-robbing window: it binds the UI once, fills a scrollable row of fragment icons
 * from the RobBiz model and shows the fragment layout for the selected treasure. It also drives
 * composing, opening the records and avoid-war screens, and a countdown for avoid-war time. RobBiz
 * events and the selection are shared state: a click stores selCurrentID and selIcon, and compose
 * or quick-rob replies rebuild the icon row with SortItem. The same selection is then restored.
 * Listeners added in OnAfterOpen are removed in OnPreClose, and winBiz must be set by AddSubscribe
 * before OnAfterOpen runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using NetClient;
using UnityEngine.UI;
using CustomLog;

public class RobWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnExit;
    private Button btnHelp;
    private Button btnDimond;
    private Button btnEnergy;
    private Button btnSynthesis;
    private Button btnOneKeyRob;
    private Button btnRobRecord;
    private Button btnAvoidWar;
    private Button btnExitHelpWin;
    private Text diamondText;
    private Text energyText;
    private Text battleValueText;
    private Text remainingTimeText;
    private ScrollRect scrollView;
    private LayoutGroup layoutGroup;
    private ImageEffect composeBtnEffect;
    private GameObject helpWin;
    private GameObject battleValueTip;
    private GameObject tipWin;

    /// <summary>
    /// The layout and icon on show now; each is hidden or unhighlighted before another takes its
    /// place.
    /// </summary>
    private RobFragmentLayout currentLayout;
    private RobIconItem currentIcon;
    /// <summary>
    /// Keyed by fragment count, not by the quality number in the object name.
    /// </summary>
    private Dictionary<int, RobFragmentLayout> fragmentLayouts;
    private int[] layoutName = { 2, 3, 4, 5, };

    private RobBiz winBiz;
    private GameObject prefab;
    private List<RobIconItem> itemList;
    private GameObject timeGo;

    #region UI初始化
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject offset_Rob = transform.Find("Go_Rob").gameObject;

        btnExit = UGUITool.GetChildControl<Button>(offset_Rob, "Btn_Back");
        btnHelp = UGUITool.GetChildControl<Button>(offset_Rob, "Btn_RuleDescription");
        btnOneKeyRob = UGUITool.GetChildControl<Button>(offset_Rob, "Go_BtnList/Btn_Auto");
        btnSynthesis = UGUITool.GetChildControl<Button>(offset_Rob, "Go_BtnList/Btn_Compound");
        btnRobRecord = UGUITool.GetChildControl<Button>(offset_Rob, "Btn_Record");
        btnAvoidWar = UGUITool.GetChildControl<Button>(offset_Rob, "Btn_Warfree");
        btnDimond = UGUITool.GetChildControl<Button>(offset_Rob, "Go_Top/Go_Diamond/Img_Add");
        btnEnergy = UGUITool.GetChildControl<Button>(offset_Rob, "Go_Top/Go_Vigor/Img_Add");

        diamondText = UGUITool.GetChildControl<Text>(offset_Rob, "Go_Top/Go_Diamond/Txt_Num");
        energyText = UGUITool.GetChildControl<Text>(offset_Rob, "Go_Top/Go_Vigor/Txt_Num");
        battleValueText = UGUITool.GetChildControl<Text>(offset_Rob, "Go_Power/Go_TotalPower/Txt_Power");
        remainingTimeText = UGUITool.GetChildControl<Text>(offset_Rob, "Go_TimeLeft/Txt_Num");
        timeGo = offset_Rob.transform.Find("Go_TimeLeft").gameObject;

        helpWin = transform.Find("Go_RuleDescription").gameObject;
        btnExitHelpWin = UGUITool.GetChildControl<Button>(helpWin, "Btn_Mask");
        battleValueTip = offset_Rob.transform.Find("Go_Power/Go_PressTip").gameObject;

        var btnRobTreasure = btnSynthesis.transform.Find("Img_Btn").gameObject;
        composeBtnEffect = UGUITool.AddMissingComponent<ImageEffect>(btnRobTreasure);

        var txtTip = offset_Rob.transform.Find("Go_Power").gameObject;
        tipWin = txtTip.transform.Find("Go_PressTip").gameObject;

        var bgGameObject = offset_Rob.transform.Find("Go_Power/Go_TotalPower/Img_Bg").gameObject;
        var battleValueAction = UGUITool.AddMissingComponent<ImageAction>(bgGameObject.gameObject);
        // Pressing the power background shows the tip, and releasing it hides the tip again.
        battleValueAction.SetPressEvent(0, BtnCostOnPointerDown, BtnCostOnPointerUp);

        scrollView = UGUITool.GetChildControl<ScrollRect>(offset_Rob, "Go_TreasureList");
        fragmentLayouts = new Dictionary<int, RobFragmentLayout>();
        // Each layout is stored under its name number plus one, so Go_Quality_2 serves a treasure
        // of 3 fragments and Go_Quality_5 serves one of 6. All of them start hidden.
        for (int i = 0; i < layoutName.Length; i++)
        {
            var offset_layout = offset_Rob.transform.Find("Go_Shard/Go_Quality_" + layoutName[i]).gameObject;
            var layout_script = UGUITool.AddMissingComponent<RobFragmentLayout>(offset_layout);
            layout_script.gameObject.SetActive(false);
            fragmentLayouts.Add(layoutName[i] + 1, layout_script);
        }
    }
    #endregion

    #region 初始化事件
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnDimond.onClick.AddListener(OnBtnDimondClick);
        btnEnergy.onClick.AddListener(OnBtnEneryClick);
        btnExit.onClick.AddListener(OnBtnExitClick);
        btnHelp.onClick.AddListener(OnBtnHelpClick);
        btnOneKeyRob.onClick.AddListener(OnBtnOneKeyRobClick);
        btnSynthesis.onClick.AddListener(OnBtnSynthesisClick);
        btnRobRecord.onClick.AddListener(OnBtnRobRecordClick);
        btnAvoidWar.onClick.AddListener(OnBtnAvoidWarClick);
        btnExitHelpWin.onClick.AddListener(OnBtnExitHelpWinClick);
        // These subscriptions are undone one for one in OnPreClose, so reopening the window does
        // not double the handlers.
        winBiz.ItemOnClickEvent += ItemOnClickEvent;
        winBiz.ComposeOkEvent += ComposeOkEvent;
        winBiz.OnReconnected += OnReconnected;
        // Combat power is read once at open and does not follow later changes.
        battleValueText.text = Singleton<CharacterMgr>.Instance.CombatPower.ToString();
        // Diamond and vigor counts are live subscriptions kept in subscribe, so the text follows
        // each change of the currency values.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => { OnDiamondCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => { OnVigorCountChange(x); }));
        MsgSender.RegisterMsg(SendType.RobQuickEnd, OnHideEvent);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitFragmentList();
    }

    private void InitFragmentList()
    {
        // winBiz is assigned only here, and OnAfterOpen dereferences it, so this must run first.
        winBiz = windowBiz as RobBiz;
        // With no fragments the method returns before layoutGroup, prefab and itemList are set, so
        // those stay null and SetCurrentIcon logs that the list is empty.
        if (winBiz.robFragmentList.Count <= 0)
            return;
        layoutGroup = UGUITool.GetChildControl<LayoutGroup>(scrollView.gameObject, "Go_Layout");
        prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_TreasureListItem_Win_Rob", false, true);
        // Icons already present under the layout are reused, and SortItem creates new ones only
        // when there are none.
        RobIconItem[] items = layoutGroup.GetComponentsInChildren<RobIconItem>();

        itemList = new List<RobIconItem>(items);

        SortItem(winBiz.robFragmentList);
    }

    /// <summary>
    /// Matches the icon row to list, one RobIconItem per model, then reapplies the stored selection
    /// to the compose button, highlight and layout.
    /// </summary>
    public void SortItem(List<RobComposeItemModel> list)
    {
        if (itemList.Count <= 0)
        {
            // First fill: one prefab instance per model, each inited with its position in the
            // list.
            for (int i = 0; i < list.Count; i++)
            {
                var model = list[i];
                GameObject item = GameObject.Instantiate(prefab) as GameObject;
                UGUITool.SwitchParent(layoutGroup.transform, item.transform);
                RobIconItem script = UGUITool.AddMissingComponent<RobIconItem>(item);
                script.init(winBiz, model, i);
                itemList.Add(script);
            }

            SetComposeBtnState(winBiz.selIcon);
            SetCurrentIcon(winBiz.selIcon);
            SetCurrentLayout(winBiz.selCurrentID);
        }
        else
        {
            // res is the surplus of icons over models. With 5 icons and 3 models, res is 2, so the
            // first two icons are destroyed and removed from the front, and the remaining 3 are
            // reinited with models 0 to 2. With 7 models, res is -2, so two blank icons are
            // appended.
            var res = itemList.Count - list.Count;
            if (res < 0)
            {
                for (int i = 0; i < Mathf.Abs(res); i++)
                {
                    GameObject item = GameObject.Instantiate(prefab) as GameObject;
                    UGUITool.SwitchParent(layoutGroup.transform, item.transform);
                    RobIconItem script = UGUITool.AddMissingComponent<RobIconItem>(item);
                    itemList.Add(script);
                }
            }
            else
            {
                for (int i = 0; i < res; i++)
                {
                    currentLayout.gameObject.SetActive(false);
                    Destroy(itemList[i].gameObject);
                }
                for (int i = 0; i < res; i++)
                {
                    itemList.RemoveAt(0);
                }
            }

            // After the resize itemList.Count equals list.Count, so every icon, including any just
            // appended, gets its model and index here.
            for (int i = 0; i < itemList.Count; i++)
            {
                var script = itemList[i];
                script.init(winBiz, list[i], i);
            }

            // selIcon is an index into robFragmentList and itemList; if the list shrank below it,
            // SetCurrentIcon logs and returns, and SetComposeBtnState is skipped.
            if (winBiz.selIcon < winBiz.robFragmentList.Count)
                SetComposeBtnState(winBiz.selIcon);
            SetCurrentIcon(winBiz.selIcon);
            SetCurrentLayout(winBiz.selCurrentID);
        }
    }
    #endregion

    #region 按钮事件
    private void OnBtnDimondClick()
    {
        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
    }

    private void OnBtnEneryClick()
    {
        var dataModel = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        var ItemBiz = new ItemPurchaseBiz(dataModel, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", ItemBiz, null);
    }

    /// <summary>
    /// Exit is ignored while isActionEnd is set, which OnBtnSynthesisClick sets before the compose
    /// animation.
    /// </summary>
    private void OnBtnExitClick()
    {
        if (winBiz.isActionEnd)
            return;
        Singleton<UIWindowController>.Instance.CloseWindow("RobWin", true);
        // Reopens the windows belonging to the area the player came from. An area not listed
        // reopens nothing.
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin", null, null);
                break;
        }
    }

    private void OnBtnHelpClick()
    {
        helpWin.SetActive(true);
    }

    private void OnBtnOneKeyRobClick()
    {
    }

    private void OnBtnSynthesisClick()
    {
        UGUITool.IgnoreRaycast(btnSynthesis.gameObject, 0.5f);
        var model = winBiz.GetRobFragmentModelWithItemId(winBiz.selCurrentID);
        // Composing needs a complete fragment set, room in the backpack and no compose already
        // under way; each failed check shows its own tip.
        if (model.IsComplete)
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            }
            else
            {
                if (!winBiz.isActionEnd)
                {
                    // The flag is set before the animation, so clicks, exit and selection changes
                    // are blocked while it plays. The compose request goes out only from the
                    // animation callback, and its reply arrives through ComposeOkEvent.
                    winBiz.isActionEnd = true;
                    currentLayout.ShowAnimation(() =>
                    {
                        winBiz.ShardComposeReq(model.GetComposeID);
                    });
                }
            }
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RobShardNotEnough"), 200f, 1f);
        }
    }

    private void OnBtnRobRecordClick()
    {
        UGUITool.IgnoreRaycast(btnRobRecord.gameObject, 0.5f);
        winBiz.GetRobRecordReq();
    }

    private void OnBtnAvoidWarClick()
    {
        UGUITool.IgnoreRaycast(btnAvoidWar.gameObject, 0.5f);
        // The avoid-war list is prepared on the biz before the window that receives the same biz
        // is opened.
        winBiz.SetAvoidWarList();
        Singleton<UIWindowController>.Instance.OpenWindow("RobAvoidWarWin", winBiz, null);
    }

    void OnBtnExitHelpWinClick()
    {
        helpWin.SetActive(false);
    }
    #endregion

    private void BtnCostOnPointerDown()
    {
        tipWin.SetActive(true);
    }

    private void BtnCostOnPointerUp()
    {
        tipWin.SetActive(false);
    }

    private void OnDiamondCountChange(int num)
    {
        diamondText.text = num.ToString();
    }

    private void OnVigorCountChange(int num)
    {
        // Shows current over maximum vigor, e.g. 12/100.
        energyText.text = num.ToString() + @"/" + Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
    }
    /// <summary>
    /// Ignored during a compose. The view is updated first, then the selection is stored on the biz
    /// so that later SortItem rebuilds restore it.
    /// </summary>
    private void ItemOnClickEvent(int id, int index)
    {
        if (winBiz.isActionEnd)
            return;
        SetComposeBtnState(index);
        SetCurrentLayout(id);
        SetCurrentIcon(index);
        winBiz.selCurrentID = id;
        winBiz.selIcon = index;
    }

    /// <summary>
    /// index must be a valid position in robFragmentList. A complete set clears the gray effect on
    /// the compose button, and an incomplete one grays it.
    /// </summary>
    public void SetComposeBtnState(int index)
    {
        if (winBiz.robFragmentList[index].IsComplete)
        {
            composeBtnEffect.EndGray();
        }
        else
        {
            composeBtnEffect.BeginGray();
        }
    }

    public void SetCurrentLayout(int id)
    {
        if (currentLayout)
        {
            currentLayout.gameObject.SetActive(false);
        }
        var model = winBiz.GetRobFragmentModelWithItemId(id);
        // Picks the layout by fragment count, so a count outside 3 to 6 has no entry and the
        // lookup throws.
        currentLayout = fragmentLayouts[model.GetFragmentList.Count];
        currentLayout.Init(winBiz, model);
        currentLayout.gameObject.SetActive(true);
    }

    public void SetCurrentIcon(int index)
    {
        // The old highlight is cleared before the index checks, so a bad index leaves no icon
        // highlighted.
        if (currentIcon != null)
        {
            currentIcon.SetSelVisible(false);
        }
        if (null == itemList)
        {
            CatDebugger.LogError(string.Format("夺宝置换icon位置出错： itemList 为空"));
            return;
        }
        if (index >= itemList.Count)
        {
            CatDebugger.LogError(string.Format("夺宝置换icon位置出错：{0} : {1}", index, itemList.Count));
            return;
        }
        currentIcon = itemList[index];
        currentIcon.SetSelVisible(true);
    }

    /// <summary>
    /// _object is expected to be the new fragment list. Quick-rob success also flips the window's
    /// active state, the same toggle OnHideEvent does for RobQuickEnd, so the two together restore
    /// the original state.
    /// </summary>
    private void ComposeOkEvent(object _object, NetClient.InCodes code)
    {
        switch (code)
        {
            case InCodes.ShardRobRepeatOk:
            case InCodes.ShardComposeOk:
                SortItem(_object as List<RobComposeItemModel>);
                break;
            case InCodes.ShardRobQuickOk:
                gameObject.SetActive(!gameObject.activeSelf);
                SortItem(_object as List<RobComposeItemModel>);
                break;
        }
    }

    private void OnReconnected()
    {
        // A reconnect clears the compose flag, so a lost reply does not leave the window blocked.
        winBiz.isActionEnd = false;
    }

    private void OnHideEvent(params object[] _objs)
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnExit.onClick.RemoveAllListeners();
        btnHelp.onClick.RemoveAllListeners();
        btnOneKeyRob.onClick.RemoveAllListeners();
        btnSynthesis.onClick.RemoveAllListeners();
        btnRobRecord.onClick.RemoveAllListeners();
        btnAvoidWar.onClick.RemoveAllListeners();
        btnDimond.onClick.RemoveAllListeners();
        btnEnergy.onClick.RemoveAllListeners();
        btnExitHelpWin.onClick.RemoveAllListeners();
        winBiz.ItemOnClickEvent -= ItemOnClickEvent;
        winBiz.ComposeOkEvent -= ComposeOkEvent;
        winBiz.OnReconnected -= OnReconnected;
        // The biz is cleared and the compose flag is reset so the next open starts from no action
        // in progress.
        winBiz.Clear();
        winBiz.isActionEnd = false;
        if (currentLayout)
            currentLayout.gameObject.SetActive(false);
        MsgSender.UnregisterMsg(SendType.RobQuickEnd, OnHideEvent);
    }

    /// <summary>
    /// Hides the countdown when passed true (no avoid-war time left) and shows it otherwise,
    /// returning the argument so Update can stop early.
    /// </summary>
    private bool SetVisiable(bool isVisiable)
    {
        if (isVisiable)
        {
            if (timeGo.activeSelf)
                timeGo.SetActive(false);
        }
        else
        {
            if (!timeGo.activeSelf)
                timeGo.SetActive(true);
        }
        return isVisiable;
    }

    protected override void Update()
    {
        // The countdown runs only once winBiz exists and time remains. avoidWarTime is static on
        // RobBiz, so the decrement is shared state and not tied to this window.
        if (winBiz == null || SetVisiable(RobBiz.avoidWarTime <= 0))
            return;
        RobBiz.avoidWarTime -= Time.deltaTime;
        // Seconds are cut to whole numbers for display; 59.8 shows as 59.
        remainingTimeText.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)RobBiz.avoidWarTime);
    }

    /// <summary>
    /// In the opened state with help hidden, Escape acts like the back button and reports true only
    /// when no compose is under way. Otherwise it just hides help and reports false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened && !helpWin.activeSelf)
        {
            OnBtnExitClick();
            return !winBiz.isActionEnd;
        }
        else
        {
            helpWin.SetActive(false);
            return false;
        }
    }
}
