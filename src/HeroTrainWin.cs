/*
 * Runs the hero training window. It binds five property bars and three training-tier cost panels
 * from the scene hierarchy. It passes tier choice, repeat count and train/accept clicks to the
 * HeroTrainBiz taken from windowBiz, then redraws bars, costs and buttons from the data and
 * callbacks that biz returns. A pending result comes either from the current hero's temp string
 * (on open or hero change) or from a train request, and shows as per-property previews until it is
 * accepted. Listeners added in OnAfterOpen are all removed in OnPreClose, and AddSubscribe must
 * assign biz before OnAfterOpen hooks HeroChangeEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All widget fields are filled in OnInitGUI from fixed child paths; a renamed prefab node makes
/// transform.Find return null and the following .gameObject access throw.
/// </summary>
public class HeroTrainWin : UIBaseWindow, IEscapeClickHandler
{
    // property的数量
    private const int PROPERTY_COUNT = 5;
    // 培养类型数量
    private const int TRAINGENRE_COUNT = 3;

    /// <summary>
    /// One toggle per tier; each handler sets biz.TrainType only when switched on and mirrors its
    /// own state into the matching cost panel highlight.
    /// </summary>
    private Toggle togNormalTrain;
    private Toggle togAdvancedTrain;
    private Toggle togExtremeTrain;
    private Text txtTrainStone;
    /// <summary>
    /// Parent of the stone counter, train and accept buttons; read only during OnInitGUI lookups.
    /// </summary>
    private GameObject goOperate;
    private Button btnTrain;
    /// <summary>
    /// Opens the goTrainSelect popup holding the 1, 5 and 10 repeat buttons; txtTrainMultip shows
    /// the chosen count.
    /// </summary>
    private Button btnTrainTimesSelect;
    private Text txtTrainMultip;
    /// <summary>
    /// Accept button for a pending result; its visibility and btnTrain's are set together by
    /// OnTrainResultCallBack, OnAffirmTrainValueCallBack, OnHeroChange and InitWindowInfo.
    /// </summary>
    private Button btnPropertyReplace;
    private GameObject goTrainSelect;
    private Button btnTrainOneTimes;
    private Button btnTrainFiveTimes;
    private Button btnTrainTenTimes;
    private Button btnTrainSelectClose;
    private Button btnClose;

    /// <summary>
    /// Assigned in AddSubscribe by casting windowBiz; OnAfterOpen and every handler dereference it,
    /// so it must be set first.
    /// </summary>
    private HeroTrainBiz biz;

    /// <summary>
    /// Indices 0 to 4 are MaxHp, PhysAtk, MagicAtk, PhysDef, MagicDef in both
    /// RefreshHeroTrainProgress and DisplayHeroTrainPreview; both methods must keep this order.
    /// </summary>
    private PropertySlider[] propertySliderArray = new PropertySlider[PROPERTY_COUNT];
    /// <summary>
    /// Indices 0, 1, 2 are the Normal, Advanced and Extreme tiers, matching the three toggles and
    /// the three cost tables in RefreshHeroTrainCost.
    /// </summary>
    private TrainCostShowPanel[] costShowPanelArray = new TrainCostShowPanel[TRAINGENRE_COUNT];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject go = null;
        for (int i = 0; i < PROPERTY_COUNT; i++)
        {
            propertySliderArray[i] = new PropertySlider();
            // Rows are named Go_Attribute1 to Go_Attribute5, hence the i + 1.
            go = transform.Find("Go_HeroTrain/Go_Attribute/Go_Attribute" + (i + 1)).gameObject;
            propertySliderArray[i].BindController(go);
        }
        for (int i = 0; i < TRAINGENRE_COUNT; i++)
        {
            costShowPanelArray[i] = new TrainCostShowPanel();
        }
        // Each tier node holds both its toggle and the cost widgets that the panel at the same
        // index binds to.
        go = transform.Find("Go_HeroTrain/Go_TrainList/Go_Normal").gameObject;
        togNormalTrain = UGUITool.GetChildControl<Toggle>(go, "Tog_Normal");
        costShowPanelArray[0].BindController(go);
        go = transform.Find("Go_HeroTrain/Go_TrainList/Go_Advanced").gameObject;
        togAdvancedTrain = UGUITool.GetChildControl<Toggle>(go, "Tog_Advanced");
        costShowPanelArray[1].BindController(go);
        go = transform.Find("Go_HeroTrain/Go_TrainList/Go_Top").gameObject;
        togExtremeTrain = UGUITool.GetChildControl<Toggle>(go, "Tog_Top");
        costShowPanelArray[2].BindController(go);
        btnTrainTimesSelect = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroTrain/Btn_AutoTrain");
        txtTrainMultip = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroTrain/Btn_AutoTrain/Text");
        goOperate = transform.Find("Go_HeroTrain/Go_Operate").gameObject;
        txtTrainStone = UGUITool.GetChildControl<Text>(goOperate, "Go_Cost/Txt_Num");
        btnTrain = UGUITool.GetChildControl<Button>(goOperate, "Btn_Train");
        btnPropertyReplace = UGUITool.GetChildControl<Button>(goOperate, "Btn_Change");
        // The repeat popup sits outside Go_HeroTrain, so it is looked up from the window root.
        goTrainSelect = transform.Find("Go_TrainSelect").gameObject;
        btnTrainOneTimes = UGUITool.GetChildControl<Button>(goTrainSelect, "Go_Select/Btn_Once");
        btnTrainFiveTimes = UGUITool.GetChildControl<Button>(goTrainSelect, "Go_Select/Btn_5Times");
        btnTrainTenTimes = UGUITool.GetChildControl<Button>(goTrainSelect, "Go_Select/Btn_10Times");
        btnTrainSelectClose = UGUITool.GetChildControl<Button>(goTrainSelect, "Btn_TrainSelectClose");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Registered on every open and cleared by RemoveAllListeners in OnPreClose, so reopening
        // does not stack handlers.
        togNormalTrain.onValueChanged.AddListener(ToggleNormalTrain_OnValueChange);
        togAdvancedTrain.onValueChanged.AddListener(ToggleAdvancedTrain_OnValueChange);
        togExtremeTrain.onValueChanged.AddListener(ToggleExtremeTrain_OnValueChange);
        btnTrain.onClick.AddListener(BtnTrain_OnClick);
        btnTrainTimesSelect.onClick.AddListener(BtnTrainTimesSelected_OnClick);
        btnPropertyReplace.onClick.AddListener(BtnPropertyReplace_OnClick);
        btnTrainOneTimes.onClick.AddListener(BtnTrainOneTimes_OnClick);
        btnTrainFiveTimes.onClick.AddListener(BtnTrainFiveTimes_OnClick);
        btnTrainTenTimes.onClick.AddListener(BtnTrainTenTimes_OnClick);
        btnTrainSelectClose.onClick.AddListener(BtnCloseTrainSelect_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        // Redraws costs, bars and any stored pending result when the biz reports a hero change.
        biz.HeroChangeEvent += OnHeroChange;
    }

    protected override void OnPreClose()
    {
        togNormalTrain.onValueChanged.RemoveAllListeners();
        togAdvancedTrain.onValueChanged.RemoveAllListeners();
        togExtremeTrain.onValueChanged.RemoveAllListeners();
        btnTrain.onClick.RemoveAllListeners();
        btnTrainTimesSelect.onClick.RemoveAllListeners();
        btnPropertyReplace.onClick.RemoveAllListeners();
        btnTrainOneTimes.onClick.RemoveAllListeners();
        btnTrainFiveTimes.onClick.RemoveAllListeners();
        btnTrainTenTimes.onClick.RemoveAllListeners();
        btnTrainSelectClose.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        // SetCost creates reactive subscriptions to item and currency counts; they must be
        // released here or they keep recolouring cost text after close.
        for (int i = 0; i < costShowPanelArray.Length; i++)
        {
            costShowPanelArray[i].DisposeSubscribe();
        }
        biz.DisposeSubscribe();
        biz.HeroChangeEvent -= OnHeroChange;
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a windowBiz of another type throws InvalidCastException here.
        this.biz = (HeroTrainBiz)windowBiz;
        RefHeroTrain refData = biz.QueryTrainStaticData();
        HeroTrainResultData tempResult = biz.QueryTrainAccumulativeData();
        RefreshHeroTrainCost(refData, biz.TrainTimes);
        // Passing HeroTrainResultData.Zero as delta draws the current values with no slider
        // effect.
        RefreshHeroTrainProgress(tempResult, HeroTrainResultData.Zero, refData, false);
        // The stone counter follows item stack 33; when that stack is missing it shows 0 and never
        // updates.
        var trainStone = ItemManager.Instance.GetItemStack(33); //培养石修改为 33
        if (trainStone != null)
        {
            subscribe.Add(trainStone.Count.Subscribe(x=>OnTrainStoneValueChange(x)));
        }
        else
        {
            txtTrainStone.text = 0.ToString();
        }
        // While a server request is pending the training buttons are locked, so repeated clicks
        // cannot send overlapping requests.
        subscribe.Add(biz.IsServerInquiring.Subscribe(x => OnServerInquiring(x)));
        InitWindowInfo();
    }

    /// <summary>
    /// Switching a toggle off only clears its highlight; TrainType is changed by whichever toggle
    /// is switched on.
    /// </summary>
    private void ToggleNormalTrain_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.TrainType = HeroTrainType.Normal;
        }
        costShowPanelArray[0].SetSelectedState(_value);
    }

    private void ToggleAdvancedTrain_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.TrainType = HeroTrainType.Advanced;
        }
        costShowPanelArray[1].SetSelectedState(_value);
    }

    private void ToggleExtremeTrain_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.TrainType = HeroTrainType.Extreme;
        }
        costShowPanelArray[2].SetSelectedState(_value);
    }

    /// <summary>
    /// When every property is at its cap a tip is shown and no request is sent; otherwise the
    /// result arrives in OnTrainResultCallBack.
    /// </summary>
    private void BtnTrain_OnClick()
    {
        if (biz.IsAllCapacityFull())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroTrainAllPropertyIsMax"), 200, 1f);
        }
        else biz.RequestTrainResult(OnTrainResultCallBack);
    }

    private void BtnTrainTimesSelected_OnClick()
    {
        goTrainSelect.SetActive(true);
    }

    private void BtnPropertyReplace_OnClick()
    {
        // The biz reports the accepted base values and delta to OnAffirmTrainValueCallBack, which
        // draws them.
        biz.AffirmTrainValue(OnAffirmTrainValueCallBack);
    }

    /// <summary>
    /// Each repeat button closes the popup, stores the count, relabels the selector and rescales
    /// all costs, e.g. a per-train cost of 20 becomes 100 for five.
    /// </summary>
    private void BtnTrainOneTimes_OnClick()
    {
        goTrainSelect.SetActive(false);
        biz.TrainTimes = 1;
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", new object[] { 1 });
        var refData = biz.QueryTrainStaticData();
        RefreshHeroTrainCost(refData, biz.TrainTimes);
    }

    private void BtnTrainFiveTimes_OnClick()
    {
        goTrainSelect.SetActive(false);
        biz.TrainTimes = 5;
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", new object[] { 5 });
        var refData = biz.QueryTrainStaticData();
        RefreshHeroTrainCost(refData, biz.TrainTimes);
    }

    private void BtnTrainTenTimes_OnClick()
    {
        goTrainSelect.SetActive(false);
        biz.TrainTimes = 10;
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", new object[] {10});
        var refData = biz.QueryTrainStaticData();
        RefreshHeroTrainCost(refData, biz.TrainTimes);
    }
    //是否有未确认的临时培养数据
    private void OnHeroChange()
    {
        // Same redraw as AddSubscribe, for the newly current hero.
        RefHeroTrain refData = biz.QueryTrainStaticData();
        HeroTrainResultData tempResult = biz.QueryTrainAccumulativeData();
        RefreshHeroTrainCost(refData, biz.TrainTimes);
        RefreshHeroTrainProgress(tempResult, HeroTrainResultData.Zero, refData, false);

        int actorGUID = HeroModule.BizHero.GetCurrentHero();
        string resultString = HeroModule.BizHero.GetHeroTrainTempString(actorGUID);
        // Buttons reset to train-only first; a stored temp string then re-runs
        // OnTrainResultCallBack, which may switch them again.
        btnPropertyReplace.gameObject.SetActive(false);
        btnTrain.gameObject.SetActive(true);
        if (string.IsNullOrEmpty(resultString))
        {
            HideHeroTrainPreview();
        }
        else
        {
            OnTrainResultCallBack(new HeroTrainResultData(resultString));
        }
    }

    /// <summary>
    /// Picks the train/accept button set from the signs of the five deltas, then shows them as
    /// previews.
    /// </summary>
    private void OnTrainResultCallBack(HeroTrainResultData _result)
    {
        goTrainSelect.SetActive(false);
        bool isZeroResult = true;
        bool hasPropertyCanAccept = false;
        // True when no delta is negative, which includes an all-zero result.
        if (_result.MaxHp >= 0 && _result.PhyAtt >= 0 &&
            _result.PhyDef >= 0 && _result.MagicAtt >= 0 &&
            _result.MagicDef >= 0)
        {
            hasPropertyCanAccept = true;
        }
        // True only when no delta is positive.
        if (_result.MaxHp > 0 || _result.PhyAtt > 0 ||
            _result.PhyDef > 0 || _result.MagicAtt > 0 ||
            _result.MagicDef > 0)
        {
            isZeroResult = false;
        }
        // Cases: all deltas at least 0 (e.g. +3,0,0,0,0 or all 0) shows accept only; no positive
        // but some negative (e.g. -2,0,0,0,0) shows train only; mixed (e.g. +3,-2,0,0,0) shows
        // both.
        if (hasPropertyCanAccept)
        {
            btnPropertyReplace.gameObject.SetActive(true);
            btnTrain.gameObject.SetActive(false);
        }
        else
        {
            if (isZeroResult)
            {
                btnPropertyReplace.gameObject.SetActive(false);
                btnTrain.gameObject.SetActive(true);
            }
            else
            {
                btnPropertyReplace.gameObject.SetActive(true);
                btnTrain.gameObject.SetActive(true);
            }
        }
        // Every property gets a preview, so zero deltas show as "+0".
        DisplayHeroTrainPreview(_result);
    }

    private void BtnCloseTrainSelect_OnClick()
    {
        if (goTrainSelect.activeInHierarchy)
        {
            goTrainSelect.SetActive(false);
        }
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    private void OnAffirmTrainValueCallBack(HeroTrainResultData _originalData, HeroTrainResultData _deltaData)
    {
        // Back to train-only; the bars then redraw from original plus delta, with an effect on
        // each property whose delta is nonzero.
        btnPropertyReplace.gameObject.SetActive(false);
        btnTrain.gameObject.SetActive(true);
        HideHeroTrainPreview();
        RefHeroTrain refData = biz.QueryTrainStaticData();
        RefreshHeroTrainProgress(_originalData, _deltaData, refData, true);
    }

    private void OnTrainStoneValueChange(int _value)
    {
        txtTrainStone.text = _value.ToString();
    }
    /// <summary>
    /// 锁按钮，防止刷新
    /// </summary>
    private void OnServerInquiring(bool _value)
    {
        // Only the train, repeat-select and repeat-count buttons are locked; accept and close stay
        // usable.
        if (_value)
        {
            DisableTrainButton();
        }
        else
        {
            EnableTrainButton();
        }
    }

    private void InitWindowInfo()
    {
        // Setting isOn may fire the toggle handlers, but the panel highlights are also set
        // directly below, so the state is right either way.
        togNormalTrain.isOn = true;
        togAdvancedTrain.isOn = false;
        togExtremeTrain.isOn = false;
        costShowPanelArray[0].SetSelectedState(true);
        costShowPanelArray[1].SetSelectedState(false);
        costShowPanelArray[2].SetSelectedState(false);
        goTrainSelect.SetActive(false);
        btnTrain.gameObject.SetActive(true);
        btnPropertyReplace.gameObject.SetActive(false);
        // The label always resets to one repeat; biz.TrainTimes itself is not changed here.
        txtTrainMultip.text = GameMessage.GetLang("HeroTrainTimesSelectd", new object[] { 1 });

        // A pending result kept on the current hero is restored as previews and buttons; otherwise
        // previews are hidden.
        int actorGUID = HeroModule.BizHero.GetCurrentHero();
        string resultString = HeroModule.BizHero.GetHeroTrainTempString(actorGUID);
        if (string.IsNullOrEmpty(resultString))
        {
            HideHeroTrainPreview();
        }
        else
        {
            OnTrainResultCallBack(new HeroTrainResultData(resultString));
        }
    }

    /// <summary>
    /// Normal uses one cost entry; Advanced and Extreme use two. Each amount is scaled by the
    /// repeat count, e.g. SeniorRageCost {20, 5000} at ten repeats shows 200 and 50000.
    /// </summary>
    private void RefreshHeroTrainCost(RefHeroTrain _refData, int _trainTimes)
    {
        // Zero item id and amount for the second slot hide its icon and text.
        costShowPanelArray[0].SetCost(_refData.NormalRageId[0], _refData.NormalRageCost[0] * _trainTimes, 0, 0);
        costShowPanelArray[1].SetCost(_refData.SeniorRageId[0], _refData.SeniorRageCost[0] * _trainTimes, _refData.SeniorRageId[1], _refData.SeniorRageCost[1] * _trainTimes);
        costShowPanelArray[2].SetCost(_refData.PrimeRageid[0], _refData.PrimeRageCost[0] * _trainTimes, _refData.PrimeRageid[1], _refData.PrimeRageCost[1] * _trainTimes);
    }

    private void RefreshHeroTrainProgress(HeroTrainResultData _originalData,
        HeroTrainResultData _deltaData, RefHeroTrain _refHeroTrain, bool _playEffect)
    {
        // Sum through the type's + operator; with a Zero delta the bars show the original values.
        HeroTrainResultData tempResultData = _originalData + _deltaData;
        // Each bar plays its effect only when its own delta is nonzero.
        propertySliderArray[0].SetProgress(ActorPropertyType.MaxHp, tempResultData.MaxHp,
            _refHeroTrain.HpLimit, _deltaData.MaxHp != 0);
        propertySliderArray[1].SetProgress(ActorPropertyType.PhysAtk, tempResultData.PhyAtt,
            _refHeroTrain.PhyAtLimit, _deltaData.PhyAtt != 0);
        propertySliderArray[2].SetProgress(ActorPropertyType.MagicAtk, tempResultData.MagicAtt,
            _refHeroTrain.MagAtLimit, _deltaData.MagicAtt != 0);
        propertySliderArray[3].SetProgress(ActorPropertyType.PhysDef, tempResultData.PhyDef,
            _refHeroTrain.PhyDfLimit, _deltaData.PhyDef != 0);
        propertySliderArray[4].SetProgress(ActorPropertyType.MagicDef, tempResultData.MagicDef,
            _refHeroTrain.MagDfLimit, _deltaData.MagicDef != 0);
    }

    /// <summary>
    /// Maps result fields to rows in the array's fixed order, not the order the fields are checked
    /// in OnTrainResultCallBack.
    /// </summary>
    private void DisplayHeroTrainPreview(HeroTrainResultData _result)
    {
        propertySliderArray[0].DisplayPropertyPreview(_result.MaxHp);
        propertySliderArray[1].DisplayPropertyPreview(_result.PhyAtt);
        propertySliderArray[2].DisplayPropertyPreview(_result.MagicAtt);
        propertySliderArray[3].DisplayPropertyPreview(_result.PhyDef);
        propertySliderArray[4].DisplayPropertyPreview(_result.MagicDef);
    }

    private void HideHeroTrainPreview()
    {
        for (int i = 0; i < propertySliderArray.Length; i++)
        {
            propertySliderArray[i].HidePropertyPreview();
        }
    }

    private void DisableTrainButton()
    {
        // Chained assignment; setting the Button component's enabled flag stops it reacting to
        // clicks while leaving it visible.
        btnTrain.enabled = btnTrainTimesSelect.enabled =
        btnTrainOneTimes.enabled = btnTrainFiveTimes.enabled =
        btnTrainTenTimes.enabled = false;
    }

    private void EnableTrainButton()
    {
        btnTrain.enabled = btnTrainTimesSelect.enabled =
            btnTrainOneTimes.enabled = btnTrainFiveTimes.enabled =
            btnTrainTenTimes.enabled = true;
    }

    public bool OnEscapeClick()
    {
        // Closes the window and reports handled only when it is open and the repeat popup is
        // hidden; otherwise it hides the popup and returns false.
        if (windowState == UIBaseWindow.WindowState.Opened && !goTrainSelect.activeSelf)
        {
            BtnClose_OnClick();
            return true;
        }

        else
        {
            goTrainSelect.SetActive(false);
            return false;
        }
    }

    /// <summary>
    /// Shows up to two cost items for one tier and colours each amount red or white against the
    /// stock it watches.
    /// </summary>
    private class TrainCostShowPanel
    {
        private GameObject goBg;
        private Image imgCost01;
        private Text txtCost01;
        private Image imgCost02;
        private Text txtCost02;
        private int costId01 = 0;
        private int costCount01 = 0;
        private int costId02 = 0;
        private int costCount02 = 0;
        /// <summary>
        /// Cleared at the start of every SetCost, so only the latest cost's counts are watched.
        /// </summary>
        private List<IDisposable> subscribe = new List<IDisposable>();

        public void BindController(GameObject _parent)
        {
            goBg = _parent.transform.Find("Img_Bg_Checkmark").gameObject;
            imgCost01 = UGUITool.GetChildControl<Image>(_parent, "Go_Item/Img_Item1");
            txtCost01 = UGUITool.GetChildControl<Text>(_parent, "Go_Item/Txt_Num1");
            imgCost02 = UGUITool.GetChildControl<Image>(_parent, "Go_Item/Img_Item2");
            txtCost02 = UGUITool.GetChildControl<Text>(_parent, "Go_Item/Txt_Num2");
        }

        public void SetSelectedState(bool _value)
        {
            goBg.SetActive(_value);
        }

        public void SetCost(int _itemId01, int _value01, int _itemId02 = 0, int _value02 = 0)
        {
           
            // Old subscriptions are dropped before the new amounts are stored, so earlier
            // callbacks cannot compare against stale costs.
            UGUITool.DisposeSubscribeList(subscribe);
            this.costId01 = _itemId01;
            this.costCount01 = _value01;
            this.costId02 = _itemId02;
            this.costCount02 = _value02;
            if (_itemId01 > 0)
            {
                RefUniformItem refItem = RefUniformItem.GetRefdata(_itemId01);
                RefIcon.SetSprite(imgCost01, refItem.Icon);
                // The first slot's colour follows item stack 33 whatever _itemId01 is; with no
                // such stack the text turns red and gets no updates.
                var itemStock = ItemManager.Instance.GetItemStack(33);//培养石modify为33
                if (itemStock != null)
                {
                    subscribe.Add(itemStock.Count.Subscribe(x=>OnConsumptionValueChange01(x)));
                }
                else
                {
                    txtCost01.color = Constant.CatColorRed;
                }
            }
            // A negative amount blanks the first text, but zero still shows "0".
            txtCost01.text = _value01 < 0 ? string.Empty : _value01.ToString();
            if (_itemId02 > 0)
            {
                imgCost02.gameObject.SetActive(true);
                RefUniformItem refItem = RefUniformItem.GetRefdata(_itemId02);
                RefIcon.SetSprite(imgCost02, refItem.Icon);
                // Only gold or diamond item types get a live colour; other types keep whatever
                // colour the text last had.
                switch (refItem.ItemType)
                {
                    case ItemType.Gold:
                        subscribe.Add(CurrencyMgr.Instance.GoldCount.Subscribe(x => OnConsumptionValueChange02(x)));
                        break;
                    case ItemType.Diamond:
                        subscribe.Add(CurrencyMgr.Instance.DiamondCount.Subscribe(x => OnConsumptionValueChange02(x)));
                        break;
                }
            }
            else
            {
                imgCost02.gameObject.SetActive(false);
            }
            // Unlike the first slot, zero also blanks the second amount.
            txtCost02.text = _value02 <= 0 ? string.Empty : _value02.ToString();
        }

        public void DisposeSubscribe()
        {
            UGUITool.DisposeSubscribeList(subscribe);
        }

        private void OnConsumptionValueChange01(int _value)
        {
            // Red when stock is below the stored cost, e.g. 80 owned against 100 needed.
            txtCost01.color = _value < costCount01 ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        private void OnConsumptionValueChange02(int _value)
        {
            txtCost02.color = _value < costCount02 ? Constant.CatColorRed : Constant.CatColorWhite;
        }
    }

    /// <summary>
    /// One attribute row: title, fill bar, "current/max" text and a preview of the pending delta.
    /// </summary>
    private class PropertySlider
    {
        private GameObject parent;
        private Text txtTitle;
        private Slider sldProgress;
        private Text txtPropertyPreview;
        private Text txtProgress;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            txtTitle = UGUITool.GetChildControl<Text>(_parent, "Txt_Attribute");
            sldProgress = UGUITool.GetChildControl<Slider>(_parent, "Pgb_Attribute");
            txtPropertyPreview = UGUITool.GetChildControl<Text>(_parent, "Txt_ValueChange");
            txtProgress = UGUITool.GetChildControl<Text>(_parent, "Pgb_Attribute/Txt_Exp");
        }

        /// <summary>
        /// Non-negative values get a "+" and green, e.g. 0 shows "+0"; negatives keep their own
        /// minus sign and turn red.
        /// </summary>
        public void DisplayPropertyPreview(int _value)
        {
            if (!txtPropertyPreview.gameObject.activeInHierarchy)
            {
                txtPropertyPreview.gameObject.SetActive(true);
            }
            if (_value >= 0)
            {
                txtPropertyPreview.text = StringUtil.StringBuild("+", _value);
                txtPropertyPreview.color = Constant.CatColorGreen;
            }
            else
            {
                txtPropertyPreview.text = _value.ToString();
                txtPropertyPreview.color = Constant.CatColorRed;
            }
        }

        public void HidePropertyPreview()
        {
            if (txtPropertyPreview.gameObject.activeInHierarchy)
            {
                txtPropertyPreview.gameObject.SetActive(false);
            }
        }

        public void SetProgress(ActorPropertyType _type, int _curValue, int _maxValue, bool _playEffect)
        {
            if (!sldProgress.gameObject.activeInHierarchy)
            {
                sldProgress.gameObject.SetActive(true);
            }
            // The title is looked up by the enum value's name as a language key.
            txtTitle.text = GameMessage.GetLang(_type.ToString());
            // The float cast avoids integer division, e.g. 300 of 1000 gives 0.3 instead of 0.
            sldProgress.value = (float)_curValue / _maxValue;
            txtProgress.text = StringUtil.StringBuild(_curValue, "/", _maxValue);
            if (_playEffect)
            {
                // The effect is attached to this row's parent object, so it plays on the changed
                // row only.
                Singleton<SFXPlay>.Instance.PlayUIEffect(this.parent, "E_UI_Train_1", 1);
            }
        }
    }
}
