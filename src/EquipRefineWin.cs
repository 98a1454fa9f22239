/*
 * Shows one hero equipment item's refine state and lets the player spend refine stones to raise
 * its refine level. OnInitGUI binds the child controls once; OnPreOpen and OnPreClose attach and
 * detach the button listeners and message handlers, and the CurShowEquip subscription calls
 * OnEquipChange, which caches the item in the equip field and redraws the name, icon, attributes,
 * progress bar and stone cost. A refine click only sends a request through ItemManager, and the
 * EquipRefineSuccess message then starts Co_ChangeEquipValue, which animates the bar and, each
 * time it wraps past full, runs ShowLevelUpTip and TipMove, while Co_ShowRefineCritTip lists the
 * multipliers of the refine steps. Many methods read the shared equip field and MaxRefineLv, so
 * OnEquipChange and OnPreOpen have to run before the buttons or messages are handled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EquipRefineWin : UIBaseWindow, IEscapeClickHandler
{
    private const string effectName_1 = "E_UI_Win_EquipRefine_1";
    private const string effectName_2 = "E_UI_Win_EquipRefine_2";
    private GameObject Go_EquipRefine;
    private GameObject Go_EquipName;
    private Text Txt_EquipName;
    private Text Txt_EnhanceLv;
    private GameObject Go_Equip;
    private Image Img_Equipquality;
    private Image Img_EquipIcon;
    private Image Img_EquipQualityFrame;
    /// <summary>
    /// Holds Txt_num_2, Txt_num_3 and Txt_num_4 under Go_Attribute_Before, filled in OnInitGUI;
    /// ChangeTextScale pulses them and StopAllUIEffectAndCoroutine stops their effects.
    /// </summary>
    private GameObject[] AttributeValueList = new GameObject[3];
    private GameObject Go_attribute;
    private GameObject Go_Attribute_Before;
    private GameObject Go_Attribute_After;
    private GameObject Go_RefinedStone;
    private Button Btn_Refine;
    private Button Btn_AutoRefine;
    private Slider Pgb_Shards;
    private Text Txt_Shards;
    private Text Txt_Tip;
    private Text Txt_RefinedStoneCost;
    private Image Img_RefinedStone;
    /// <summary>
    /// Item id used only by the press tip on the cost button; it is fixed here rather than read
    /// from the refine table's cost list.
    /// </summary>
    private int refineStoneID = 10;
    private Text Txt_Tip1;
    private Text Txt_Tip2;
    private Button Btn_Cost;
    private GameObject Go_Tip;
    //进度条旋转半径
    public float SliderRadius = 1.5f;
    /// <summary>
    /// Empty object created on first need in Co_ChangeEquipValue and placed on a circle around the
    /// bar to carry an effect.
    /// </summary>
    private GameObject SliderShowPoint;
    //强化成功数值显示
    private Text[] Txt_CriticalArray = new Text[10];
    private ImageEffect IE_Btn_Refine;
    private ImageEffect IE_Btn_AutoRefine;

    /// <summary>
    /// Current item, set in OnEquipChange and re-read from ItemManager in Co_ChangeEquipValue after
    /// each level-up.
    /// </summary>
    private HeroEquip equip;
    /// <summary>
    /// Half the team level rounded down, set on each open; e.g. team level 35 gives 35 / 2 = 17.5,
    /// floored to 17.
    /// </summary>
    private int MaxRefineLv;

    /// <summary>
    /// Runs once per window instance; every path string must match the prefab hierarchy or Find
    /// returns null and the later gameObject access throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        //右侧装备强化界面
        Go_EquipRefine = transform.Find("Go_EquipRefine").gameObject;

        Go_EquipName = Go_EquipRefine.transform.Find("Go_EquipName").gameObject;
        Txt_EquipName = UGUITool.GetChildControl<Text>(Go_EquipName, "Txt_EquipName");
        Txt_EnhanceLv = UGUITool.GetChildControl<Text>(Go_EquipName, "Txt_EnhanceLv");

        Go_Equip = Go_EquipRefine.transform.Find("Go_Equip").gameObject;
        Img_Equipquality = UGUITool.GetChildControl<Image>(Go_Equip, "Img_Equipquality");
        Img_EquipIcon = UGUITool.GetChildControl<Image>(Go_Equip, "Img_EquipIcon");
        Img_EquipQualityFrame = UGUITool.GetChildControl<Image>(Go_Equip, "Img_EquipQualityFrame");

        Go_attribute = Go_EquipRefine.transform.Find("Go_attribute").gameObject;
        Go_Attribute_Before = Go_attribute.transform.Find("Go_Attribute_Before").gameObject;
        Go_Attribute_After = Go_attribute.transform.Find("Go_Attribute_After").gameObject;

        Btn_Refine = UGUITool.GetChildControl<Button>(Go_EquipRefine, "Btn_Refine");
        Btn_AutoRefine = UGUITool.GetChildControl<Button>(Go_EquipRefine, "Btn_AutoRefine");
        Pgb_Shards = UGUITool.GetChildControl<Slider>(Go_EquipRefine, "Pgb_Shards");
        Txt_Shards = UGUITool.GetChildControl<Text>(Go_EquipRefine, "Pgb_Shards/Txt_Shards");
        Txt_Tip = UGUITool.GetChildControl<Text>(Go_EquipRefine, "Txt_Tip");
        // Kept hidden until SetAttribute finds the refine level at the cap.
        Txt_Tip.gameObject.SetActive(false);
        Txt_RefinedStoneCost = UGUITool.GetChildControl<Text>(Go_EquipRefine, "Go_Cost/Txt_RefinedStoneCost");
        Img_RefinedStone = UGUITool.GetChildControl<Image>(Go_EquipRefine, "Go_Cost/Img_RefinedStone");

        for (int i = 0; i < AttributeValueList.Length; i++)
        {
            // Using i + 2 gives the names Txt_num_2, Txt_num_3 and Txt_num_4, the same names
            // SetDetailAttribute writes: base attributes start at index 2 and the special
            // attribute uses 4.
            AttributeValueList[i] = transform.Find(string.Format("Go_EquipRefine/Go_attribute/Go_Attribute_Before/Txt_num_{0}", i + 2)).gameObject;
        }

        Txt_Tip1 = UGUITool.GetChildControl<Text>(Go_attribute, "Txt_Tip1");
        Txt_Tip2 = UGUITool.GetChildControl<Text>(Go_attribute, "Txt_Tip2");

        //弹出提示Prefab对象
        Go_Tip = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup", false, true)) as GameObject;
        Go_Tip.transform.SetParent(gameObject.transform);
        Btn_Cost = UGUITool.GetChildControl<Button>(Go_EquipRefine, "Go_Cost");

        var pointerDown = UGUITool.AddMissingComponent<ImageAction>(Btn_Cost.gameObject);
        // Pressing the cost button shows the item tip for refineStoneID and releasing closes it.
        pointerDown.SetPressEvent(0, Btn_Cost_OnPointerDown, Btn_Cost_OnPointerUp);

        // These effects grey out both refine buttons while the item is at the level cap.
        IE_Btn_Refine = UGUITool.AddMissingComponent<ImageEffect>(Btn_Refine.gameObject);
        IE_Btn_AutoRefine = UGUITool.AddMissingComponent<ImageEffect>(Btn_AutoRefine.gameObject);

        //神秘强化提示
        for (int i = 0; i < Txt_CriticalArray.Length; i++)
        {
            // Using i + 1 gives the names Txt_Critical_1 to Txt_Critical_10.
            Txt_CriticalArray[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_EquipRefine/Go_Txt_Critical/Txt_Critical_{0}", i + 1));
        }

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
        {
            // Moves this window into the hierarchy slot HeroEquipWin holds, so the two are placed
            // next to each other in draw order.
            gameObject.transform.SetSiblingIndex(HeroEquipWin.Transform.GetSiblingIndex());
        }

        // Listeners are added on every open and cleared in OnPreClose; without that clearing a
        // second open would run each click handler twice.
        Btn_Refine.onClick.AddListener(Btn_Refine_OnClick);
        Btn_AutoRefine.onClick.AddListener(Btn_AutoRefine_OnClick);

        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);
        WinMsg.RegisterMsg(WinMsgType.EquipRefineSuccess, OnEquipRefineSuccess);

        // Computed at open time, so a team level change while the window is open does not move the
        // cap until it is reopened.
        MaxRefineLv = Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2f);

        // Returns Go_Tip to its idle place and hides the critical texts left over from a previous
        // open.
        ReSetRefineSuccessShow();
        HideAllRefineCritTip();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Refine.onClick.RemoveAllListeners();
        Btn_AutoRefine.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);
        WinMsg.UnregisterMsg(WinMsgType.EquipRefineSuccess, OnEquipRefineSuccess);

        ReSetRefineSuccessShow();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Fires whenever the shown equipment changes; OnEquipChange returns early on null.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x => { OnEquipChange(); }));
    }

    public bool OnEscapeClick()
    {
        // Returns true only when the window was open, meaning the escape press was handled here.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin");
            // Also tells the equipment buttons to drop their selected state.
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }

    #region 按钮点击
    /// <summary>
    /// 强化按钮单击事件
    /// </summary>
    private void Btn_Refine_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Refine.gameObject, 0.5f);

        // The level cap is checked first; at the cap only a tip is shown and no request is sent.
        if (equip.RefineLv.Value >= MaxRefineLv)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RefineLvLimit"), 200, 1);
            return;
        }
        else
        {
            // Refine table row keyed by quality, slot and current refine level; only the first
            // cost entry is checked against the bag.
            RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
            if (Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]) < _refineData.costNum[0])
            {
                // When short of the first cost item, this opens the acquisition window for that
                // item instead of sending a request.
                ItemAcquiringWayWin.ItemId = _refineData.costId[0];
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
                return;
            }
            else
            {
                // Nothing on screen changes here; the bar, effects and tips update when the
                // EquipRefineSuccess message is handled.
                Singleton<ItemManager>.Instance.DoEquipRefine();
            }
        }
    }

    /// <summary>
    /// 一键强化按钮单击事件
    /// </summary>
    private void Btn_AutoRefine_OnClick()
    {
        // Same checks as Btn_Refine_OnClick; they only make sure one step's cost is on hand before
        // the one-key request.
        UGUITool.IgnoreRaycast(Btn_AutoRefine.gameObject, 0.5f);

        if (equip.RefineLv.Value >= MaxRefineLv)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RefineLvLimit"), 200, 1);
            return;
        }
        else
        {
            RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
            if (Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]) < _refineData.costNum[0])
            {
                ItemAcquiringWayWin.ItemId = _refineData.costId[0];
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
                return;
            }
            else
            {
                Singleton<ItemManager>.Instance.DoEquipRefineOneKey();
            }
        }
    }
    /// <summary>
    /// 强化材料点击事件
    /// </summary>
    public void Btn_Cost_OnPointerDown()
    {
        GameMessage.OpenPressTips(refineStoneID);
    }

    /// <summary>
    ///  手指按下释放事件
    /// </summary>
    public void Btn_Cost_OnPointerUp()
    {
        GameMessage.ClosePressTips();
    }
    #endregion

    /// <summary>
    /// 设置属性数值显示
    /// </summary>
    private void SetAttribute(HeroEquip _equip, RefEqurefine _refineData)
    {
        // Past this guard the method reads the equip field for the level, cap, panels and texts.
        if (_equip == null || _refineData == null)
        {
            return;
        }

        //当前等级已经达到强化等级上限时
        if (equip.RefineLv.Value >= MaxRefineLv)
        {          
            Btn_Cost.gameObject.SetActive(false);
            Txt_Tip.gameObject.SetActive(true);
            // The number shown is the team level that allows the next refine level, the inverse of
            // MaxRefineLv; e.g. RefineLv 17 gives (17 + 1) * 2 = 36.
            Txt_Tip.text = string.Format(GameMessage.GetLang("$Win_EquipRefine_05"), (equip.RefineLv.Value + 1) * 2);
            IE_Btn_Refine.BeginGray();
            IE_Btn_AutoRefine.BeginGray();
        }
        else
        {
            Btn_Cost.gameObject.SetActive(true);
            Txt_Tip.gameObject.SetActive(false);
            IE_Btn_Refine.EndGray();
            IE_Btn_AutoRefine.EndGray();
        }

        // Both panels are hidden first and SetDetailAttribute turns each one back on, even when it
        // then finds no refine row and leaves that panel's earlier texts in place.
        Go_Attribute_After.gameObject.SetActive(false);
        Go_Attribute_Before.gameObject.SetActive(false);
        Txt_Tip1.gameObject.SetActive(false);
        Txt_Tip2.gameObject.SetActive(false);

        // The left panel shows values at the current level and the right panel at the next level.
        SetDetailAttribute(Go_Attribute_Before, equip.RefineLv.Value, false);
        SetDetailAttribute(Go_Attribute_After, equip.RefineLv.Value + 1);

        // Shows "owned / needed" for the first cost item, with the owned count in red when it
        // falls short and light grey otherwise.
        if (Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]) < _refineData.costNum[0])
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#e70404ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]), _refineData.costNum[0]);
        }
        else
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#f4f4f4ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]), _refineData.costNum[0]);
        }
        
        // Only the text is refreshed here; the bar fill is set by OnEquipChange and
        // Co_ChangeEquipValue.
        Txt_Shards.text = string.Format("{0}/{1}", equip.RefineExp.Value, _refineData.refineExp);
        //强化等级为0时不显示
        if (equip.RefineLv.Value != 0)
        {            
            Txt_EnhanceLv.text = string.Format("+{0}", equip.RefineLv.Value);
            Txt_EnhanceLv.gameObject.SetActive(true);
        }
        else
        {
            Txt_EnhanceLv.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置各个属性数值
    /// </summary>
    private void SetDetailAttribute(GameObject _go, int _refineLv, bool _isShowAttribute = true)
    {
        if (_go == null)
            return;
        _go.gameObject.SetActive(true);
        // Row for the level being shown, not necessarily the current one.
        RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, _refineLv);
        if (_refineData == null)
        {
            return;
        }

        // Base attribute i is written to Txt_attribute_{i+2} and Txt_num_{i+2}, so the panel
        // expects no more than two base attributes before the special slot 4.
        for (int i = 0; i < equip.refEquipData.BaseAttributeType.Count; i++)
        {
            var _typeText = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_attribute_{0}", i + 2));
            var _valueText = UGUITool.GetChildControl<Text>(_go, string.Format("Txt_num_{0}", i + 2));
            if (_typeText != null)
            { _typeText.text = GameMessage.GetLang(equip.refEquipData.BaseAttributeType[i].ToString()); }

            // Base value times the level coefficient, truncated toward zero; e.g. 120 * 1.35 =
            // 162.0 shows "+162" and 100 * 1.255 = 125.5 shows "+125".
            int _value = (int)(equip.refEquipData.BaseAttributeValue[i] * _refineData.baseAttrCoefficient[i]);
            _valueText.text = string.Format("+{0}", _value);
        }
        var _typeText4 = UGUITool.GetChildControl<Text>(_go, "Txt_attribute_4");
        var _valueText4 = UGUITool.GetChildControl<Text>(_go, "Txt_num_4");

        // Name texts are optional, but the value texts are used without a null check.
        if (_typeText4 != null)
            _typeText4.text = GameMessage.GetLang(_refineData.specialAttributeType.ToString());

        // The special value is stored in hundredths of a percent; e.g. 250 * 0.01 = 2.5 shows
        // "+2.50%".
        _valueText4.text = string.Format("+{0:F2}%", (float)_refineData.specialAttributeValue * 0.01f);
    }

    /// <summary>
    /// 当前装备改变
    /// </summary>
    private void OnEquipChange()
    {
        equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;

        if (equip == null)
        {
            return;
        }

        // Any running tip, effect and bar or critical coroutine is stopped so a switch
        // mid-animation does not keep animating the previous item.
        ReSetRefineSuccessShow();
        StopAllUIEffectAndCoroutine();
        var _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        SetAttribute(equip, _refineData);

        Txt_EquipName.text = RefLanguage.GetLanguage(equip.Item.UniformRefdata.Name).Content;
        // QualityColor is indexed directly by quality, so every quality value needs an entry
        // there.
        Txt_EquipName.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];
        //强化等级为0时不显示
        if (equip.RefineLv.Value != 0)
        {
            Txt_EnhanceLv.text = string.Format("+{0}", equip.RefineLv.Value);
            Txt_EnhanceLv.gameObject.SetActive(true);
        }
        else
        {
            Txt_EnhanceLv.gameObject.SetActive(false);
        }
        Txt_EnhanceLv.color = Constant.QualityColor[equip.Item.UniformRefdata.Quality];


        RefIcon.SetSprite(Img_EquipIcon, equip.Item.UniformRefdata.Icon);
        // The frame sprite name comes from frame type plus quality; any other frame type keeps
        // whatever sprite was there before.
        switch ((ItemFrameType)equip.Item.UniformRefdata.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("equipQualityFrame_{0}",
                    equip.Item.UniformRefdata.Quality));
                break;

            case ItemFrameType.Shard:
                RefIcon.SetSprite(Img_EquipQualityFrame, string.Format("shardQualityFrame_{0}",
                    equip.Item.UniformRefdata.Quality));
                break;
            default:
                break;
        }
       
        // Fill is the fraction of the current level's exp; e.g. 30 of 120 gives 0.25.
        Pgb_Shards.value = (float)equip.RefineExp.Value / (float)_refineData.refineExp;
        Txt_Shards.text = string.Format("{0}/{1}", equip.RefineExp.Value, _refineData.refineExp);

        // The stone icon comes from the first cost item of the current row.
        var _RefinedStoneData = RefUniformItem.GetRefdata(_refineData.costId[0]);
        RefIcon.SetSprite(Img_RefinedStone, _RefinedStoneData.Icon);

        if (Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]) < _refineData.costNum[0])
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#e70404ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]), _refineData.costNum[0]);
        }
        else
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#f4f4f4ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(_refineData.costId[0]), _refineData.costNum[0]);
        }
    }

    /// <summary>
    /// 强化成功消息回调
    /// </summary>
    private void OnEquipRefineSuccess(params object[] _objs)
    {
        // Payload: index 0 is the exp gain measured in whole bar fills, index 1 the refine level
        // the gain starts from, index 2 the multiplier of each refine step.
        if (_objs != null && _objs.Length >= 1)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Equip, effectName_1, 1f, true, winInfo.windowType);

            __value = (float)_objs[0];
            __level = (int)_objs[1];

            // Started by name so StopAllUIEffectAndCoroutine can stop them with
            // StopCoroutine(string).
            StartCoroutine("Co_ChangeEquipValue");
            StartCoroutine("Co_ShowRefineCritTip", (List<byte>)_objs[2]);
        }
    }

    private void OnResourceBuyReturn(params object[] _objs)
    {
        // Redraws the cost text and buttons after a purchase, because the owned stone count may
        // have changed.
        RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        SetAttribute(equip, _refineData);
    }

    /// <summary>
    /// Hand-off from OnEquipRefineSuccess to Co_ChangeEquipValue, which reads them when it starts.
    /// </summary>
    private float __value;
    private int __level;

    /// <summary>
    /// 左侧经验条数值动态改变
    /// </summary>
    private IEnumerator Co_ChangeEquipValue()
    {          
        // The timer counts down from 0.5 to below -0.1, so the animation runs about 0.6 s, and the
        // last 0.1 s holds the full gain because Lerp clamps its t.
        float time = 0.5f;
        float curValue = Pgb_Shards.value;
        int level = __level;
        RefEqurefine data = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, level);


        while (time > -0.1f)
        {
            time -= Time.deltaTime;
            // As time drops from 0.5 to 0, t goes from 1 to 0 and the result rises from 0 to
            // __value.
            float _overValue = Mathf.Lerp(__value, 0, time / 0.5f);

            // The Slider clamps the sum, so passing full stops at 1; subtracting 1 from curValue
            // then carries the remainder. E.g. start 0.6 with gain 1.3: at 0.4 gained the bar hits
            // 1, curValue becomes -0.4 and the bar resets to 0, ending at -0.4 + 1.3 = 0.9 on the
            // next level.
            Pgb_Shards.value = curValue + _overValue;
            // Shown exp is the fill times the level's requirement, truncated.
            Txt_Shards.text = string.Format("{0}/{1}", (int)(data.refineExp * Pgb_Shards.value), data.refineExp);

            if (Pgb_Shards.value >= 1f)
            {
                curValue--;
                Pgb_Shards.value -= 1f;

                level++;
                data = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, level);

                ShowLevelUpTip();
                Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Equip, effectName_2, 1f, true, winInfo.windowType);

                // Re-read so ShowLevelUpTip and TipMove see the new refine level.
                equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
            }

            yield return null;
        }

        Txt_Shards.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Txt_Shards.gameObject, Vector3.one, 0.2f);

        // After the animation the bar is reset to the stored exp at the item's actual level.
        RefEqurefine refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        //滚动条上的小人物
        Pgb_Shards.value = (float)equip.RefineExp.Value / (float)refineData.refineExp;
        Vector3 v = Pgb_Shards.gameObject.transform.position;
        // The angle is the fill times 2π: fill 0 puts the point SliderRadius above the bar's
        // position, 0.25 puts it to the right and 0.5 below.
        Vector3 pos = new Vector3(v.x + SliderRadius * Mathf.Sin(Mathf.PI * Pgb_Shards.value * 2),
            Pgb_Shards.gameObject.transform.position.y + SliderRadius * Mathf.Cos(Mathf.PI * Pgb_Shards.value * 2),
            Pgb_Shards.gameObject.transform.position.z);

        if (SliderShowPoint == null)
        {
            SliderShowPoint = new GameObject();
            SliderShowPoint.transform.SetParent(this.transform);
        }
        SliderShowPoint.transform.position = pos;
        Singleton<SFXPlay>.Instance.PlayUIEffect(SliderShowPoint, "E_UI_EquipUpgrade_3", 1f, true, winInfo.windowType);

        //强化石数量
        if (Singleton<ItemManager>.Instance.GetItemNum(refineData.costId[0]) < refineData.costNum[0])
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#e70404ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(refineData.costId[0]), refineData.costNum[0]);
            Txt_RefinedStoneCost.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f); ;
            iTween.ScaleTo(Txt_RefinedStoneCost.gameObject, Vector3.one, 0.2f);
        }
        else
        {
            Txt_RefinedStoneCost.text = string.Format("<color=#f4f4f4ff>{0} </color>/ {1}", Singleton<ItemManager>.Instance.GetItemNum(refineData.costId[0]), refineData.costNum[0]);
            Txt_RefinedStoneCost.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f); ;
            iTween.ScaleTo(Txt_RefinedStoneCost.gameObject, Vector3.one, 0.2f);
        }
        // The total comes from the row of the last level reached in the loop.
        Txt_Shards.text = string.Format("{0}/{1}", equip.RefineExp.Value, data.refineExp);

    }

    /// <summary>
    /// 显示强化成功提示
    /// </summary>
    private void ShowRefineSuccessTip(int _value, int _refineLv,bool _isAutoRefine = false, int costNum = 0)
    {
        // Refine row at the given level, used for the per-step cost and exp gain.
        RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, _refineLv);

        if (_isAutoRefine)
        {
            // The step count is total stones over the per-step cost; e.g. 50 / 10 = 5 refines.
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("AutoRefineExpUp"), costNum / _refineData.costNum[0], costNum, _value), 200, 1);
        }
        else if (_value == 1)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("RefineExpUp"), _refineData.getRefineExp), 200, 1);
        }
        else
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("RefineExpUp_Crit"), _refineData.getRefineExp, _value), 200, 1);
        }
    }

    /// <summary>
    /// 显示升级属性提升提示
    /// </summary>
    private void ShowLevelUpTip()
    {
        if (equip == null)
        {
            return;
        }
        // The previous level's row (RefineLv - 1) is compared with the current row to get what the
        // last level-up added.
        RefEqurefine _refineLDataast = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value - 1);
        RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);

        string[] _values = new string[3];
        string[] _typeNames = new string[3];

        // Base attributes fill slots from 0; slot 2 is always overwritten by the special attribute
        // below.
        for (int i = 0; i < equip.refEquipData.BaseAttributeType.Count; i++)
        {
            _typeNames[i] = GameMessage.GetLang(equip.refEquipData.BaseAttributeType[i].ToString());

            int _lastValue = (int)(equip.refEquipData.BaseAttributeValue[i] * _refineLDataast.baseAttrCoefficient[i]);
            int _thisValue = (int)(equip.refEquipData.BaseAttributeValue[i] * _refineData.baseAttrCoefficient[i]);
            _values[i] = (_thisValue - _lastValue).ToString();
        }
        _typeNames[2] = GameMessage.GetLang(_refineLDataast.specialAttributeType.ToString());
        // The difference in percent with two decimals; e.g. 300 and 250 give 3.00 - 2.50 =
        // "0.50%".
        _values[2] = string.Format("{0:F}%", (float)_refineData.specialAttributeValue * 0.01f - (float)_refineLDataast.specialAttributeValue * 0.01f);

        // The tip is moved to the tips canvas so it draws above the windows, at a fixed spot using
        // HeroEquipWin's depth.
        Go_Tip.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        Go_Tip.transform.position = new Vector3(2.2f, 3, HeroEquipWin.Transform.position.z);
        Go_Tip.transform.localScale = Vector3.one * 0.8f;
        Go_Tip.GetComponent<TxtHikeup>().Initinfo(_typeNames, _values);

        Go_Tip.SetActive(true);
        iTween.Stop(Go_Tip);
        // Adds the current 0.8 scale to itself, so the tip grows toward 1.6 over 0.2 s.
        iTween.ScaleAdd(Go_Tip, Go_Tip.transform.localScale, 0.2f);
        // Restarting TipMove makes a second level-up in the same animation start its timing again.
        StopCoroutine("TipMove");
        StartCoroutine("TipMove", Go_Tip);
    }

    private IEnumerator TipMove(GameObject _go)
    {
        // The tip is held 0.8 s, then shrinks while flying to the attribute panel over 0.4 s,
        // after which the completion callback runs on this window.
        yield return new WaitForSeconds(0.8f);
        iTween.ScaleTo(_go, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "EaseType", iTween.EaseType.linear));
        iTween.MoveTo(_go, iTween.Hash("position", Go_attribute.transform.position, "EaseType", iTween.EaseType.linear, "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget", gameObject, "oncompleteparams", _go));
        Txt_EnhanceLv.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Txt_EnhanceLv.gameObject, Vector3.one, 0.2f);
        Txt_EnhanceLv.text = string.Format("+{0}", equip.RefineLv.Value);

        // Once the tip arrives the attributes are redrawn for the new level and pulsed, then the
        // tip is hidden and put back under this window.
        yield return new WaitForSeconds(0.4f);
        RefEqurefine _refineData = RefEqurefine.GetRefData(equip.Item.UniformRefdata.Quality, equip.refEquipData.Slot, equip.RefineLv.Value);
        SetAttribute(equip, _refineData);
        ChangeTextScale();
        iTween.Stop(_go);
        _go.SetActive(false);
        Go_Tip.transform.SetParent(gameObject.transform);
    }

    /// <summary>
    /// 更改属性数值的比例大小
    /// </summary>
    private void ChangeTextScale()
    {
        // Each value text jumps to 1.5 scale, eases back to 1 over 0.2 s and plays an effect.
        for (int i = 0; i < AttributeValueList.Length; i++)
        {
            AttributeValueList[i].gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            iTween.ScaleTo(AttributeValueList[i].gameObject, Vector3.one, 0.2f);
            Singleton<SFXPlay>.Instance.PlayUIEffect(AttributeValueList[i].gameObject, "E_UI_SoulCraftStrength_4", 1f, true, winInfo.windowType);            
        }
    }

    /// <summary>
    /// 停止所有的特效
    /// </summary>
    private void StopAllUIEffectAndCoroutine()
    {
        // TipMove is not stopped here; OnEquipChange resets Go_Tip separately through
        // ReSetRefineSuccessShow.
        for (int i = 0; i < AttributeValueList.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(AttributeValueList[i].gameObject);
        }
        if (SliderShowPoint != null)
        {
            Singleton<SFXPlay>.Instance.Stop(SliderShowPoint);
        }
        Singleton<SFXPlay>.Instance.Stop(Go_Equip);
        StopCoroutine("Co_ChangeEquipValue");
        StopCoroutine("Co_ShowRefineCritTip");
    }

    //重置“属性提示，强化等级提示”
    private void ReSetRefineSuccessShow()
    {
        // The null check covers calls made before Go_Tip exists.
        if (Go_Tip != null)
        {
            iTween.Stop(Go_Tip);
            Go_Tip.SetActive(false);
            Go_Tip.transform.SetParent(gameObject.transform);
        }
    }


    private IEnumerator Co_ShowRefineCritTip(List<byte> _list)
    {
        // Texts from the previous refine are cleared first.
        HideAllRefineCritTip();

        for (int i = 0; i < Txt_CriticalArray.Length; i++)
        {
            // Only multipliers above 1 are shown, each 0.3 s after the last; plain steps leave
            // their slot hidden, and entries past the tenth are dropped.
            if (i < _list.Count && _list[i] > 1)
            {
                Txt_CriticalArray[i].text = GameMessage.GetLang("EquipRefineCritical", (int)_list[i]);
                Txt_CriticalArray[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
            }
        }
    }


    private void HideAllRefineCritTip()
    {
        for (int i = 0; i < Txt_CriticalArray.Length; i++)
        {
            Txt_CriticalArray[i].gameObject.SetActive(false);
        }
    }

}
