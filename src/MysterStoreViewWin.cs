/*
 * Hosts a building view with three tabs (info, upgrade and mystery store). Each tab opens or
 * closes its own child window through the window controller. AddSubscribe binds the upgrade and
 * mystery red dots to the building's observable flags, then picks and opens the starting tab.
 * OnAfterOpen wires the toggles, the close button and the upgrade-complete message, and OnPreClose
 * removes them and closes the child windows. Closing the view also stops the camera's focus on the
 * building, and the main and resource windows reopen once that finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MysterStoreViewWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goBuildingInfo;
    private Text txtName;
    private Text txtLevel;
    private GameObject goToggleList;
    private Toggle togInfo;
    private Image imgInfoRedSpot;
    private Toggle togUpgrade;
    private Image imgUpgradeRedSpot;
    private Toggle togMystery;
    private Image imgMysterRedSpot;
    private Button btnClose;
    private Text txtCloseTitle;
    private MysteryStoreViewBiz biz;

#region method

    /// <summary>
    /// 窗口初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goBuildingInfo = transform.Find("Go_BuildingView/Go_BuildingInfo").gameObject;
        txtName = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingName");
        txtLevel = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingLevel");
        goToggleList = transform.Find("Go_ToggleList").gameObject;
        togInfo = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_0");
        imgInfoRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_0/Img_RedPoint");
        togUpgrade = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_2");
        imgUpgradeRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_2/Img_RedPoint");
        togMystery = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_3");
        imgMysterRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_3/Img_RedPoint");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        txtCloseTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Return/Btn_Return/Txt_Back");
    }

    /// <summary>
    /// 窗口打开之前执行的动作
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// 窗口打开之后执行的动作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togInfo.onValueChanged.AddListener(TogInfo_OnValueChange);
        togUpgrade.onValueChanged.AddListener(TogUpgrade_OnValueChange);
        togMystery.onValueChanged.AddListener(TogMysterStore_OnValueChange);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnClose.gameObject.IgnoreRaycast(1f);
        // Registration is paired with the unregister in OnPreClose. Both calls pass the same
        // method, so the handler can be matched and removed.
        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);
    }

    /// <summary>
    /// 窗口关闭之前执行的动作 
    /// </summary>
    protected override void OnPreClose()
    {
        togInfo.onValueChanged.RemoveAllListeners();
        togUpgrade.onValueChanged.RemoveAllListeners();
        togMystery.onValueChanged.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);
        // All four child window names are closed whichever tab is active, so none of them stays
        // open after the view.
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingStationWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingUpGradeWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingMysteryShopWin");
        base.OnPreClose();
    }

    /// <summary>
    /// 窗口关闭之后执行的动作 
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 添加订阅
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (MysteryStoreViewBiz)windowBiz;
        // Both subscriptions go into the base subscribe collection. The upgrade and mystery red
        // dots follow each change of their flags.
        subscribe.Add(
            biz.Building.upgradable.Subscribe(x =>
            {
                OnUpgradeAbleChange(x);
            })
            );
        subscribe.Add(
            biz.Building.Mysteryable.Subscribe(x =>
            {
                OnMysterStorable(x);
            })
            );
        // The starting tab is chosen only after both red-dot subscriptions are in place.
        InitWinInfo();

    }

    private void TogInfo_OnValueChange(bool _value)
    {
        if (_value)
        {
            // Turning a toggle on opens its child window with a fresh biz from the view biz;
            // turning it off closes that window by name.
            BuildingInfoBiz newBiz = biz.OpenInfo();
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", newBiz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin");
        }
    }

    private void TogUpgrade_OnValueChange(bool _value)
    {
        if (_value)
        {
            BuildingUpgradeBiz newBiz = biz.OpenUpgrade();
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingUpGradeWin", newBiz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUpGradeWin");
        }
    }

    private void TogMysterStore_OnValueChange(bool _value)
    {
        if (_value)
        {
            // The mystery window is opened through the biz, not by name here; only the close path
            // names BuildingMysteryShopWin.
            biz.OpenMysterStore();
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingMysteryShopWin");
        }
    }

    private void BtnClose_OnClick()
    {
        // The view closes first. Inside a MainStage, the main and resource windows reopen in the
        // callback once the camera stops looking at the building. Outside a MainStage they are not
        // reopened.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            mainStage.MainCityPresent.StopLookAtBuilding((BuildingType)biz.BData.buildingId, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            }
            );
        }
    }

    private void InitWinInfo()
    {
        // The localized building name serves as both the header and the back-button caption.
        txtName.text = txtCloseTitle.text = GameMessage.GetLang(biz.BuildingInfo.Name);
        // At or above MaxLevel the upgrade tab is hidden and the level shows the Max text.
        // Example: level 10 with MaxLevel 10 hides the tab; level 9 shows the tab and the number
        // 9.
        bool _isMax = biz.BData.level.Value >= biz.BuildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!_isMax);
        if (_isMax)
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), GameMessage.GetLang("Max"));
        else
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.BData.level.Value);
        MysteryStoreViewBiz.ViewType viewType;
        // With no requested view type, the order is: mysteryable gives Mystery, otherwise
        // upgradable gives Upgrade, otherwise Mystery. Example: not mysteryable but upgradable
        // gives Upgrade.
        if (biz.VType == MysteryStoreViewBiz.ViewType.None)
        {
            if (biz.Building.Mysteryable.Value)
                viewType = MysteryStoreViewBiz.ViewType.Mystery;
            else if (biz.Building.upgradable.Value)
                viewType = MysteryStoreViewBiz.ViewType.Upgrade;
            else
                viewType = MysteryStoreViewBiz.ViewType.Mystery;
        }
        else
        {
            viewType = biz.VType;
        }
        // Each case opens its child window and then turns its toggle on. The Info case is reached
        // only when biz.VType asks for it, because the default path never picks Info.
        switch (viewType)
        {
            case MysteryStoreViewBiz.ViewType.Info:
                BuildingInfoBiz infoBiz = biz.OpenInfo();
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", infoBiz);
                togInfo.isOn = true;
                break;
            case MysteryStoreViewBiz.ViewType.Upgrade:
                BuildingUpgradeBiz upGradeBiz = biz.OpenUpgrade();
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingUpGradeWin", upGradeBiz);
                togUpgrade.isOn = true;
                break;
            case MysteryStoreViewBiz.ViewType.Mystery:
                biz.OpenMysterStore();
                togMystery.isOn = true;
                break;
        }
    }

    private void OnBuildingUpgradeComplete(params object[] _objs)
    {
        // The first message argument is the upgraded building's id; upgrades of any other building
        // are ignored.
        var id = (int)_objs[0];
        if (id != biz.BData.buildingId)
            return;
        bool _isMax = biz.BData.level.Value >= biz.BuildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!_isMax);
        // Reaching the max level removes the upgrade tab, so its window is closed and the info tab
        // is opened in its place.
        if (_isMax)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), GameMessage.GetLang("Max"));
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUpGradeWin");
            BuildingInfoBiz infoBiz = biz.OpenInfo();
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", infoBiz);
            togInfo.isOn = true;
        }
        else
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.BData.level.Value);
    }

    /// <summary>
    /// 建筑升级所需物品已满足
    /// </summary>
    private void OnUpgradeAbleChange(bool _value)
    {
        imgUpgradeRedSpot.gameObject.SetActive(_value);
    }

    private void OnMysterStorable(bool _value)
    {
        imgMysterRedSpot.gameObject.SetActive(_value);
    }

    // 按ESC退出界面 
    public bool OnEscapeClick()
    {
        // Escape closes the view (returning true) only while the window is fully opened; in any
        // other state it returns false.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    #endregion
}
