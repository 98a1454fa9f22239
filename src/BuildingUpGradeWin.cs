/*
 * Drives the building-upgrade window: it shows what the next level needs, a countdown while an
 * upgrade runs, and buttons for a normal or a paid fast upgrade. OnInitGUI caches every control by
 * its hierarchy path, and AddSubscribe then takes the window's BuildingUpgradeBiz and binds UniRx
 * reactive values to redraw methods. The upgrading flag swaps the requirement panels for the
 * progress panels and moves raycast focus between the two buttons. A level change redraws every
 * requirement row through UpdateUpGradeInfo. Button listeners live from OnAfterOpen to OnPreClose,
 * and Update animates the "upgrading" label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UniRx;

public class BuildingUpGradeWin : UIBaseWindow
{
    /// <summary>
    /// Label showing the level the building would reach, filled from biz.NextLevel.
    /// </summary>
    private Text txtNextLevel;

    /// <summary>
    /// Container for the requirement rows; hidden while an upgrade is running.
    /// </summary>
    private GameObject goRequireMent;
    /// <summary>
    /// Level-style rows: icon, description and a required level, drawn by RequirementStyle01.
    /// </summary>
    private RequirementStyle01 teamLevelRequire;
    private RequirementStyle01 buildingLevelRequire;
    /// <summary>
    /// Currency rows showing a single amount; each is hidden when its cost is not positive.
    /// </summary>
    private RequirementStyle02 goldRequire;
    private RequirementStyle02 diamondRequire;
    private RequirementStyle02 crystalRequire;

    /// <summary>
    /// Progress panel with the animated label, slider and remaining time; shown only while
    /// upgrading.
    /// </summary>
    private GameObject goUpgrading;
    private Text txtUpgrading;
    private Slider sldUpgradeProgress;
    private Text txtUpgradingTime;

    /// <summary>
    /// Shows the normal upgrade duration; visible only while not upgrading.
    /// </summary>
    private GameObject goCostTime;
    private Text txtUpgradeTime;

    /// <summary>
    /// Shows the fast-upgrade price; visible only while upgrading.
    /// </summary>
    private GameObject goCurrencyCost;
    private Text txtCurrencyCost;

    /// <summary>
    /// Both buttons share one spot, so their image and text alphas decide which one is visible.
    /// </summary>
    private Button btnUpGrade;
    private Image imgUpgrade;
    private Text txtUpgrade;
    private Button btnFastUpGrade;
    private Image imgFastUpgrade;
    private Text txtFastUpgrade;

    /// <summary>
    /// Set in AddSubscribe, so every handler and Update depend on AddSubscribe having run first.
    /// </summary>
    private BuildingUpgradeBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Paths are relative to this window's root, and a renamed prefab child breaks the lookup
        // here.
        txtNextLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_BG/Go_Title/Text_NextLevel");

        goRequireMent = transform.Find("Go_info/Go_UpGradeRequirement").gameObject;
        // Each row object is created first and then bound to its child in the grid, and it must be
        // bound before DrawRequirement or SetActive.
        teamLevelRequire = new RequirementStyle01();
        teamLevelRequire.BindController(goRequireMent.transform.Find(@"Go_RequirementGrid/Go_TeamLv").gameObject);
        buildingLevelRequire = new RequirementStyle01();
        buildingLevelRequire.BindController(goRequireMent.transform.Find(@"Go_RequirementGrid/Go_BuildingLv").gameObject);
        goldRequire = new RequirementStyle02();
        goldRequire.BindController(goRequireMent.transform.Find(@"Go_RequirementGrid/Go_Gold").gameObject);
        diamondRequire = new RequirementStyle02();
        diamondRequire.BindController(goRequireMent.transform.Find(@"Go_RequirementGrid/Go_Diamond").gameObject);
        crystalRequire = new RequirementStyle02();
        crystalRequire.BindController(goRequireMent.transform.Find(@"Go_RequirementGrid/Go_Crystal").gameObject);

        goUpgrading = transform.Find("Go_info/Go_Upgrading").gameObject;
        txtUpgrading = UGUITool.GetChildControl<Text>(goUpgrading, "Txt_Upgrading");
        sldUpgradeProgress = UGUITool.GetChildControl<Slider>(goUpgrading, "Sld_UpgradeProgress");
        txtUpgradingTime = UGUITool.GetChildControl<Text>(goUpgrading, "Txt_UpGradeTime");

        goCostTime = transform.Find("Go_info/Go_CostTime").gameObject;
        txtUpgradeTime = UGUITool.GetChildControl<Text>(goCostTime, "Txt_CountDown");

        goCurrencyCost = transform.Find("Go_info/Go_CurrencyCost").gameObject;
        txtCurrencyCost = UGUITool.GetChildControl<Text>(goCurrencyCost, "Txt_CurrencyCost");

        btnUpGrade = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_UpGradeBtn/Btn_UpGrade");
        // The button's own Image is fetched separately so its alpha can be set directly.
        imgUpgrade = UGUITool.GetChildControl<Image>(gameObject, "Go_info/Go_UpGradeBtn/Btn_UpGrade");
        txtUpgrade = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_UpGradeBtn/Btn_UpGrade/Text_Upgrade");
        btnFastUpGrade = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade");
        imgFastUpgrade = UGUITool.GetChildControl<Image>(gameObject, "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade");
        txtFastUpgrade = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade/Text_Upgrade");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and cleared in OnPreClose, so clicks never stack up
        // across reopenings.
        btnUpGrade.onClick.AddListener(OnBtn_UpGrade);
        btnFastUpGrade.onClick.AddListener(BtnFastUpgrade_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // windowBiz must be a BuildingUpgradeBiz; any other type leaves biz null, and the later
        // member accesses would throw.
        biz = windowBiz as BuildingUpgradeBiz;

        // Sets the starting alphas so only one button shows: normal when idle, fast when
        // upgrading.
        imgUpgrade.color = imgUpgrade.color.SetAlpha(biz.buildingData.isUpgrading.Value == false ? 1f : 0f);
        txtUpgrade.color = txtUpgrade.color.SetAlpha(biz.buildingData.isUpgrading.Value == false ? 1f : 0f);
        imgFastUpgrade.color = imgFastUpgrade.color.SetAlpha(biz.buildingData.isUpgrading.Value == false ? 0f : 1f);
        txtFastUpgrade.color = txtFastUpgrade.color.SetAlpha(biz.buildingData.isUpgrading.Value == false ? 0f : 1f);

        // ReactiveProperty sends its current value on Subscribe, so each handler also runs once
        // right away and draws the initial state.
        subscribe.Add(biz.buildingData.isUpgrading.Subscribe(x => OnUpgradeStateChange(x)));
        subscribe.Add(biz.buildingData.level.Subscribe(x => OnBuildingLevelChange(x)));
        // Each condition stream carries whether one requirement is met, in the order team level,
        // building level, gold, diamond, crystal.
        subscribe.Add(biz.upGradeCondition01.Subscribe(x => OnUpgradeConditionChange01(x)));
        subscribe.Add(biz.upGradeCondition02.Subscribe(x => OnUpgradeConditionChange02(x)));
        subscribe.Add(biz.upGradeCondition03.Subscribe(x => OnUpgradeConditionChange03(x)));
        subscribe.Add(biz.upGradeCondition04.Subscribe(x => OnUpgradeConditionChange04(x)));
        subscribe.Add(biz.upGradeCondition05.Subscribe(x => OnUpgradeConditionChange05(x)));

        // Only the button that matches the current state is made to accept raycasts.
        if (biz.buildingData.isUpgrading.Value == true)
        {
            btnFastUpGrade.gameObject.AcceptRaycast();
        }
        else
        {
            btnUpGrade.gameObject.AcceptRaycast();
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // RemoveAllListeners also drops any listener added to these buttons elsewhere.
        btnUpGrade.onClick.RemoveAllListeners();
        btnFastUpGrade.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Runs every frame but only rewrites the label while upgrading.
    /// </summary>
    protected override void Update()
    {
        if (biz.buildingData.isUpgrading.Value == true)
        {
            // The whole seconds of game time cycle the dot count; at Time.time 4.7, 4 % 3 is 1,
            // which gives two dots.
            switch ((int)Time.time % 3)
            {
                case 0: txtUpgrading.text = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), ".");  break;
                case 1: txtUpgrading.text = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), "..");  break;
                case 2: txtUpgrading.text = StringUtil.StringBuild(GameMessage.GetLang("BuildingUpgradingTip"), "...");  break;
            }
        }
    }

    private void OnBtn_UpGrade()
    {
        // CheckUpgradable reports through this out value which requirement failed.
        int needTeamLevel = 0;

        if (biz.CheckUpgradable(out needTeamLevel) == true)
        {
            biz.RequestUpGrade(UpgradeCallBack);
        }
        else
        {
            // Codes 1 to 5 match team level, building level, gold, diamond and crystal, and any
            // other code shows no tip.
            switch(needTeamLevel)
            {
                case 1: GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfTeamLevel", biz.rankInfo.TeamLevelNeed), 200f, 1f); break;
                // Looks up the blocking building so its localized name and required level go into
                // the tip.
                case 2: RefBuildingInfo refBuildingInfo = RefBuildingInfo.GetRefData(biz.rankInfo.LimitBuildingId);GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfBuildingLevel", GameMessage.GetLang(refBuildingInfo.Name), biz.rankInfo.LimitBuildingLevel), 200f, 1f); break;
                case 3: GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfGlod"), 200f, 1f); break;
                case 4: GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfDiamond"), 200f, 1f); break;
                case 5: GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfCrystal"), 200f, 1f); break;
            }
        }
    }

    private void BtnFastUpgrade_OnClick()
    {
        #region 声明变量

        // Zero means the fast upgrade is free.
        int cost = biz.CalCulateFastUpGradeCost(biz.buildingData.buildingId);
        bool isFree = cost == 0;
        // Table entry for this building, used for its localized name in the dialog and the success
        // tip.
        RefBuildingInfo info = RefBuildingInfo.GetRefData(biz.buildingData.buildingId);

        #endregion

        #region 声明委托对象

        // The closure reads level.Value when it runs, not at click time, so the tip shows the
        // level current when the callback fires.
        System.Action tempFastUpgradeCallBack = () => { GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeSucceedTip", GameMessage.GetLang(info.Name), biz.buildingData.level.Value), 200f, 1f); };

        #endregion

        #region 构建控制变量

        // The dialog text differs only in free versus paid wording.
        string des = string.Empty;
        
        if (isFree == true)
        {
            des = GameMessage.GetLang("BuildingFastUpGradeFreeTip", GameMessage.GetLang(info.Name));
        }
        else
        {
            des = GameMessage.GetLang("BuildingFastUpGradeTip", GameMessage.GetLang(info.Name));
        }

        #endregion

        #region 构建回调委托

        // Cancel just closes the dialog with no further action.
        System.Action cancel = () => { };

        // The fast-upgrade request is sent only after the player confirms.
        System.Action confirm = () => { biz.RequestFastUpGrade(biz.buildingData.buildingId, tempFastUpgradeCallBack); };

        #endregion

        #region 构建消耗数据

        // A free upgrade passes null lists so the dialog shows no cost; otherwise it passes one
        // cost type key paired with the cost amount.
        List<int> costTypeKey = isFree == true ? null : new List<int> { 1 };
        List<int> costNum = isFree == true ? null : new List<int> { cost };

        #endregion

        GameMessage.CostConfirmCancelBox(des, cancel, confirm, costTypeKey, costNum);
    }

    /// <summary>
    /// Runs after a normal upgrade request and fades the fast button in and the normal one out over
    /// 1.5 seconds.
    /// </summary>
    private void UpgradeCallBack()
    {
        iTween.ColorTo(btnFastUpGrade.gameObject, iTween.Hash("a", 1f, "time", 1.5f));
        iTween.ColorTo(btnUpGrade.gameObject, iTween.Hash("a", 0f, "time", 1.5f));
    }

    private void FastUpgradeCallBack()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeSucceedTip", GameMessage.GetLang(biz.buildingInfo.Name), biz.buildingData.level.Value), 200f, 1f);

        iTween.ColorTo(btnFastUpGrade.gameObject, iTween.Hash("a", 0f, "time", 1.5f));
        iTween.ColorTo(btnUpGrade.gameObject, iTween.Hash("a", 1f, "time", 1.5f));
    }

    /// <summary>
    /// Switches the panels: while upgrading, progress and fast cost are shown; otherwise
    /// requirements and duration are shown.
    /// </summary>
    private void OnUpgradeStateChange(bool _isUpgrading)
    {
        goUpgrading.SetActive(_isUpgrading);
        goRequireMent.SetActive(!_isUpgrading);
        goCostTime.SetActive(!_isUpgrading);
        goCurrencyCost.SetActive(_isUpgrading);
        if (_isUpgrading == true)
        {
            // The hidden button stops taking clicks and the other one takes them.
            btnUpGrade.gameObject.IgnoreRaycast();
            btnFastUpGrade.gameObject.IgnoreRaycast(1f);

            // The remaining-time subscriptions are added each time this receives true and are kept
            // in the same subscribe collection as the rest.
            subscribe.Add(biz.buildingData.upGradeRemainTime.Subscribe(x => txtUpgradingTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(x)));
            // Progress is elapsed divided by total; with total 600 and remaining 150, it is 450 /
            // 600 = 0.75.
            subscribe.Add(biz.buildingData.upGradeRemainTime.Subscribe(x => sldUpgradeProgress.value = (float)(biz.buildingData.upGradeTotalTime - x) / (float)biz.buildingData.upGradeTotalTime));
            // The fast cost is recomputed on every tick of remaining time, and the localized
            // "Free" text is shown when it reaches zero.
            subscribe.Add(biz.buildingData.upGradeRemainTime.Subscribe(x => { int costs = biz.CalCulateFastUpGradeCost(biz.buildingData.buildingId); txtCurrencyCost.text = costs != 0 ? costs.ToString() : GameMessage.GetLang("Free"); } ));
        }
        else
        {
            btnFastUpGrade.gameObject.IgnoreRaycast();
            btnUpGrade.gameObject.IgnoreRaycast(1f);

            // Swaps the button alphas back when an upgrade ends, the same way as a finished fast
            // upgrade.
            iTween.ColorTo(btnFastUpGrade.gameObject, iTween.Hash("a", 0f, "time", 1.5f));
            iTween.ColorTo(btnUpGrade.gameObject, iTween.Hash("a", 1f, "time", 1.5f));
        }
    }

    /// <summary>
    /// A new level brings new requirements, so every row is redrawn from the current condition
    /// values.
    /// </summary>
    private void OnBuildingLevelChange(int _level)
    {
        OnUpgradeConditionChange01(biz.upGradeCondition01.Value);
        OnUpgradeConditionChange02(biz.upGradeCondition02.Value);
        OnUpgradeConditionChange03(biz.upGradeCondition03.Value);
        OnUpgradeConditionChange04(biz.upGradeCondition04.Value);
        OnUpgradeConditionChange05(biz.upGradeCondition05.Value);
        UpdateUpGradeInfo();
    }

    private void OnUpgradeConditionChange01(bool _value)
    {
        // While upgrading, the row is drawn as met whatever the condition says, so nothing shows
        // red during the countdown.
        teamLevelRequire.DrawRequirement(string.Empty, string.Empty, biz.rankInfo.TeamLevelNeed, biz.buildingData.isUpgrading.Value == false ? _value : true);
    }

    private void OnUpgradeConditionChange02(bool _value)
    {
        // The icon comes from the rank entry of the blocking building at its required level.
        string buildingIcon = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.rankInfo.LimitBuildingId, biz.rankInfo.LimitBuildingLevel)).IconId;
        string buildingName = GameMessage.GetLang(RefBuildingInfo.GetRefData(biz.rankInfo.LimitBuildingId).Name);
        buildingLevelRequire.DrawRequirement(buildingIcon, buildingName, biz.rankInfo.LimitBuildingLevel, biz.buildingData.isUpgrading.Value == false ? _value : true);
    }

    private void OnUpgradeConditionChange03(bool _value)
    {
        goldRequire.DrawRequirement(string.Empty, biz.rankInfo.GoldCost, biz.buildingData.isUpgrading.Value == false ? _value : true);
    }

    private void OnUpgradeConditionChange04(bool _value)
    {
        diamondRequire.DrawRequirement(string.Empty, biz.rankInfo.DiamondCost, biz.buildingData.isUpgrading.Value == false ? _value : true);
    }

    private void OnUpgradeConditionChange05(bool _value)
    {
        crystalRequire.DrawRequirement(string.Empty, biz.rankInfo.CrystalCost, biz.buildingData.isUpgrading.Value == false ? _value : true);
    }

    /// <summary>
    /// Redraws every row from the raw condition values with no upgrading override; it is virtual so
    /// subclasses can change the layout.
    /// </summary>
    protected virtual void UpdateUpGradeInfo()
    {
        txtNextLevel.text = biz.NextLevel.ToString();

        teamLevelRequire.DrawRequirement(string.Empty, string.Empty, biz.rankInfo.TeamLevelNeed, biz.upGradeCondition01.Value);

        string buildingIcon = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.rankInfo.LimitBuildingId, biz.rankInfo.LimitBuildingLevel)).IconId;
        string buildingName = GameMessage.GetLang(RefBuildingInfo.GetRefData(biz.rankInfo.LimitBuildingId).Name);
        buildingLevelRequire.DrawRequirement(buildingIcon, buildingName, biz.rankInfo.LimitBuildingLevel, biz.upGradeCondition02.Value);

        // A currency row appears only when its cost is positive, so a zero or negative cost hides
        // it.
        if (biz.rankInfo.GoldCost > 0)
        {
            goldRequire.SetActive(true);
            goldRequire.DrawRequirement(string.Empty, biz.rankInfo.GoldCost, biz.upGradeCondition03.Value);
        }
        else
        {
            goldRequire.SetActive(false);
        }

        if (biz.rankInfo.DiamondCost > 0)
        {
            diamondRequire.SetActive(true);
            diamondRequire.DrawRequirement(string.Empty, biz.rankInfo.DiamondCost, biz.upGradeCondition04.Value);
        }
        else
        {
            diamondRequire.SetActive(false);
        }

        if (biz.rankInfo.CrystalCost > 0)
        {
            crystalRequire.SetActive(true);
            crystalRequire.DrawRequirement(string.Empty, biz.rankInfo.CrystalCost, biz.upGradeCondition05.Value);
        }
        else
        {
            crystalRequire.SetActive(false);
        }

        // The time cost is shown as hours, minutes and seconds.
        txtUpgradeTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(biz.rankInfo.TimeCost);
    }

    /// <summary>
    /// Binds one level-style requirement row and draws it as met or unmet.
    /// </summary>
    public class RequirementStyle01
    {
        private GameObject parent;
        private Image imgIcon;
        private Text txtDescription;
        private Text txtLevel;
        private TrueFalseImage tfControl;

        /// <summary>
        /// Must be called before the other methods, because they use the controls cached here.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(parent, "Img_Icon");
            txtDescription = UGUITool.GetChildControl<Text>(parent, "Txt_Des");
            txtLevel = UGUITool.GetChildControl<Text>(parent, "Txt_Level");
            tfControl = UGUITool.GetChildControl<TrueFalseImage>(parent, "Go_TrueFalse");
        }

        public void SetActive(bool _parent)
        {
            parent.SetActive(_parent);
        }

        /// <summary>
        /// An empty icon key or description leaves the current sprite or text as it is, so callers
        /// pass string.Empty to keep what the prefab shows.
        /// </summary>
        public void DrawRequirement(string _iconKey, string _des, int _level, bool _able)
        {
            if (string.IsNullOrEmpty(_iconKey) == false)
            {
                RefIcon.SetSprite(imgIcon, _iconKey);
            }
            if (string.IsNullOrEmpty(_des) == false)
            {
                txtDescription.text = _des;
            }
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _level);
            // Unmet requirements turn the level red, and the TrueFalseImage shows the matching
            // state.
            txtLevel.color = _able == false ? Constant.CatColorRed : Constant.CatColorWhite;
            tfControl.Switch(_able);
        }
    }

    /// <summary>
    /// Binds one amount-style requirement row, used for the currency costs.
    /// </summary>
    public class RequirementStyle02
    {
        private GameObject parent;
        private Image imgIcon;
        private Text txtNum;
        private TrueFalseImage tfControl;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(parent, "Img_Icon");
            txtNum = UGUITool.GetChildControl<Text>(parent, "Txt_Count");
            tfControl = UGUITool.GetChildControl<TrueFalseImage>(parent, "Go_TrueFalse");
        }

        public void SetActive(bool _parent)
        {
            parent.SetActive(_parent);
        }

        /// <summary>
        /// Works like RequirementStyle01.DrawRequirement, but shows a plain number instead of a
        /// localized level.
        /// </summary>
        public void DrawRequirement(string _iconKey, int _num, bool _able)
        {
            if (string.IsNullOrEmpty(_iconKey) == false)
            {
                RefIcon.SetSprite(imgIcon, _iconKey);
            }
            txtNum.text = _num.ToString();
            txtNum.color = _able == false ? Constant.CatColorRed : Constant.CatColorWhite;
            tfControl.Switch(_able);
        }
    }
}
