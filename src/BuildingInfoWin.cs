/*
 * Shows a building's description, hero station slots, point level with a progress bar, and current
 * attribute bonuses, all drawn from a BuildingInfoBiz in InitInfo. Three nested helpers each bind
 * to one child object. PointSlider draws the points and a tooltip shown while pressed,
 * PropertyPanel01 shows the current bonuses, and PropertyPanel02 shows current and next-level
 * bonuses in a detail overlay that the help button opens. OnPreOpen hides the overlay and tooltip.
 * Button listeners and the tooltip press event are registered in OnAfterOpen and removed in
 * OnPreClose, so they do not stack across opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 酒馆
/// </summary>
[WindowAttribute(DataType = typeof(BuildingInfoBiz))]
public class BuildingInfoWin : UIBaseWindow
{
    Text txtBuildingInfo;
    BuildingStationInfoCtrl stationInfoCtrl;
    PointSlider pointSlider;
    PropertyPanel01 propertyRewardInfo;
    Button btnHelp;

    GameObject goPropertyRewardDetail;
    Text txtNextRewardTitle;
    PropertyPanel02 propertyRewardDetail;
    Button btnRewardOk;
    Button btnMask;
    BuildingInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // 介绍
        txtBuildingInfo = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_Info/Text_Info");
        // 状态
        stationInfoCtrl = UGUITool.GetChildControl<BuildingStationInfoCtrl>(gameObject, "Go_info/Go_FunctionInfo/BuildingStationInfoCtrl");
        // 点数
        pointSlider = new PointSlider();
        pointSlider.BindController(transform.Find("Go_info/Go_Point").gameObject);
        // 当前加成
        propertyRewardInfo = new PropertyPanel01();
        propertyRewardInfo.BindController(transform.Find("Go_info/Go_Bonus").gameObject);
        btnHelp = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_Bonus/Btn_Help");

        // 加成详情
        goPropertyRewardDetail = transform.Find("Go_info/Go_BonusDetail").gameObject;
        propertyRewardDetail = new PropertyPanel02();
        // The detail panel binds to an inner object of the same name, while
        // goPropertyRewardDetail, the outer object, is the one shown and hidden.
        propertyRewardDetail.BindController(goPropertyRewardDetail.transform.Find("Go_BonusDetail").gameObject);
        txtNextRewardTitle = UGUITool.GetChildControl<Text>(goPropertyRewardDetail, "Go_BonusDetail/Go_Next/Go_Title/Text_Title");
        btnRewardOk = UGUITool.GetChildControl<Button>(goPropertyRewardDetail, "Btn_OK");
        btnMask = UGUITool.GetChildControl<Button>(goPropertyRewardDetail, "Btn_WindowMask");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        goPropertyRewardDetail.SetActive(false);
        // Resets the tooltip to hidden, so a reopened window never starts with it showing.
        pointSlider.Reset();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BuildingInfoBiz;
        InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnHelp.onClick.AddListener(BtnHelp_OnClick);
        btnRewardOk.onClick.AddListener(BtnRewardOk_OnClick);
        // The window mask and the OK button share one handler, and both close the overlay.
        btnMask.onClick.AddListener(BtnRewardOk_OnClick);

        // 注册事件
        pointSlider.RegEvent();
    }

    protected override void OnPreClose()
    {
        btnHelp.onClick.RemoveAllListeners();
        btnRewardOk.onClick.RemoveAllListeners();
        btnMask.onClick.RemoveAllListeners();

        pointSlider.UnRegEvent();

        base.OnPreClose();
    }

    #region 事件
    void BtnHelp_OnClick()
    {
        goPropertyRewardDetail.SetActive(true);

        // The attribute type enum names are used directly as language keys for the two bonus
        // titles.
        string title01 = GameMessage.GetLang(biz.buildingAttribute.AttributeType.ToString());
        string title02 = GameMessage.GetLang(biz.buildingAttribute.AttributePercentType.ToString());
        int num01 = biz.buildingAttribute.AttributeNum;
        int num02 = biz.buildingAttribute.AttributePercentNum;

        // At or above the max point level, the next values are forced to 0 and
        // buildingAttributeNext is never read. PropertyPanel02 hides its next column when both
        // next values are 0.
        int numNext01 = biz.pointLevel >= biz.maxPointLevel ? 0: biz.buildingAttributeNext.AttributeNum;
        int numNext02 = biz.pointLevel >= biz.maxPointLevel ? 0 : biz.buildingAttributeNext.AttributePercentNum;

        // 满级
        if (biz.pointLevel < biz.maxPointLevel)
        {
            // Below max level the next-level title shows the points that level needs. The two
            // branches draw the same values and differ only in this title.
            txtNextRewardTitle.gameObject.SetActive(true);
            txtNextRewardTitle.text = GameMessage.GetLang("$Win_BuildingInfo_10", biz.buildingAttributeNext.pointNeed);

            propertyRewardDetail.DrawPropertyReward(title01, title02,
                                num01, num02, numNext01, numNext02);
        }
        else
        {
            txtNextRewardTitle.gameObject.SetActive(false);
            propertyRewardDetail.DrawPropertyReward(title01, title02,
                                  num01, num02, numNext01, numNext02);
        }
    }

    void BtnRewardOk_OnClick()
    {
        goPropertyRewardDetail.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 刷新数据
    /// </summary>
    protected void InitInfo()
    {
        // Station states are drawn first, then the description, the point bar and the bonuses.
        InitStationState();
        // 刷新描述信息
        txtBuildingInfo.text = GameMessage.GetLang(biz.rankInfo.Tips);
        // The bar shows progress inside the current level. For example, at level 3 with a level-2
        // need of 100, a level-3 need of 250 and 180 points, it draws 80/150. At level 1 or below,
        // the lower bound is 0.
        int currentTipLevelNeedPoint = biz.buildingData.pointLevel <= 1 ? 0 :
            RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel - 1).pointNeed;
        RefBuildingAttribute currentLevelInfo = RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel);
        pointSlider.DrawPoint(null, biz.buildingData.pointLevel,
            biz.point - currentTipLevelNeedPoint, currentLevelInfo.pointNeed - currentTipLevelNeedPoint);

        // 刷新属性信息
        string title01 = GameMessage.GetLang(biz.buildingAttribute.AttributeType.ToString());
        string title02 = GameMessage.GetLang(biz.buildingAttribute.AttributePercentType.ToString());
        propertyRewardInfo.DrawPropertyReward(title01, title02, 
            biz.buildingAttribute.AttributeNum, biz.buildingAttribute.AttributePercentNum);
    }

    /// <summary>
    /// 刷新英雄驻扎状态
    /// </summary>
    private void InitStationState()
    {
        // There are always four slots. Slots below HousingSpace get state 0 when the hero id is 0
        // and state 1 otherwise, and the rest are Lock. For example, HousingSpace 2 with hero01 0
        // and hero02 7 gives 0, 1, Lock, Lock; a space above 4 locks no slot.
        BuildingStationInfoCtrl.State[] states = new BuildingStationInfoCtrl.State[4];

        int userSpace = biz.rankInfo.HousingSpace;
        for (int i = 0; i < states.Length; i++)
        {
            if (i < userSpace)
            {
                switch (i)
                {
                    case 0:
                        states[i] = (BuildingStationInfoCtrl.State)(biz.buildingData.hero01 == 0 ? 0 : 1);
                        break;
                    case 1:
                        states[i] = (BuildingStationInfoCtrl.State)(biz.buildingData.hero02 == 0 ? 0 : 1);
                        break;
                    case 2:
                        states[i] = (BuildingStationInfoCtrl.State)(biz.buildingData.hero03 == 0 ? 0 : 1);
                        break;
                    case 3:
                        states[i] = (BuildingStationInfoCtrl.State)(biz.buildingData.hero04 == 0 ? 0 : 1);
                        break;
                }
            }
            else
            {
                states[i] = BuildingStationInfoCtrl.State.Lock;
            }
        }
        stationInfoCtrl.SetState(states);
    }

    #region 子类
    /// <summary>
    /// Wraps the point level label, the progress slider, an icon, and a tooltip that shows while
    /// the trigger image is held.
    /// </summary>
    public class PointSlider
    {
        private GameObject parent;
        private Text txtPointLevel;
        private Slider sldPoint;
        private Image imgPoint;
        private Text txtCurrentPoint;
        private GameObject goToolTip;
        private ImageAction imgActionPointToolTip;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtPointLevel = UGUITool.GetChildControl<Text>(parent, "Go_Level/Txt_level");
            sldPoint = UGUITool.GetChildControl<Slider>(parent, "Sld_Point");
            imgPoint = UGUITool.GetChildControl<Image>(parent, "Img_Point");
            txtCurrentPoint = UGUITool.GetChildControl<Text>(parent, "Go_Num/Txt_Now");
            goToolTip = parent.transform.Find("Go_Tooltip").gameObject;
            imgActionPointToolTip = UGUITool.GetChildControl<ImageAction>(parent, "Go_TooltipTrigger");
        }

        public void DrawPoint(string _iconKey, int _pointLevel, int _currentPoint, int _maxPoint)
        {
            // The level label is the localized LvKey text followed by the level number.
            txtPointLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _pointLevel);
            // Multiplying by 1.0f first avoids integer division, so 80 and 150 give about 0.53
            // rather than 0.
            sldPoint.value= _currentPoint * 1.0f / _maxPoint;
            RefIcon.SetSprite(imgPoint, _iconKey);
            txtCurrentPoint.text = _currentPoint + "/" + _maxPoint;
        }

        // 重置界面
        public void Reset()
        {
            HidePointToolTip();
        }

        public void RegEvent()
        {
            // The tooltip shows on press and hides on release through the two callbacks;
            // UnRegEvent removes this press event when the window closes.
            imgActionPointToolTip.SetPressEvent(0, ShowPointToolTip, HidePointToolTip);
        }

        public void UnRegEvent()
        {
            imgActionPointToolTip.RemovePressEvent();
        }

        private void ShowPointToolTip()
        {
            goToolTip.SetActive(true);
        }

        private void HidePointToolTip()
        {
            goToolTip.SetActive(false);
        }
    }

    /// <summary>
    /// Shows two current bonuses: a plain number and a percentage.
    /// </summary>
    public class PropertyPanel01
    {
        private GameObject parent;
        private Text txtTitle01, txtTitle02;
        private Text txtNum01, txtNum02;

        /// <summary>
        /// Each title and number pair is looked up under Go_Bonus_1 or Go_Bonus_2 of the bound
        /// parent.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTitle01 = UGUITool.GetChildControl<Text>(parent, "Go_Bonus_1/Text_Name");
            txtNum01 = UGUITool.GetChildControl<Text>(parent, "Go_Bonus_1/Text_Num");
            txtTitle02 = UGUITool.GetChildControl<Text>(parent, "Go_Bonus_2/Text_Name");
            txtNum02 = UGUITool.GetChildControl<Text>(parent, "Go_Bonus_2/Text_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawPropertyReward(
            string _title01, 
            string _title02,
            int _num01, 
            int _num02)
        {
            txtTitle01.text = _title01;
            txtTitle02.text = _title02;

            txtNum01.text = _num01.ToString();
            // The percentage value is divided by 100 and shown with two decimals plus a percent
            // sign, so 1250 becomes 12.50%.
            txtNum02.text = StringUtil.StringBuild((_num02 * 0.0001f * 100f).ToString("f2"), "%");
        }
    }

    /// <summary>
    /// Shows the same two bonuses as PropertyPanel01, plus a next-level column under Go_Next that
    /// is hidden when both next values are 0.
    /// </summary>
    public class PropertyPanel02
    {
        private GameObject parent;
        private Text txtTitle01, txtTitle02;
        private Text txtNumNow01, txtNumNow02;
        private Text txtNumNext01, txtNumNext02;

        private GameObject goNext;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTitle01 = UGUITool.GetChildControl<Text>(parent, "Go_Now/Go_Bonus_1/Text_Name");
            txtTitle02 = UGUITool.GetChildControl<Text>(parent, "Go_Now/Go_Bonus_2/Text_Name");
            txtNumNow01 = UGUITool.GetChildControl<Text>(parent, "Go_Now/Go_Bonus_1/Text_Num");
            txtNumNow02 = UGUITool.GetChildControl<Text>(parent, "Go_Now/Go_Bonus_2/Text_Num");

            // The next-level title text is not bound here; the window sets it through its own
            // txtNextRewardTitle field.
            goNext = parent.transform.Find("Go_Next").gameObject;
            txtNumNext01 = UGUITool.GetChildControl<Text>(parent, "Go_Next/Go_Bonus_1/Text_Num");
            txtNumNext02 = UGUITool.GetChildControl<Text>(parent, "Go_Next/Go_Bonus_2/Text_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawPropertyReward(string _title01, string _title02, int _numNow01, int _numNow02, int _numNext01 = 0, int _numNext02 = 0)
        {
            txtTitle01.text = _title01;
            txtTitle02.text = _title02;
            txtNumNow01.text = _numNow01.ToString();
            txtNumNow02.text = StringUtil.StringBuild((_numNow02 * 0.0001f * 100f).ToString("f2"), "%");

            // Both next values must be 0 to hide the column, so a next level where only one bonus
            // is 0 still shows it.
            if (_numNext01 == 0 && _numNext02 == 0)
            {
                goNext.SetActive(false);
            }
            else
            {
                goNext.SetActive(true);
                txtNumNext01.text = _numNext01.ToString();
                txtNumNext02.text = StringUtil.StringBuild((_numNext02 * 0.0001f * 100f).ToString("f2"), "%");
            }
        }
    }
    #endregion
}
