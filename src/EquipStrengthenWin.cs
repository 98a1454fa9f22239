/*
 * Runs the equipment strengthening window. It shows the selected equipment's icon, name and
 * enhance level, up to two base attributes with their current and next-level values, and the gold
 * owned against the next level's cost. Reactive subscriptions feed it: a change of the shown
 * equipment rebuilds the panel through OnShowEquipInfo, and a change in gold only recolours the
 * cost. A click on either button passes through DoStrenghenEquip, which checks the team-level cap
 * and the gold before it asks ItemManager to strengthen. The server's reply comes back as the
 * OnRecv_HeroUpgrage message, and on success it starts the PlayerEffect_2 coroutine, which plays
 * the effects and then refreshes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;


/// <summary>
/// Implements IEscapeClickHandler so the escape key closes the window while it is open.
/// </summary>
public class EquipStrengthenWin : UIBaseWindow,IEscapeClickHandler
{
  /// <summary>
  /// The number of attribute rows in the layout; every per-attribute array is sized to it, and the
  /// attribute loops expect an equipment to have no more base attribute types than this.
  /// </summary>
  private const int MAX_BASICPROPERTY_COUNT = 2;
    public enum ApplicationEnvironment
    {
        /// <summary>
        /// 在英雄界面里面
        /// </summary>
        HeroEquip,
        /// <summary>
        /// 在铁匠铺里
        /// </summary>
        Smithy,
    }

    /// <summary>
    /// Static, so one value serves every instance; OnPreOpen and OnPreClose read it to choose
    /// between the smithy and hero-equipment animation clips.
    /// </summary>
    public static ApplicationEnvironment Environment;

    private Button btnStrengthen;
    private Button btnFastStrengthen;
    private GameObject gocost;
    private Text txtGoldCost;
    private Text txtNextcost;
    private Image imgEqIcon;
    private Image imgQualityFrame;
    private Image imgEquipquality;
    private Text txtEqName;                                                         //装备名,
    private Text txtEnhanceLv;                                                      // 强化等级,
    private Text txtTip;                                                        //最高提升等级提示，可以根据英雄提升的等级刷新
    private GameObject[] attrGos = new GameObject[MAX_BASICPROPERTY_COUNT];       // 属性Go,
    private Text[] txtAttrNames = new Text[MAX_BASICPROPERTY_COUNT];              	// 属性名,
    private Text[] txtAttrValues = new Text[MAX_BASICPROPERTY_COUNT];           	// 属性值,
    private Text[] txtAttrValuesAfter = new Text[MAX_BASICPROPERTY_COUNT];        // 属性值强化之后,
    /// <summary>
    /// Static data of the equipment on show; Hikeup and OnShowEquipLevelChanged reassign it, and
    /// PlayerEffect_2 reads it after they run.
    /// </summary>
    private RefEquip refEquip;
    private int eqLevel;
    private int costGold;
    /// <summary>
    /// The cost text's prefab colour, captured once in OnInitGUI so RefreshCostNumColor can restore
    /// it when the gold is enough.
    /// </summary>
    private Color origColor;
    private ImageEffect btnStrengthenEffect;
    private ImageEffect btnFastStrengthenEffect;
    private Animator anim;
    /// <summary>
    /// Gate checked by both click handlers; only BtnChaneGray changes it, and only when called with
    /// _canClick false.
    /// </summary>
    private bool iscanstrong = true;

   /// <summary>
   /// Floating text that shows the attribute gains after an upgrade; it is created once and reused,
   /// hidden between uses.
   /// </summary>
   private GameObject hikeup;

   /// <summary>
   /// Gain per attribute row, paired by index with HikeupString and handed to TxtHikeup.
   /// </summary>
   private int[] HikeupNum = new int[MAX_BASICPROPERTY_COUNT];
   private string[] HikeupString = new string[MAX_BASICPROPERTY_COUNT];

    /// <summary>
    /// Resolves every control by path under Go_Strengthen, so these paths must match the prefab;
    /// the attribute rows are numbered from 1, so index 0 maps to Go_attribute1.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject parent = transform.Find("Go_Strengthen").gameObject;
        gocost = transform.Find("Go_Strengthen/Go_cost").gameObject;
        btnStrengthen = UGUITool.GetChildControl<Button>(parent, "Btn_strengthen");
        btnFastStrengthen = UGUITool.GetChildControl<Button>(parent, "Btn_faststrengthen");
        txtGoldCost = UGUITool.GetChildControl<Text>(parent, "Go_cost/Txt_cost");
        txtNextcost = UGUITool.GetChildControl<Text>(parent, "Go_cost/Txt_Nextcost");
        imgEqIcon = UGUITool.GetChildControl<Image>(parent, "Img_EquipFrame/Img_EquipIcon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(parent, "Img_EquipFrame/Img_EquipQualityFrame");
        imgEquipquality = UGUITool.GetChildControl<Image>(parent, "Img_EquipFrame/Img_Equipquality");
        txtEqName = UGUITool.GetChildControl<Text>(parent, "Go_EquipName/Txt_EquipName");
        txtEnhanceLv = UGUITool.GetChildControl<Text>(parent, "Go_EquipName/Txt_EnhanceLv");
        txtTip = UGUITool.GetChildControl<Text>(parent, "Txt_Tip");
        btnStrengthenEffect = btnStrengthen.gameObject.GetComponent<ImageEffect>();
        btnFastStrengthenEffect = btnFastStrengthen.gameObject.GetComponent<ImageEffect>();
        origColor = txtGoldCost.color;

        for (int i = 0; i < MAX_BASICPROPERTY_COUNT; i++)
        {
            string path_0 = string.Format("Go_attribute/Go_attribute{0}/Txt_attribute_1",i+1);
            txtAttrNames[i] = UGUITool.GetChildControl<Text>(parent, path_0);
            path_0 = string.Format("Go_attribute/Go_attribute{0}/Txt_beforenum",i+1);
            txtAttrValues[i] = UGUITool.GetChildControl<Text>(parent, path_0);
            path_0 = string.Format("Go_attribute/Go_attribute{0}/Txt_afternum", i+1);
            txtAttrValuesAfter[i] = UGUITool.GetChildControl<Text>(parent, path_0);
            // Looked up from the window root rather than from parent, so the path repeats
            // Go_Strengthen.
            string path_1 = string.Format("Go_Strengthen/Go_attribute/Go_attribute{0}",i+1);
            attrGos[i] = transform.Find(path_1).gameObject;

        }
        anim = GetComponent<Animator>();

      // Parented to the window so it moves and hides together with it.
      hikeup = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup", false, true)) as GameObject;
      hikeup.transform.SetParent(this.gameObject.transform);
    }

    private void OnClickEmptyToClose_OnClick(GameObject go = null)
    {
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name);
    }
    //挂在事件，显示数据，播动画

    protected override void OnPreOpen()
    {
      base.OnPreOpen();

      // Moves this window to the hero equipment window's slot in the sibling order, which sets how
      // the two draw relative to each other.
      if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
      {
        gameObject.transform.SetSiblingIndex(HeroEquipWin.Transform.GetSiblingIndex());
      }
        // Paired with the UnregisterMsg in OnPreClose, and the button listeners below are cleared
        // there too, so repeated opens do not stack handlers.
        WinMsg.RegisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnRecv_HeroUpgrage);
        if (Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyOpen");
        }
        else
        {
            anim.Play("For_Win_HeroEquipOpen");
        }
      	btnStrengthen.onClick.AddListener(OnStrengthen_OnClick);
        btnFastStrengthen.onClick.AddListener(OnFastStrenghen_OnClick);
        // Clears effects, tweens and coroutines left over from a previous opening.
        StopAllUiEffectAndTip();
    }

    protected override void OnAfterOpen ()
    {
    	base.OnAfterOpen();
    }

    /// <summary>
    /// Acts only while the window is fully open; it also tells the equipment buttons to drop their
    /// selected state, and returning true marks the key press as handled.
    /// </summary>
    public bool OnEscapeClick()
    {
    	if (windowState == WindowState.Opened)
    	{
    		Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin");
    		WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
    		return true;
    	}
    	return false;
    }

    /// <summary>
    /// Mirrors OnPreOpen: plays the close clip, announces the close, then drops subscriptions,
    /// listeners and the message handler before it stops all effects.
    /// </summary>
    protected override void OnPreClose()
    {
        if (Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyClose");
        }
        else
        {
            anim.Play("For_Win_HeroEquipClose");
        }
        WinMsg.SendMsg(WinMsgType.OnEquipStrengthenWinClose);
        base.OnPreClose();
        DisposeSubscribe();
        btnStrengthen.onClick.RemoveAllListeners();
        btnFastStrengthen.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnRecv_HeroUpgrage);
        StopAllUiEffectAndTip();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Every new value of the shown equipment rebuilds the whole panel; a null value is ignored
        // in OnShowEquipInfo.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe((e) =>
        {
            OnShowEquipInfo(e);
        }));

        // Gold changes only recolour the cost, without rebuilding the rows.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((count) =>
        {
            RefreshCostNumColor();
        }));
    }

    private void PlayLightEffect()
    {
        // Loops over the whole array, so the glow also targets a row that is hidden.
        for (int i = 0; i < txtAttrValues.Length; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4", 1, true, winInfo.windowType, 0);
        }
    }

    private void StopLightEffect()
    {
        for (int i = 0; i < txtAttrValues.Length; i++)
        {
            Singleton<SFXPlay>.Instance.Stop(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4");
        }
    }

	 /// <summary>
	 /// For each attribute, the gain is the value at the current enchant level minus the value at
	 /// EquipOldLvl, with refine level 0 in both calls; for example 120 now against 100 before
	 /// shows +20. It then places the text near the icon and starts its flight.
	 /// </summary>
	 private void Hikeup(int _lv)
   {
    HeroEquip _equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
    if (_equip == null )
    {
      return;
    }
    this.refEquip = _equip.refEquipData;
    if (refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0)
    {
      return;
    }
    for (int index = 0; index < this.refEquip.BaseAttributeType.Count; index++)
    {
      HikeupString[index] = GameMessage.GetLang(this.refEquip.BaseAttributeType[index].ToString());
      HikeupNum[index] = (int)_equip.refEquipData.GetBasePropertyValue(index, _equip.EnchantLvl.Value, 0, _equip.StarLv.Value, _equip.StarPhase.Value, _equip.UnlockSlotLevel)
                  - (int)_equip.refEquipData.GetBasePropertyValue(index, _equip.EquipOldLvl, 0, _equip.StarLv.Value, _equip.StarPhase.Value, _equip.UnlockSlotLevel);
    }

    if (hikeup == null)
    {
      hikeup = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup", false, true)) as GameObject;
    }

    hikeup.transform.SetParent(this.gameObject.transform);
    // Starts at 0.8 scale; the ScaleAdd below grows it by that same amount over 0.2 seconds.
    hikeup.transform.localScale = new Vector3(1 * 0.8f, 1 * 0.8f, 1 * 0.8f);
    Vector3 HikeupOffect = new Vector3(3.5f, 0.7f, 0f);
    hikeup.transform.position = imgEqIcon.gameObject.transform.position + HikeupOffect;
    hikeup.GetComponent<TxtHikeup>().Initinfo(HikeupString, HikeupNum);
    hikeup.SetActive(true);
    iTween.ScaleAdd(hikeup, hikeup.transform.localScale, 0.2f);
    // Started by name so that StopAllUiEffectAndTip can cancel it with
    // StopCoroutine("HikeupMove").
    StartCoroutine("HikeupMove");
   } 

   IEnumerator HikeupMove()
   {
     // Holds the gain text on screen for 0.8 seconds, then shrinks it to zero while it flies
     // toward the second attribute value.
     yield return new WaitForSeconds(0.8f);
     iTween.ScaleTo(hikeup, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "EaseType", iTween.EaseType.easeInBack));
     Vector3 Offset = new Vector3(0.5f, 0.2f, 0f);
     // iTween calls AnimationEnd on this window's GameObject when the move ends and passes hikeup
     // as the argument.
     iTween.MoveTo(hikeup, iTween.Hash("position", txtAttrValues[1].transform.position + Offset,
                                      "EaseType", iTween.EaseType.easeInBack,
                                      "time", 0.4f,
                                      "oncomplete", "AnimationEnd",
                                      "oncompletetarget", gameObject,
                                      "oncompleteparams", hikeup));
   }

   /// <summary>
   /// Runs at the end of the flight: it hides the text and makes the attribute values glow, as if
   /// the gain had landed there.
   /// </summary>
   private void AnimationEnd(GameObject _hikeup)
   {
     _hikeup.SetActive(false);
     PlayLightEffect();
   }

    /// <summary>
    /// The effect sequence after a successful upgrade: icon effect, then after 0.7 seconds the new
    /// level and the gain text, then 1.2 seconds later the full refresh. If the effect fails to
    /// spawn or lacks EffectCtrl, the sequence stops there and none of the later steps run.
    /// </summary>
    IEnumerator PlayerEffect_2(int _equipLevel)
    {
        GameObject go = Singleton<SFXPlay>.Instance.PlayUIEffect(imgEqIcon.gameObject, "E_UI_EquipUpGrade_1", 1, false, winInfo.windowType, 0);
        if (null == go)
        {
            yield break;
        }

        EffectCtrl effect = go.GetComponent<EffectCtrl>();
        if (null == effect)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.7f);
        ShowLvChange(_equipLevel);
        Hikeup(_equipLevel);

        yield return new WaitForSeconds(1.2f);
        // With _canClick left at false this sets iscanstrong back to true; the refresh that
        // follows may grey the buttons again, but only for looks.
        BtnChaneGray(false);
        OnShowEquipLevelChanged(_equipLevel);

        // Pops each current value from 1.5 scale back to 1 after the refresh has written the new
        // numbers.
        for (int i = 0; i < refEquip.BaseAttributeType.Count; i++)
        {
            txtAttrValues[i].gameObject.SetActive(true);
            txtAttrValues[i].gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            iTween.ScaleTo(txtAttrValues[i].gameObject, Vector3.one, 0.2f);
        }
    }

    /// <summary>
    /// Shows the new level at once, before the full refresh, with the same pop-in scale.
    /// </summary>
    private void ShowLvChange(int _equipLevel)
    {
        txtEnhanceLv.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _equipLevel);
        txtEnhanceLv.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(txtEnhanceLv.gameObject, Vector3.one, 0.2f);
    }

    /// <summary>
    /// The main panel refresh. The current values include the refine level, the next values preview
    /// EnchantLvl+1, and the team level's equipMax caps strengthening. For example, with equipMax
    /// 30 the cost shows at level 29, since 30 &lt;= 30; at level 30, 31 &gt; 30 hides it and shows
    /// the tip naming the next team level.
    /// </summary>
    private void OnShowEquipLevelChanged(int _equipLevel)
    {
        HeroEquip _equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (_equip == null )
        {
            return;
        }
        this.refEquip = _equip.refEquipData;
        if (refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0)
        {
            return;
        }
        // Clears any glow from the gain-text flight before the values are rewritten.
        StopLightEffect();
        // Level 0 leaves the level label empty rather than showing a zero.
        if (_equipLevel != 0)
        {
            txtEqName.text = GameMessage.GetLang(_equip.Item.UniformRefdata.Name);
            txtEnhanceLv.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _equipLevel);
            txtEnhanceLv.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        }
        else
        {
            txtEnhanceLv.text = string.Empty;
        }

        int i = 0;
        for (i = 0; i < refEquip.BaseAttributeType.Count; i++)
        {
            txtAttrNames[i].gameObject.SetActive(true);
            txtAttrNames[i].text = GameMessage.GetLang(refEquip.BaseAttributeType[i].ToString());
            txtAttrValues[i].gameObject.SetActive(true);
            txtAttrValues[i].text = string.Format("+{0}",(int)refEquip.GetBasePropertyValue(i, _equip.EnchantLvl.Value,_equip.RefineLv.Value,_equip.StarLv.Value,_equip.StarPhase.Value,_equip.UnlockSlotLevel));
            attrGos[i].gameObject.SetActive(true);
        }

        // Hides the rows that the equipment has no attribute for.
        for (int index = refEquip.BaseAttributeType.Count; index < MAX_BASICPROPERTY_COUNT; index++)
        {
            txtAttrNames[index].gameObject.SetActive(false);
            txtAttrValues[index].gameObject.SetActive(false);
            attrGos[index].gameObject.SetActive(false);
        }

        RefPlayerExp data = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        gocost.SetActive(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 <= data.equipMax);

        // Shown right after the owned gold, so the two read as owned/needed.
        txtNextcost.text = string.Format("/{0}", _equip.GetUpgradeNextLevelCost());
        txtGoldCost.text = Singleton<CurrencyMgr>.Instance.GoldCount.Value.ToString();
        txtGoldCost.color = (Singleton<CurrencyMgr>.Instance.GoldCount.Value < _equip.GetUpgradeNextLevelCost()) ? Color.red : Color.white;

        txtTip.gameObject.SetActive(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > data.equipMax);
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > data.equipMax)
        {
                txtTip.text = GameMessage.GetLang("$Win_EquipStrengthen_05", Singleton<CharacterMgr>.Instance.TeamLevel.Value + 1);
        }
        // Sets the final cost colour: the prefab colour when the gold covers the cost, red when it
        // does not.
        RefreshCostNumColor();
        btnStrengthen.interactable = true;
        btnFastStrengthen.interactable = true;
        if (this.refEquip == null)
        {
            for (int i2 = 0; i2 < MAX_BASICPROPERTY_COUNT; i2++)
            {
                attrGos[i2].gameObject.SetActive(false);
            }
            txtGoldCost.gameObject.transform.parent.gameObject.SetActive(false);
            txtTip.gameObject.SetActive(true);
            txtTip.text = GameMessage.GetLang("AlreadyStrengthenToMax");
        }
        else
        {
            for (int i3 = 0; i3 < refEquip.BaseAttributeValue.Count; i3++)
            {
                txtAttrValuesAfter[i3].gameObject.SetActive(true);
                txtAttrValuesAfter[i3].text = string.Format("+{0}",(int)refEquip.GetBasePropertyValue(i3, _equip.EnchantLvl.Value+1, _equip.RefineLv.Value, _equip.StarLv.Value,_equip.StarPhase.Value,_equip.UnlockSlotLevel));
            }
            for (int i4 = refEquip.BaseAttributeValue.Count; i4 < MAX_BASICPROPERTY_COUNT; i4++)
            {
                txtAttrValuesAfter[i4].gameObject.SetActive(false);
            }
        }
        // Greys both buttons at the cap, but passes _canClick true so iscanstrong is kept; clicks
        // at the cap still reach DoStrenghenEquip, which shows the ceiling tip.
        BtnChaneGray((Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > data.equipMax),true);        
    }

    /// <summary>
    /// Sets the parts that depend only on the item, such as name, quality colour, icon and frame,
    /// then hands the level-dependent rows to OnShowEquipLevelChanged.
    /// </summary>
    private void OnShowEquipInfo(HeroEquip _equip)
    {
        if (null == _equip)
        {
            return;
        }

        StopAllUiEffectAndTip();
        var data = _equip.Item.UniformRefdata;
        txtEqName.text = GameMessage.GetLang(data.Name);
        txtEqName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        RefIcon.SetSprite(imgEquipquality, string.Format("equipQualityBG_{0}", data.Quality));
        RefIcon.SetSprite(imgEqIcon, data.Icon);
        RefIcon.SetSprite(imgEqIcon, data.Icon);

        // Only the Normal and Shard frame types set a frame; any other type keeps the sprite that
        // was shown before.
        switch ((ItemFrameType)data.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", data.Quality));
                break;

            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", data.Quality));
                break;
        }

        btnStrengthen.interactable = true;
        btnFastStrengthen.interactable = true;

      	OnShowEquipLevelChanged(_equip.EnchantLvl.Value);
    }

    /// <summary>
    /// 刷新左下角消耗数字颜色
    /// </summary>
    private void RefreshCostNumColor()
    {
      		int _num = 0;
      		int.TryParse(txtGoldCost.text,out _num);
          bool _isEnough = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) >= Singleton<ItemManager>.Instance.CurShowEquip.Value.GetUpgradeNextLevelCost();
          txtGoldCost.color = _isEnough?origColor:Color.red;
    }

      /// <summary>
      /// Strengthens one level, unless a running upgrade effect has locked the buttons.
      /// </summary>
      private void OnStrengthen_OnClick()
    {

        if (iscanstrong == false)
        {
            return;
        }

      	DoStrenghenEquip(1);
    }
    /// <summary>
    /// 变灰动画
    /// </summary>
    /// <param name="_becomegray"></param>
    private void BtnChaneGray(bool _becomegray,bool _canClick = false)
    {
        if (_becomegray == true)
        {
            btnStrengthenEffect.BeginGray();
            btnFastStrengthenEffect.BeginGray();
        }
        else
        {
            btnStrengthenEffect.EndGray();
            btnFastStrengthenEffect.EndGray();
        }
        if (_canClick == false)
        {
            iscanstrong = !_becomegray;
        }
    }


    /// <summary>
    /// GetUpgardeNum gives the number of levels for one fast strengthen. Below 1, it shows the
    /// ceiling tip and blocks raycasts on the single strengthen button for 0.5 seconds.
    /// </summary>
    private void OnFastStrenghen_OnClick()
    {
        if (iscanstrong == false)
        {
            return;
        }

        HeroEquip _data = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        int _times = _data.GetUpgardeNum();
        if (_times < 1)
        {
          UGUITool.IgnoreRaycast(btnStrengthen.gameObject, 0.5f);
          GameMessage.TipsMessage(GameMessage.GetLang("StrengthenCeiling"), 200, 1);
          return ;
        }

        DoStrenghenEquip(_times);
    }

    private void Btn_Storage_OnClick()
    {
                Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name);
    }
    // 用来做基本的强化判定，数据的读取，条件的判断等
    private void DoStrenghenEquip(int times)
    {
        if (times < 1)
        {
            return;
        }
        if (null == Singleton<ItemManager>.Instance.CurShowEquip.Value)
        {
            return;
        }
        
        RefPlayerExp data = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + 1 > data.equipMax)
        {
          GameMessage.TipsMessage(GameMessage.GetLang("StrengthenCeiling"), 200, 1);
          UGUITool.IgnoreRaycast(btnStrengthen.gameObject, 0.5f);
         return;
        }

        HeroEquip _data = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        if (_data.GetUpgradeNextLevelCost() > Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold))
        {
            IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null); 
            return;
        }
        Singleton<ItemManager>.Instance.StrengthenEquipment(Singleton<ItemManager>.Instance.CurShowEquip.Value, (byte)times);
        // Only the clicked button is disabled until the reply arrives; OnRecv_HeroUpgrage
        // re-enables both.
        if (times == 1)
        {
            btnStrengthen.interactable = false;
        }
        else
        {
            btnFastStrengthen.interactable = false;
        }
    }

    /// <summary>
    /// Re-enables both buttons whatever the result code is; only EquipUpgradeOk plays the effects,
    /// and it uses the enchant level the equipment has when the reply is handled.
    /// </summary>
    private void OnRecv_HeroUpgrage(params object[] _objs)
    {
        btnStrengthen.interactable = true;
        btnFastStrengthen.interactable = true;
        NetClient.InCodes code = (NetClient.InCodes)_objs[0];
        switch (code)
        {
            case NetClient.InCodes.EquipUpgradeOk:
              StopAllUiEffectAndTip();
              // Started by name with the new level, so that StopCoroutine("PlayerEffect_2") can
              // cancel it.
              StartCoroutine("PlayerEffect_2",Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value); 
              break;
        }
    }

    /// <summary>
    /// Resets the upgrade presentation: icon effects, the value glow, the gain text's tween and
    /// visibility, and both named coroutines. It relies on hikeup having been created in OnInitGUI.
    /// </summary>
    void StopAllUiEffectAndTip()
    {
      Singleton<SFXPlay>.Instance.Stop(imgEqIcon.gameObject);
      StopLightEffect();
        iTween.Stop(hikeup);
        hikeup.SetActive(false);
        StopCoroutine("HikeupMove");
        StopCoroutine("PlayerEffect_2");
    }
}
