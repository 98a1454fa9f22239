/*
 * Shows a selected building's name and level and three tabs, each of which opens its own
 * sub-window. OnInitGUI finds the controls once. AddSubscribe takes the BuildingViewBiz, binds the
 * red spots to the building's reactive flags and picks the starting tab. OnAfterOpen and
 * OnPreClose add and remove the listeners. Upgrade-complete messages for this building redraw the
 * level and, at max level, switch from the upgrade tab to the info tab. Closing returns the camera
 * from the building and then reopens the main windows.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 点击建筑后弹出的界面：信息、驻扎、升级三个页签，各自打开自己的子窗口
/// </summary>
public class BuildingViewWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtName;
    private Text txtLevel;
    private Toggle togInfo;
    private Toggle togStation;
    /// <summary>
    /// Shown while the building's stationable flag is true; imgUpgradeRedSpot follows upgradable in
    /// the same way.
    /// </summary>
    private Image imgStationRedSpot;
    private Toggle togUpgrade;
    private Image imgUpgradeRedSpot;
    private Button btnClose;
    private Text txtCloseTitle;
    private BuildingViewBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject goBuildingInfo = transform.Find("Go_BuildingView/Go_BuildingInfo").gameObject;
        txtName = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingName");
        txtLevel = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingLevel");
        GameObject goToggleList = transform.Find("Go_ToggleList").gameObject;
        togInfo = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_0");
        togStation = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_1");
        imgStationRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_1/Img_RedPoint");
        togUpgrade = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_2");
        imgUpgradeRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_2/Img_RedPoint");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        // The back button's title repeats the building name, set together with the header in
        // InitWinInfo.
        txtCloseTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Return/Btn_Return/Txt_Back");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togInfo.onValueChanged.AddListener(TogInfo_OnValueChange);
        togStation.onValueChanged.AddListener(TogStation_OnValueChange);
        togUpgrade.onValueChanged.AddListener(TogUpgrade_OnValueChange);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);
    }

    protected override void OnPreClose()
    {
        // Unlike the other steps, base.OnPreClose runs last here, after the listeners are removed
        // and the three sub-windows are closed.
        togInfo.onValueChanged.RemoveAllListeners();
        togStation.onValueChanged.RemoveAllListeners();
        togUpgrade.onValueChanged.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);
        // 子窗口随本窗口一起关闭
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingStationWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GeneralBuildingUpgradeWin");
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a biz of any other type throws here rather than leaving the field
        // null.
        biz = (BuildingViewBiz)windowBiz;
        subscribe.Add(biz.building.upgradable.Subscribe(x => imgUpgradeRedSpot.gameObject.SetActive(x)));
        subscribe.Add(biz.building.stationable.Subscribe(x => imgStationRedSpot.gameObject.SetActive(x)));
        // Runs once the biz and the red-spot bindings are in place. It opens the chosen sub-window
        // itself instead of relying on the toggle listeners.
        InitWinInfo();
    }

    /// <summary>
    /// While the listeners are attached, each sub-window opens when its tab turns on and closes
    /// when it turns off, so it lives only as long as its tab stays selected.
    /// </summary>
    private void TogInfo_OnValueChange(bool _value)
    {
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo());
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin");
        }
    }

    private void TogStation_OnValueChange(bool _value)
    {
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationWin", biz.OpenStation());
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingStationWin");
        }
    }

    private void TogUpgrade_OnValueChange(bool _value)
    {
        if (_value)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralBuildingUpgradeWin", biz.OpenUpgrade());
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GeneralBuildingUpgradeWin");
        }
    }

    private void BtnClose_OnClick()
    {
        // Closes this window under its type's full name, then handles the camera and the main
        // windows separately.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
        // 相机离开建筑后再打开主界面
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // Outside MainStage the window simply closes, and MainWin and ResourceWin are not
        // reopened.
        if (mainStage != null)
        {
            // MainWin and ResourceWin open only in the callback, once the camera has finished
            // leaving the building whose id is cast to BuildingType.
            mainStage.MainCityPresent.StopLookAtBuilding((BuildingType)biz.buildingData.buildingId, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            });
        }
    }

    private void InitWinInfo()
    {
        // One localized name fills both the header and the back button's title.
        txtName.text = txtCloseTitle.text = GameMessage.GetLang(biz.buildingInfo.Name);
        // At level 10 with MaxLevel 10, isMax is true: the upgrade tab is hidden and the level
        // reads as the localized Max text.
        bool isMax = biz.buildingData.level.Value >= biz.buildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!isMax);
        DrawLevel(isMax);
        BuildingViewBiz.ViewType viewType = biz.viewType;
        // 未指定页签时：可驻扎先驻扎，可升级再升级，否则看信息
        if (viewType == BuildingViewBiz.ViewType.None)
        {
            if (biz.building.stationable.Value)
                viewType = BuildingViewBiz.ViewType.Station;
            else if (biz.building.upgradable.Value)
                viewType = BuildingViewBiz.ViewType.Upgrade;
            else
                viewType = BuildingViewBiz.ViewType.Info;
        }
        // Turning the chosen toggle on and opening its window are separate steps, so the tab and
        // the window always match on the first draw.
        switch (viewType)
        {
            case BuildingViewBiz.ViewType.Info:
                togInfo.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo());
                break;
            case BuildingViewBiz.ViewType.Station:
                togStation.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationWin", biz.OpenStation());
                break;
            case BuildingViewBiz.ViewType.Upgrade:
                togUpgrade.isOn = true;
                Singleton<UIWindowController>.Instance.OpenWindow("GeneralBuildingUpgradeWin", biz.OpenUpgrade());
                break;
        }
    }

    private void DrawLevel(bool _isMax)
    {
        // Builds the level text from the localized LvKey string and either the localized Max
        // string or the level number.
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _isMax ? GameMessage.GetLang("Max") : biz.buildingData.level.Value.ToString());
    }

    /// <summary>
    /// 升级完成：刷新等级，满级后升级页换成信息页
    /// </summary>
    private void OnBuildingUpgradeComplete(params object[] _objs)
    {
        // Every upgrade-complete message arrives here; the first argument must be a boxed int
        // building id, and messages for other buildings are ignored.
        if ((int)_objs[0] != biz.buildingData.buildingId)
            return;
        bool isMax = biz.buildingData.level.Value >= biz.buildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!isMax);
        DrawLevel(isMax);
        // Reaching max level closes the upgrade sub-window, opens the info sub-window and selects
        // the info tab, since the upgrade tab was just hidden.
        if (isMax)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GeneralBuildingUpgradeWin");
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo());
            togInfo.isOn = true;
        }
    }

    public bool OnEscapeClick()
    {
        // Escape closes the window only when it is fully opened; otherwise it returns false and
        // the escape is left unhandled here.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
