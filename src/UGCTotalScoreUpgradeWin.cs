/*
 * A modal window that upgrades a total-score tier. It reads the title, description, score
 * requirement, currency cost and up to six property rows (current and next values) from the
 * UGCTotalScoreUpgradeBiz taken in AddSubscribe. The upgrade button disables itself, asks the biz
 * to upgrade and is re-enabled in the callback; on success the rows and requirements are redrawn.
 * RefreshRequirement empties the window's subscription list and subscribes again to gold or
 * diamond, so the cost turns red while the player holds less than needed. For card-type upgrades,
 * rows whose value changes are highlighted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 窗口详细参数
/// #AutoGen 是否启用自动生成 true
/// #Layer 窗口所属层级 ModalWin
/// #DestroyImmediate 窗口是否立即从内存移除 false
/// #PackagePath 窗口所属打包模块 UnityEngine.UI.Text
/// #Delay 关闭延迟 0
/// #ID 窗口ID UGCTotalScoreUpgradeWin
/// </summary>
public class UGCTotalScoreUpgradeWin : UIBaseWindow, IEscapeClickHandler
{
    #region Window Autogen

    //----------此区域内的代码由工具自动生成，请勿修改----------
    //----------手动属性开始----------
    //----------手动属性结束----------

    //---------- AutoGen Define Begin ----------
    private const int PROPERTY_MAX_COUNT = 6;

    /// <summary>
    /// Wraps one Go_AttributeN row. special remembers whether the highlight was on at the last
    /// call, so SetBgActive can spot an on-to-off change.
    /// </summary>
    private class PropertyUpPanel
    {
        private GameObject parent;
        private Image imgBg;
        private Text txtTitle;
        private Text txtValueNow;
        private Text txtValueNext;

        private bool special;

        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }

        /// <summary>
        /// The effect plays only on a true-to-false change: if the previous call was true and this
        /// one is false, it plays; false to false does nothing. special then stores the new value.
        /// </summary>
        public void SetBgActive(bool _value)
        {
            imgBg.gameObject.SetActive(_value);
            if (special && !_value)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(parent, "E_UI_Train_1", 2, false, WindowType.Modal);
            }
            special = _value;
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgBg = UGUITool.GetChildControl<Image>(_parent, "Img_Selected");
            txtTitle = UGUITool.GetChildControl<Text>(_parent, "Txt_Attibute");
            txtValueNow = UGUITool.GetChildControl<Text>(_parent, "Txt_Now");
            txtValueNext = UGUITool.GetChildControl<Text>(_parent, "Txt_Next");
        }

        /// <summary>
        /// Int32.MaxValue is the marker for the localized "Max" text. Percentage values are
        /// multiplied by 100 and shown with one decimal, so 0.125 reads "12.5%". Any other value is
        /// printed as is. The next value is always coloured green.
        /// </summary>
        public void SetValue(UGCTotalScoreUpgradeBiz.PromoteProperty _promoteProperty)
        {
            txtTitle.text = GameMessage.GetLang(_promoteProperty.Type.ToString());

            if (_promoteProperty.ValueNow == Int32.MaxValue)//显示满级属性
            {
                txtValueNow.text = GameMessage.GetLang("Max");
            }
            else if (_promoteProperty.isPercentage)//显示浮点百分比
            {
                txtValueNow.text = StringUtil.StringBuild( (_promoteProperty.ValueNow * 100).ToString("F1"), "%");
            }
            else//显示整数
            {
                txtValueNow.text = _promoteProperty.ValueNow.ToString();
            }
            
            if (_promoteProperty.ValueNext == Int32.MaxValue)//显示满级属性
            {
                txtValueNext.text = GameMessage.GetLang("Max");
            }
            else if (_promoteProperty.isPercentage)//显示浮点百分比
            {
                txtValueNext.text = StringUtil.StringBuild( (_promoteProperty.ValueNext * 100).ToString("F1"), "%");
            }
            else//显示整数
            {
                txtValueNext.text = _promoteProperty.ValueNext.ToString();
            }

            txtValueNext.color = Constant.CatColorGreen;
        }

        /// <summary>
        /// Stops the row's highlight-loss effect so it does not outlive the window.
        /// </summary>
        public void DisposeOnWinClose()
        {
            Singleton<SFXPlay>.Instance.Stop(parent, "E_UI_Train_1");
        }
    }

    private Text txtTitle;
    private PropertyUpPanel[] propertyArray;
    private Text txtDescription;
    private Text txtIntegrationNeedDesc;
    private Text txtIntergrationNeedCount;
    private Image imgCurrencyNeedIcon;
    private Text txtCurrencyNeedCount;
    private Button btnUpgrade;
    //---------- AutoGen Define End ----------
    //----------手动方法开始----------
    private UGCTotalScoreUpgradeBiz biz;
    //----------手动方法结束----------

    /// <summary>
    /// 在界面开始初始化时触发
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //---------- AutoGenCode Begin ----------
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Title/Txt_Title");
        // Six rows are bound by index to Go_Attribute0 through Go_Attribute5; RefreshPropertyAward
        // fills them in that same order.
        propertyArray = new PropertyUpPanel[PROPERTY_MAX_COUNT];
        for (int i = 0; i < PROPERTY_MAX_COUNT; i++)
        {
            propertyArray[i] = new PropertyUpPanel();
            propertyArray[i].BindController(transform.Find("Go_Bonus/Go_BounsList/Go_Attribute" + i).gameObject);
        }
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Txt_Tip");
        txtIntegrationNeedDesc = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Cost/Go_GradeRequired/Txt_Text");
        txtIntergrationNeedCount = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Cost/Go_GradeRequired/Txt_Num");
        imgCurrencyNeedIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Bonus/Go_Cost/Go_Cost/Img_Coin");
        txtCurrencyNeedCount = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Cost/Go_Cost/Txt_Num");
        btnUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_Bonus/Go_Cost/Btn_Promote");
        //---------- AutoGenCode End ----------
    }

    /// <summary>
    /// 在Open过程发生之前触发
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        //---------- AutoGenCode Begin ----------
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Open过程完成后触发
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        //---------- AutoGenCode Begin ----------
        btnUpgrade.onClick.AddListener(BtnUpgrade_OnClick);
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Close过程发生之前触发
    /// </summary>
    protected override void OnPreClose()
    {
        //---------- AutoGenCode Begin ----------
        btnUpgrade.onClick.RemoveAllListeners();
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        for (int i = 0; i < propertyArray.Length; i++)
        {
            propertyArray[i].DisposeOnWinClose();
        }
        //----------手动代码结束----------
        base.OnPreClose();
    }

    #region 重写

    /// <summary>
    /// 当Window被打开时触发
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a windowBiz of any other type throws InvalidCastException here instead
        // of leaving biz null.
        biz = (UGCTotalScoreUpgradeBiz)windowBiz;
        InitWindowInfo();
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
    #endregion

    private void BtnUpgrade_OnClick()
    {
        // The button stays disabled until UpgradeCallBack runs, which blocks repeat requests while
        // one is in flight.
        btnUpgrade.interactable = false;
        biz.RequestUpgrade(UpgradeCallBack);
    }

    private void UpgradeCallBack(bool _isSuccess)
    {
        // The button is re-enabled on both outcomes; a failed upgrade leaves the display
        // unchanged.
        btnUpgrade.interactable = true;
        if (_isSuccess)
        {
            RefreshPropertyAward();
            RefreshRequirement(biz.JudgeIsMaxLevel());
        }
    }

    private void InitWindowInfo()
    {
        //----------手动代码开始----------
        txtTitle.text = biz.Title;
        txtDescription.text = biz.Description;
        txtIntegrationNeedDesc.text = biz.ScoreDescription;
        RefreshRequirement(biz.JudgeIsMaxLevel());
        RefreshPropertyAward();
        //----------手动代码结束----------
    }

    private void OnCurrencyChange(int _currencyCount, int _needCount)
    {
        // For example, holding 80 against a need of 100 shows red; holding 100 shows green.
        txtCurrencyNeedCount.color = _currencyCount < _needCount ? Constant.CatColorRed : Constant.CatColorGreen;
    }

    private void RefreshPropertyAward()
    {
        // Rows past the end of the biz's array are hidden: with 4 entries, rows 0 to 3 show and
        // rows 4 and 5 hide. A row is highlighted only for Card upgrades whose current and next
        // values differ by more than 0.00001. Because SetBgActive runs on every refresh, a row
        // that was highlighted and no longer changes plays the effect.
        var PromoteArray = biz.QueryPropertyUpInfo();
        for (int i = 0; i < propertyArray.Length; i++)
        {
            if (i < PromoteArray.Length)
            {
                propertyArray[i].SetActive(true);
                if (biz.UpType == UGCTotalScoreType.Card && Mathf.Abs(PromoteArray[i].ValueNow - PromoteArray[i].ValueNext) > 0.00001f)
                {
                    propertyArray[i].SetBgActive(true);
                }
                else
                {
                    propertyArray[i].SetBgActive(false);
                }
                propertyArray[i].SetValue(PromoteArray[i]);
            }
            else
            {
                propertyArray[i].SetActive(false); ;
            }
        }
    }

    /// <summary>
    /// 刷新体力和材料不足
    /// </summary>
    /// <param name="_isMaxLevel"></param>
    private void RefreshRequirement(bool _isMaxLevel)
    {
        // This runs at open and again after every successful upgrade, so the whole subscription
        // list is disposed first; otherwise each upgrade would add one more currency subscription.
        UGUITool.DisposeSubscribeList(subscribe);
        //积分不足
        txtIntergrationNeedCount.text = biz.ScoreNeed.ToString();
        // The score-need text turns red while the current score is below the requirement.
        txtIntergrationNeedCount.color = biz.CurrentScore < biz.ScoreNeed ? Constant.CatColorRed : Constant.CatColorGreen;
        //升级所需货币
        txtCurrencyNeedCount.text = biz.CostItemCount.ToString();
        var refItem = RefUniformItem.GetRefdata(biz.CostItemId);
        RefIcon.SetSprite(imgCurrencyNeedIcon, refItem.Icon);

        // Only Gold and Diamond get a live subscription. For any other item type nothing updates
        // the cost colour, so it keeps whatever colour was last set.
        switch (refItem.ItemType)
        {
            case ItemType.Gold:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((x) => { OnCurrencyChange(x, biz.CostItemCount); }));
                break;
            case ItemType.Diamond:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe((x) => { OnCurrencyChange(x, biz.CostItemCount); }));
                break;
        }
    }
    #endregion
}
