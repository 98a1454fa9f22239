/*
 * Drives the floating island building view, in which four toggles open and close the info,
 * upgrade, monster-card and trap child windows through UIWindowController. Red dots on three
 * toggles follow the building's reactive upgradable flags, and a foldable panel lists trap and
 * card score bonuses. OnInitGUI binds the controls. AddSubscribe casts windowBiz, stores
 * subscriptions in subscribe and calls InitWindowInfo to pick and open the starting tab.
 * OnAfterOpen adds the UI listeners and OnPreClose removes them. The back button or Escape closes
 * every child window and this one, then reopens the main and resource windows once the camera
 * stops looking at the building.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 浮空城窗口
/// </summary>
public class FloatIslandViewWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// The five trap bars bind to Go_Attribute0 to Go_Attribute4, and the six card bars follow at
    /// Go_Attribute5 to Go_Attribute10.
    /// </summary>
    private const int TRAP_ADDITIONALPROPERTY_COUNT = 5;
    private const int CARD_ADDITIONALPROPERTY_COUNT = 6;
    private Toggle togInfo;
    private Toggle togUpgrade;
    private Toggle togCard;
    private Toggle togTrap;
    private Image imgUpRedPoint;
    private Image imgCaRedPoint;
    private Image imgTrRedPoint;
    private Text txtName;
    private Text txtLevel;
    private Button btnBack;
    private Text txtCloseTitle;

    /// <summary>
    /// 属性加成父节点
    /// </summary>
    private GameObject goParentProperty;
    /// <summary>
    /// 展开属性加成按钮
    /// </summary>
    private Button btnUnFlod;

    private PropertyBar[] trapPropertyBarArray;
    private PropertyBar[] cardPropertyBarArray;

    /// <summary>
    /// 是否展开属性面板
    /// </summary>
    private bool isUnflodPropertyPanel;
    private FloatIslandViewBiz biz;
    private static System.Action OnReturnFromBuliding;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject toggleList = transform.Find("Go_ToggleList").gameObject;
        togInfo = UGUITool.GetChildControl<Toggle>(toggleList, "Toggle_0");
        togUpgrade = UGUITool.GetChildControl<Toggle>(toggleList, "Toggle_1");
        togCard = UGUITool.GetChildControl<Toggle>(toggleList, "Toggle_2");
        togTrap = UGUITool.GetChildControl<Toggle>(toggleList, "Toggle_3");

        // Each red dot is a child of its toggle, so hiding the upgrade toggle at max level also
        // hides its dot.
        imgUpRedPoint = UGUITool.GetChildControl<Image>(togUpgrade.gameObject, "Img_RedPoint");
        imgCaRedPoint = UGUITool.GetChildControl<Image>(togCard.gameObject, "Img_RedPoint");
        imgTrRedPoint = UGUITool.GetChildControl<Image>(togTrap.gameObject, "Img_RedPoint");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_BuildingView/Go_BuildingInfo/Text_BuildingName");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        txtCloseTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Return/Btn_Return/Txt_Back");
        btnUnFlod = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamBonus/Btn_Bonus");
        goParentProperty = transform.Find("Go_TeamBonus/Go_AttributeBonus").gameObject;

        trapPropertyBarArray = new PropertyBar[TRAP_ADDITIONALPROPERTY_COUNT];
        for (int i = 0; i < trapPropertyBarArray.Length; i++)
        {
            trapPropertyBarArray[i] = new PropertyBar();
            trapPropertyBarArray[i].BindController(goParentProperty.transform.Find(StringUtil.StringBuild("Go_Attribute", i)).gameObject);
        }
        cardPropertyBarArray = new PropertyBar[CARD_ADDITIONALPROPERTY_COUNT];
        for (int i = 0; i < cardPropertyBarArray.Length; i++)
        {
            cardPropertyBarArray[i] = new PropertyBar();
            // Offsetting by the trap count keeps the card bars from binding to the trap bars'
            // children.
            cardPropertyBarArray[i].BindController(goParentProperty.transform.Find(StringUtil.StringBuild("Go_Attribute", i + TRAP_ADDITIONALPROPERTY_COUNT)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on each open and all are removed in OnPreClose, so reopening the
        // window does not stack duplicate handlers.
        togInfo.onValueChanged.AddListener(ToggleInfo_OnValueChange);
        togUpgrade.onValueChanged.AddListener(ToggleUpgrade_OnValueChange);
        togCard.onValueChanged.AddListener(ToggleCard_OnValueChange);
        togTrap.onValueChanged.AddListener(ToggleTrap_OnValueChange);
        btnUnFlod.onClick.AddListener(BtnUnFlod_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
    }

    protected override void OnPreClose()
    {
        togInfo.onValueChanged.RemoveAllListeners();
        togUpgrade.onValueChanged.RemoveAllListeners();
        togCard.onValueChanged.RemoveAllListeners();
        togTrap.onValueChanged.RemoveAllListeners();
        btnUnFlod.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (FloatIslandViewBiz)windowBiz;
        // At max level the level text is set to "Max" once and level changes are not subscribed.
        // Below max, each level change runs OnBuildingLevelChange.
        if (biz.buildingData.level.Value >= biz.buildingInfo.MaxLevel)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), GameMessage.GetLang("Max"));
        }
        else
        {
            subscribe.Add(biz.buildingData.level.Subscribe<int>((x) => { OnBuildingLevelChange(x); }));
        }
        // The red-dot flags are subscribed at every level, and each subscription is kept in
        // subscribe with the others.
        subscribe.Add(biz.building.upgradable.Subscribe<bool>((x) =>
        {
            OnFloatIslandUpable(x);
        }));
        subscribe.Add(biz.building.CardUpgradable.Subscribe<bool>((x) =>
        {
            OnCardUpable(x);
        }));
        subscribe.Add(biz.building.TrapUpgradable.Subscribe<bool>((x) =>
        {
            OnTrapUpable(x);
        }));
        // This runs after biz is set and the subscriptions are made, so it reads the current flag
        // values to choose the opening tab.
        InitWindowInfo();
    }

    #region 页签响应
    private void ToggleInfo_OnValueChange(bool _value)
    {
        // Checking the toggle opens the child window with the argument from biz.OpenInfo(), and
        // unchecking it closes that window by name. The other tab handlers follow the same
        // pattern.
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandInfoWin", biz.OpenInfo());
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("FloatIslandInfoWin");
        }
    }
    private void ToggleUpgrade_OnValueChange(bool _value)
    {
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandUpgradeWin", biz.OpenUpgrade());
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("FloatIslandUpgradeWin");
        }
    }
    private void ToggleTrap_OnValueChange(bool _value)
    {
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingTrapWin", biz.OpenTrap());
        }
        else
        {
            // Leaving the trap tab also closes UGCUpgradeWin. The card tab does the same, so that
            // window closes with whichever of the two tabs opened it.
            Singleton<UIWindowController>.Instance.CloseWindow("UGCBuildingTrapWin");
            Singleton<UIWindowController>.Instance.CloseWindow("UGCUpgradeWin");
        }
    }
    private void ToggleCard_OnValueChange(bool _value)
    {
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingCardWin", biz.OpenMonsterCard());
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("UGCBuildingCardWin");
            Singleton<UIWindowController>.Instance.CloseWindow("UGCUpgradeWin");
        }
    }
    #endregion

    /// <summary>
    /// 展开属性加成列表
    /// </summary>
    private void BtnUnFlod_OnClick()
    {
        SwitchPropertyPanel(!isUnflodPropertyPanel);
    }

    /// <summary>
    /// 点击返回关闭资源面板打开主界面
    /// </summary>
    private void BtnBack_OnClick()
    {
        // This window and every child window are closed by name. MainWin and ResourceWin open only
        // in the callback, after StopLookAtBuilding finishes.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
        Singleton<UIWindowController>.Instance.CloseWindow("FloatIslandInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("FloatIslandUpgradeWin");
        Singleton<UIWindowController>.Instance.CloseWindow("UGCBuildingCardWin");
        Singleton<UIWindowController>.Instance.CloseWindow("UGCUpgradeWin");
        Singleton<UIWindowController>.Instance.CloseWindow("UGCBuildingTrapWin");
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // The building id is cast to BuildingType to tell the main city which building to stop
        // looking at.
        stage.MainCityPresent.StopLookAtBuilding((BuildingType)this.biz.buildingData.buildingId, delegate ()
        {
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        });
    }

    #region windowBiz 推送消息回调
    private void OnBuildingLevelChange(int _level)
    {
        // The level is re-read from biz.buildingData instead of using _level.
        bool isMaxLevel = this.biz.buildingData.level.Value >= this.biz.buildingInfo.MaxLevel;
        this.togUpgrade.gameObject.SetActive(!isMaxLevel);
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), isMaxLevel ? GameMessage.GetLang("Max") : this.biz.buildingData.level.Value.ToString());
        // On reaching max level, the upgrade tab is hidden, its window is swapped for the info
        // window, and the info toggle is checked to match.
        if (isMaxLevel)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("FloatIslandUpgradeWin");
            Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandInfoWin", biz.OpenInfo());
            togInfo.isOn = true;
        }
    }
    private void OnFloatIslandUpable(bool _able)
    {
        imgUpRedPoint.gameObject.SetActive(_able);
    }
    private void OnCardUpable(bool _able)
    {
        imgCaRedPoint.gameObject.SetActive(_able);
    }
    private void OnTrapUpable(bool _able)
    {
        imgTrRedPoint.gameObject.SetActive(_able);
    }
    #endregion
    /// <summary>
    /// 收起/展开属性加成面板
    /// </summary>
    /// <param name="_value"></param>
    private void SwitchPropertyPanel(bool _value)
    {
        // The new state is stored so the unfold button flips it on each click.
        isUnflodPropertyPanel = _value;
        if (_value)
        {
            goParentProperty.SetActive(true);
            FloatIslandViewBiz.PropertyValue[] trapProperty = null;
            // The returned arrays must hold at least as many entries as there are bars (5 trap, 6
            // card), because each bar indexes its own position. They are queried on every unfold,
            // so the values are current.
            trapProperty = biz.QueryTrapTotalScoreAddition();
            for (int i = 0; i < trapPropertyBarArray.Length; i++)
            {
                trapPropertyBarArray[i].SetValue(trapProperty[i]);
            }
            FloatIslandViewBiz.PropertyValue[] cardProperty = null;

            cardProperty = biz.QueryMonsterCardTotalScoreAddition();
            for (int i = 0; i < cardPropertyBarArray.Length; i++)
            {
                cardPropertyBarArray[i].SetValue(cardProperty[i]);
            }
        }
        else
        {
            goParentProperty.SetActive(false);
        }
    }

    /// <summary>
    /// 界面信息初始化
    /// </summary>
    private void InitWindowInfo()
    {
        Text name = this.txtCloseTitle;
        string info = GameMessage.GetLang(this.biz.buildingInfo.Name);
        this.txtName.text = info;
        name.text = info;

        // Uses the same max-level rule as OnBuildingLevelChange, so the first display and later
        // updates agree.
        bool isMaxLevel = this.biz.buildingData.level.Value >= this.biz.buildingInfo.MaxLevel;
        this.togUpgrade.gameObject.SetActive(!isMaxLevel);
        this.txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), isMaxLevel ? GameMessage.GetLang("Max") : this.biz.buildingData.level.Value.ToString());
        FloatIslandViewBiz.ViewType type;
        // Auto mode picks the tab by priority: trap, then card, then upgrade, else info. For
        // example, trap not upgradable and card upgradable gives the Card tab.
        if (this.biz.viewType == FloatIslandViewBiz.ViewType.Auto)
        {
            if (this.biz.building.TrapUpgradable.Value)
            {
                type = FloatIslandViewBiz.ViewType.Trap;
            }
            else if (this.biz.building.CardUpgradable.Value)
            {
                type = FloatIslandViewBiz.ViewType.Card;
            }
            else if (this.biz.building.upgradable.Value)
            {
                type = FloatIslandViewBiz.ViewType.Upgrade;
            }
            else
            {
                type = FloatIslandViewBiz.ViewType.Info;
            }
        }
        else
        {
            type = this.biz.viewType;
        }
        switch (type)
        {
            case FloatIslandViewBiz.ViewType.Upgrade:
                // Each case checks the toggle and also opens its window directly, without relying
                // on the toggle's listener.
                this.togUpgrade.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandUpgradeWin", biz.OpenUpgrade());
                break;
            case FloatIslandViewBiz.ViewType.Trap:
                this.togTrap.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingTrapWin", biz.OpenTrap());
                break;
            case FloatIslandViewBiz.ViewType.Card:
                this.togCard.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingCardWin", biz.OpenMonsterCard());
                break;
            case FloatIslandViewBiz.ViewType.Info:
                this.togInfo.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("FloatIslandInfoWin", biz.OpenInfo());
                break;
            default:
                break;
        }
        // The bonus panel always starts folded when the window is initialized.
        SwitchPropertyPanel(false);
    }

    public bool OnEscapeClick()
    {
        // Escape is handled only while this window is open, returning true to consume the key.
        // When buildingSkipImmediately is set, the key is consumed without closing anything.
        if (windowState == WindowState.Opened)
        {
            if (Singleton<RollBackKeyMgr>.Instance.buildingSkipImmediately)
            {
                return true;
            }
            BtnBack_OnClick();
            return true;
        }
        return false;
    }
    /// <summary>
    /// 属性加成栏
    /// </summary>
    private class PropertyBar
    {
        private Text txtTitle;
        private Text txtValue;
        public void BindController(GameObject _parent)
        {
            this.txtTitle = UGUITool.GetChildControl<Text>(_parent, "Txt_Attribute");
            this.txtValue = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
        }
        public void SetValue(FloatIslandViewBiz.PropertyValue _propertyValue)
        {
            // The title is the localized text looked up by the property type's enum name.
            this.txtTitle.text = GameMessage.GetLang(_propertyValue.Type.ToString());
            if (_propertyValue.IsPercentage)
            {
                // Percentage values are scaled by 100 and shown with one decimal, e.g. 0.125 gives
                // "12.5%". Other values are shown as they are.
                this.txtValue.text = StringUtil.StringBuild((_propertyValue.Value * 100).ToString("F1"), "%");
            }
            else
            {
                this.txtValue.text = _propertyValue.Value.ToString();
            }
        }
    }
}
