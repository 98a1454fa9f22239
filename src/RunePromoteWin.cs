/*
 * Runs the hero rank-promotion window: six rune slots around a ring, a break button that either
 * raises the rank or inlays every missing rune in one step, and text showing the rank bonuses.
 * OnPreOpen snapshots the current hero and registers item, message and button handlers, and
 * OnCurrentHeroIdChange attaches the rune and rank subscriptions that drive the rest. A rank
 * change plays the ring effect coroutine and then opens the success window with before and after
 * stats. Rune replacements queue floating texts that Update shows one at a time, and OnPreClose
 * undoes the registrations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RunePromoteWin : UIBaseWindow
{
	#region 控件绑定变量声明Binding

	private UnityEngine.UI.Text            __Active_Break;
	private UnityEngine.UI.Button          __Btn_Active_Break;
	private UnityEngine.UI.Button          __Btn_RankPreview;
	/// <summary>
	/// Slot index 0 to 5 matches ring image Img_Ring_{i} and the slot index passed to
	/// BizRune.GetRuneIdAtSlot.
	/// </summary>
	private RuneSlot[]                     __RuneSlot       = new RuneSlot[6];
	/// <summary>
	/// Filled in index order by OnInitGUI before the slots are built, because every RuneSlot
	/// receives this whole list; ClearRing empties each ring by setting fillAmount to 0.
	/// </summary>
	private List<UnityEngine.UI.Image>     imgRinglist      = new List<Image>();
	/// <summary>
	/// Queue of floating property texts; Update removes and shows the head entry once per
	/// NextFloatTextTime interval.
	/// </summary>
	private List<string>                   __show_tip_msgs  = new List<string>();
	/// <summary>
	/// Per-property totals for a one-key inlay, built in PlayEffectCallBack and turned into tip
	/// texts by the next rune replace event.
	/// </summary>
	private Dictionary<ActorPropertyType, int> __type_2_value = new Dictionary<ActorPropertyType,int>();
	private HeroModule.BoHero __hero;
	/// <summary>
	/// Last rank level this window has handled; OnHeroRankLevelChanged compares incoming levels
	/// against it so the promote effect plays only when the level really differs.
	/// </summary>
	private int _rankLevel;
	/// <summary>
	/// Looping button effect shown while a rank upgrade is possible; it is created once and
	/// afterwards only toggled.
	/// </summary>
	private UnityEngine.GameObject Graduale;
	private UnityEngine.GameObject Explode;
	/// <summary>
	/// Starts at 1 rather than 0, so when NextFloatTextTime is below 1 the first queued text
	/// appears on the next frame; later texts wait the full interval after the reset to 0.
	/// </summary>
	private float __time_tick0 = 1f;
	//位于活动中阶ui上的进阶增益Tip
	private GameObject goUpRankRevenue;
	private Text txtUpRankCommonRevenue;
	private Text txtUpRankCommonRevenueNext;
	private Text txtUpRankUnCommonRevenue;
	/// <summary>
	/// Five before/after stat pairs in fixed order (MaxHp, PhysAtk, MagicAtk, PhysDef, MagicDef):
	/// ValueBefore is set on the upgrade click, ValueNow in OpenUpgradeSuccessWin.
	/// </summary>
	private HeroUpgradeSuccessBiz.PromoteProperty[] promotePropertyArray;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		__Btn_RankPreview     = UGUITool.GetChildControl<UnityEngine.UI.Button>(this.gameObject, "Go_RunePromote/Go_Rune/Btn_RuneRankInfo");
		__Btn_Active_Break    = UGUITool.GetChildControl<UnityEngine.UI.Button>(this.gameObject, "Go_RunePromote/Go_Rune/Btn_ActiveBreak");
        __Active_Break        = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_RunePromote/Go_Rune/Btn_ActiveBreak/Text");

		for (int i = 0; i < 6; i++)
		{
			string name = string.Format("Go_RunePromote/Go_Rune/Img_Ring_{0}", i);
			imgRinglist.Add(UGUITool.GetChildControl<UnityEngine.UI.Image>(this.gameObject, name));
		}
		for (byte i = 0 ; i < 6; i++)
		{
			__RuneSlot[i] = new RuneSlot(this.gameObject, i, imgRinglist);
		}

        //增益
		goUpRankRevenue         = transform.Find("Go_RunePromote/Go_Advance").gameObject;
		txtUpRankCommonRevenue  = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Advance/Go_AdvanceEffect/Txt_CommonEffect");
		txtUpRankCommonRevenueNext = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Advance/Go_AdvanceEffect/Txt_CommonEffect/Txt_Bonus");
		txtUpRankUnCommonRevenue = UGUITool.GetChildControl<Text>(gameObject, "Go_RunePromote/Go_Advance/Go_AdvanceEffect/Txt_UnCommonEffect");
	}
	/// <summary>
	/// Message handler that plays the ring-change effect only on slots whose rune id is nonzero,
	/// i.e. slots holding a rune.
	/// </summary>
	public void PlayEffectCircleChang(params object[]_objs)
	{
		for (int i = 0; i < 6; i++)
		{
			int runeId = HeroModule.BizRune.GetRuneIdAtSlot(i);
			if(runeId != 0)
			{
				__RuneSlot[i].__RuneSlotRing.EffectCircleChang();
			}
		}
	}
	#endregion

	protected override void OnPreOpen()
    {
		// A fresh array on every open, so values recorded during an earlier open are not carried
		// over.
		promotePropertyArray = new HeroUpgradeSuccessBiz.PromoteProperty[5];
		for (int i = 0; i < promotePropertyArray.Length; i++)
		{
			promotePropertyArray[i] = new HeroUpgradeSuccessBiz.PromoteProperty();
		}
		isPreviewOpened = false;

		__hero         = HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero(),true);
		// Seeds the comparison level so an emission equal to the current rank does not play the
		// promote effect.
		_rankLevel     = __hero.rankLevel.Value;
        base.OnPreOpen();
        ClearRing();

		Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnAddOrDeleteRuneEvent;
		MsgSender.RegisterMsg(SendType.GradualePlayEffectCircleChang,PlayEffectCircleChang);
		WinMsg.RegisterMsg(WinMsgType.SingleRuneInlay,PlayEffectWinType);

        __Btn_Active_Break.onClick.AddListener(OnHeroActiveBreakClicked);
		__Btn_RankPreview.onClick.AddListener(OnPreviewClick);

        // Kept so OnPreClose can dispose it; the rune and rank subscriptions themselves are
        // attached in OnCurrentHeroIdChange.
        __current_hero_id_disposable = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroIdChange);
        RefreshUI();
    }
    /// <summary>
    /// Turns off UI raycasts for the whole animation so nothing can be clicked, plays every slot
    /// effect and the explode effect, broadcasts the circle-change message handled by
    /// PlayEffectCircleChang, empties the rings, waits RuneWinOPenTime, sets the button label,
    /// restores raycasts and finally runs the callback.
    /// </summary>
    private IEnumerator ChangRingEffect(System.Action _callBack)
    {
        UIRootTwoD.Instance.ShutUpRaycaster();
        for (int i = 0; i < 6; i++)
        {
            __RuneSlot[i].PlayEffect();
        }
        MsgSender.SendMsg(SendType.GradualePlayEffectCircleChang);
        Explode = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Active_Break.gameObject,"E_UI_RunePromote_2", 1, true, winInfo.windowType);
        ClearRing();
		yield return new WaitForSeconds(RefGeneral.GetFloatValue("RuneWinOPenTime"));
		if (__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
		{
			__Active_Break.text = GameMessage.GetLang("Max");
		}else
		{
			__Active_Break.text = GameMessage.GetLang("QuickInlay");
		}
		UIRootTwoD  .Instance.OpenRaycaster();
        if (_callBack != null)
        {
            _callBack();
            // Clears only the local parameter; the caller's delegate is untouched.
            _callBack = null;
        }
    }
    private void ClearRing()
    {
        for (int i = 0; i < imgRinglist.Count; i++)
        {
            imgRinglist[i].fillAmount = 0f;
        }
    }
    private void OnCurrentHeroIdChange(int _hero_id)
    {
        // The old hero object and the window's subscriptions are released before new ones are
        // added, so handlers bound to the previous hero stop firing.
        __hero.DisposeAll();
        __hero         = HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero(), true);
        _rankLevel     = __hero.rankLevel.Value;
        DisposeSubscribe();
        // ObserveReplace fires only when an existing element is replaced, i.e. when a slot's rune
        // id changes.
        this.subscribe.Add(__hero.runes     .ObserveReplace().Subscribe(x => { OnHeroRunesChanged(x); }));
        this.subscribe.Add(__hero.rankLevel .Subscribe(x => { OnHeroRankLevelChanged(x); }));
        ClearRing();
        for (int i = 0; i < 6; i++)
        {
            __RuneSlot[i].RefreshUI(false,false);
        }
        RefreshUI();
    }
    private void OnHeroRankLevelChanged(int _level)
    {
        // These max-rank checks read the stored _rankLevel, which is updated only at the end of
        // this method, while the tip below is drawn with the incoming _level.
        __Btn_Active_Break.interactable = !(_rankLevel == RefGeneral.GetIntValue("MaxHeroRankLevel"));
		if(_rankLevel == RefGeneral.GetIntValue("MaxHeroRankLevel"))
		{
			__Active_Break.text = GameMessage.GetLang("Max");
            if (Graduale != null)
            {
                Graduale.SetActive(false);
            }
		}
		DrawHeroPropmotePropertyTip(_level, __hero.id);

        // Equal levels end here; a real change sends the Show animation message, starts the ring
        // effect that ends in the success window, hides the upgrade effect and stores the new
        // level.
        if (_rankLevel == _level) { return; }
        MsgSender.SendMsg(SendType.GradualePlayAnimation, "Show");
        StartCoroutine(ChangRingEffect(OpenUpgradeSuccessWin));
        if(Graduale != null)
        {
            Graduale.SetActive(false);
        }
        _rankLevel = _level;
    }
    private void OnHeroRunesChanged(UniRx.CollectionReplaceEvent<int> _evt)
    {
        if(HeroModule.BizHero.IsCanUpgradeRank())
        {
            __Active_Break.text = GameMessage.GetLang("PromoteElevation");
        }
        //添加Message
        if (__do_one_key_inlay) 
        {
            List<ActorPropertyType> keys = new List<ActorPropertyType>(__type_2_value.Keys);
            for (int i = 0; i < keys.Count; i++) 
            {
                string temp = string.Format("{0} +{1}",GameMessage.GetLang(keys[i].ToString()),__type_2_value[keys[i]]);
                __show_tip_msgs.Add(temp);
            }
            __type_2_value.Clear();
            return;
        }
        // Single-rune path: a removal (new id 0) or an unchanged id adds nothing; otherwise one
        // text is queued per attribute of the new rune.
        if (_evt.NewValue != _evt.OldValue && _evt.NewValue != 0)
        {
            RefRune refdata = RefRune.GetRefData(_evt.NewValue);
            for (int i = 0; i < refdata.AttributeValue.Count; i++)
            {
                __show_tip_msgs.Add(string.Format("{0} +{1}", GameMessage.GetLang(refdata.AttributeType[i].ToString()), refdata.AttributeValue[i]));
            }
        }
    }
    protected override void Update()
    {
        base.Update();
        // __do_one_key_inlay is cleared only once the queue is empty, so while texts remain, rune
        // replace events keep taking the one-key path.
        if (__show_tip_msgs.Count > 0)
        {
            __time_tick0 += Time.deltaTime;
            if (__time_tick0 > RefGeneral.GetFloatValue("NextFloatTextTime"))
            {
                ShowTipMessage(__show_tip_msgs[0]);
                __show_tip_msgs.RemoveAt(0);
                __time_tick0 = 0f;
                if (__show_tip_msgs.Count == 0)
                {
                    __do_one_key_inlay = false;
                }
            }
        }
        else
        {
            // Idle state resets the timer to 1 so the next batch starts like the first.
            __time_tick0 = 1f;
        }
    }
    private void ShowTipMessage(string _content)
    {
        // Looks the show point up by scene path on every call.
        Transform tran = GameObject.Find("HeroExhibition/ShowPoint").transform;
        GameMessage.NotifyMessage(_content, tran.position, 3, CameraManager.HeroExhibitiomCamera);
    }

	void OnPreviewClick()
	{
		// isPreviewOpened only tracks this button's own toggling and is reset to false on each
		// open.
		if(!isPreviewOpened)
		{
			Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradePreviewWin");
		}
		else
		{
			Singleton<UIWindowController>.Instance.CloseWindow("HeroUpgradePreviewWin");
		}
		isPreviewOpened = !isPreviewOpened;
	}

    protected override void OnPreClose()
    {
        // Reverses every registration made in OnPreOpen, closes the preview window and releases
        // slot effects and subscriptions.
        base.OnPreClose();
		if(Explode != null)
		{
			Explode.SetActive(false);
		}
        Singleton<ItemManager>.Instance.ItemStackChangeEvent    -= OnAddOrDeleteRuneEvent;
		MsgSender.UnregisterMsg(SendType.GradualePlayEffectCircleChang,PlayEffectCircleChang);
		WinMsg.UnregisterMsg(WinMsgType.SingleRuneInlay,PlayEffectWinType);
		__Btn_RankPreview      .onClick.RemoveAllListeners();
		__Btn_Active_Break.onClick.RemoveAllListeners();
		Singleton<UIWindowController>.Instance.CloseWindow("HeroUpgradePreviewWin");
		
		for (int i = 0; i < 6; i++)
		{
			// GameObject.Destroy is deferred to the end of the frame, so childCount stays stable
			// while this loop runs.
			for (int j = 0; j < imgRinglist[i].gameObject.transform.childCount; j++)
			{
				GameObject e = imgRinglist[i].gameObject.transform.GetChild(j).gameObject;
				GameObject.Destroy(e);
			}
			if (__RuneSlot[i].EffectRun != null)
			{
				Singleton<SFXPlay>.Instance.Stop(__RuneSlot[i].__Btn_Rune.gameObject);
			}
			__RuneSlot[i].DoDestroy();
		}
		
        __hero.DisposeAll();
        if (__current_hero_id_disposable != null)
        {
            __current_hero_id_disposable.Dispose();
        }
    }
    /// <summary>
    /// 点击"进阶激活"按钮触发
    /// </summary>
    private void OnHeroActiveBreakClicked()
    {
        // At max rank the button is disabled and the click does nothing more.
        __Btn_Active_Break.interactable = !(__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"));
        if (__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel")) { return; }
        // Upgrade path: before-values are recorded first, since HeroUpgradeRank changes the stats
        // that OpenUpgradeSuccessWin later reads as ValueNow.
        if (HeroModule.BizHero.IsCanUpgradeRank())
        {
			promotePropertyArray[0].Type		= ActorPropertyType.MaxHp;
			promotePropertyArray[0].ValueBefore = HeroModule.BizHero.GetProperty(ActorPropertyType.MaxHp);
			promotePropertyArray[1].Type		= ActorPropertyType.PhysAtk;
			promotePropertyArray[1].ValueBefore = HeroModule.BizHero.GetProperty(ActorPropertyType.PhysAtk);
			promotePropertyArray[2].Type		= ActorPropertyType.MagicAtk;
			promotePropertyArray[2].ValueBefore = HeroModule.BizHero.GetProperty(ActorPropertyType.MagicAtk);
			promotePropertyArray[3].Type		= ActorPropertyType.PhysDef;
			promotePropertyArray[3].ValueBefore = HeroModule.BizHero.GetProperty(ActorPropertyType.PhysDef);
			promotePropertyArray[4].Type		= ActorPropertyType.MagicDef;
			promotePropertyArray[4].ValueBefore = HeroModule.BizHero.GetProperty(ActorPropertyType.MagicDef);

			HeroModule.BizHero.HeroUpgradeRank();
            for (int i = 0; i < 6; i++)
            {
                __RuneSlot[i].IsAllChane = true;
            }
        }
        else
        {
            // One-key path: for each empty slot i, the rune required by the current rank at
            // RuneID[i] is checked.
            RefRankInfo refData = RefRankInfo.GetRefData(__hero.id, __hero.rankLevel.Value);
            int totalMomey = 0;
            canAddRuneIds.Clear();
            int red = 0;
            for (int i = 0; i < refData.RuneID.Count; i++)
            {
                if (HeroModule.BizRune.GetRuneIdAtSlot(i) == 0) 
                {
                    // A missing rune is queued only if HasRune and IsRuneCanInlay both pass, but
                    // its compose gold cost is added to totalMomey either way; a rune already held
                    // is queued directly.
                    if (HeroModule.BizRune.GetRuneCountById(refData.RuneID[i]) == 0)
                    {
                        if (HeroModule.BizRune.HasRune(refData.RuneID[i], 1) && HeroModule.BizRune.IsRuneCanInlay(refData.RuneID[i]))
                        {
                            canAddRuneIds.Add(refData.RuneID[i]);
                        }
                        totalMomey += HeroModule.BizRune.CalculateComposeMomey(refData.RuneID[i], 1);
                    }
                    else
                    {
                        canAddRuneIds.Add(refData.RuneID[i]);
                    }
                    // red counts empty slots whose required rune can be inlaid.
                    if (HeroModule.BizRune.IsRuneCanInlay(refData.RuneID[i])) 
                    {
                        red++;
                    }
                }
            }
            // Checks run in order: no inlayable rune, then nothing queued, then too little gold;
            // each shows a tip and stops.
            if (red == 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("RuneHeroLack"), 200f);
                return;
            }
            if (canAddRuneIds.Count == 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ThereAreNotAnyRuneToInlay"), 200f);
                return;
            }
            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < totalMomey)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GoldLack"), 200f);
                return;
            }
            // PlayEffectCallBack receives the inlay result.
            HeroModule.BizHero.HeroOneKeyInlay(PlayEffectCallBack);
       }
    }

    /// <summary>
    /// 打开升阶成功界面
    /// </summary>
    void OpenUpgradeSuccessWin()
    {
		int actorId = HeroModule.BizHero.GetCurrentHero();
		var hero= HeroModule.BizHero.GetBoHero(actorId, true);
		promotePropertyArray[0].ValueNow	= HeroModule.BizHero.GetProperty(ActorPropertyType.MaxHp);
		promotePropertyArray[1].ValueNow	= HeroModule.BizHero.GetProperty(ActorPropertyType.PhysAtk);
		promotePropertyArray[2].ValueNow	= HeroModule.BizHero.GetProperty(ActorPropertyType.MagicAtk);
		promotePropertyArray[3].ValueNow	= HeroModule.BizHero.GetProperty(ActorPropertyType.PhysDef);
		promotePropertyArray[4].ValueNow	= HeroModule.BizHero.GetProperty(ActorPropertyType.MagicDef);

		HeroUpgradeSuccessBiz bizSuccess;

		// The rank has already risen, so rankLevel - 1 selects the rank just completed.
		RefRankInfo refDataRankInfo			= RefRankInfo.GetRefData(actorId, hero.rankLevel.Value-1);
		HeroUpgradeSuccessBiz.PromoteProperty			thirdLevelPropertyInfo;
		thirdLevelPropertyInfo = new HeroUpgradeSuccessBiz.PromoteProperty();
		// Only the first uncommon attribute is reported; its before value is derived, e.g. now 150
		// with UnCommonAttributeValue 30 gives before 120. Without one, a default PromoteProperty
		// is passed.
		if(refDataRankInfo.UnCommonAttributeType.Count > 0)
		{
			thirdLevelPropertyInfo.Type			= refDataRankInfo.UnCommonAttributeType[0];
			thirdLevelPropertyInfo.ValueNow		= HeroModule.BizHero.GetProperty(thirdLevelPropertyInfo.Type);
			thirdLevelPropertyInfo.ValueBefore  = thirdLevelPropertyInfo.ValueNow - refDataRankInfo.UnCommonAttributeValue;

			bizSuccess							= new HeroUpgradeSuccessBiz(actorId, UpgradeSuccessType.RankLevel, promotePropertyArray, thirdLevelPropertyInfo);
		}
		else
		{
			bizSuccess							= new HeroUpgradeSuccessBiz(actorId, UpgradeSuccessType.RankLevel, promotePropertyArray, thirdLevelPropertyInfo);
		}
        Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradeSuccessWin", bizSuccess);

    }
    /// <summary>
    /// Three states: max rank (disabled, Max label, effect hidden), upgrade possible (effect shown,
    /// PromoteElevation), otherwise QuickInlay with the effect hidden.
    /// </summary>
    private void RefreshUI()
    {
        __Btn_Active_Break.interactable = !(__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"));
        if (__hero.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            __Active_Break.text = GameMessage.GetLang("Max");
            if (Graduale != null)
            {
                Graduale.SetActive(false);
            }
            return;
        }
        if (HeroModule.BizHero.IsCanUpgradeRank())
        {
            if (Graduale == null)
            {
                Graduale = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Active_Break.gameObject, "E_UI_RunePromote_6", 1, true, winInfo.windowType);
            }
            else
            {
                Graduale.SetActive(true);
            }
            __Active_Break.text = GameMessage.GetLang("PromoteElevation");
        }
        else
        {
            if (Graduale != null)
            {
                Graduale.SetActive(false);
            }
            __Active_Break.text = GameMessage.GetLang("QuickInlay");
        }
    }

    void PlayEffectCallBack(bool _isOK)
    {
        // The button state changes only on success, but the property totals below are built in
        // either case.
        if (_isOK)
        {
            if (HeroModule.BizHero.IsCanUpgradeRank())
            {
                if (Graduale == null)
                {
                    Graduale = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Active_Break.gameObject, "E_UI_RunePromote_6", 1, true, winInfo.windowType);
                }
                else
                {
                    Graduale.SetActive(true);
                }
                __Active_Break.text = GameMessage.GetLang("PromoteElevation");
            }
            else
            {
                if (Graduale != null)
                {
                    Graduale.SetActive(false);
                }
                __Active_Break.text = GameMessage.GetLang("QuickInlay");
            }
        }
        __type_2_value.Clear();
        // Sums every attribute of the queued runes per property type; setting __do_one_key_inlay
        // makes the next rune replace event turn these sums into tip texts.
        for (int i = 0; i < canAddRuneIds.Count; i++)
        {
            RefRune refData = RefRune.GetRefData(canAddRuneIds[i]);
            for (int j = 0; j < refData.AttributeType.Count; j++)
            {
                if (!__type_2_value.ContainsKey(refData.AttributeType[j]))
                {
                    __type_2_value.Add(refData.AttributeType[j], refData.AttributeValue[j]);
                }
                else
                {
                    __type_2_value[refData.AttributeType[j]] += refData.AttributeValue[j];
                }
            }
        }
        __do_one_key_inlay = true;
    }
    
    /// <summary>
    /// A single-rune inlay message reuses the one-key callback as a success.
    /// </summary>
    void PlayEffectWinType(params object[]_objs)
    {
        PlayEffectCallBack(true);
    }
    void OnAddOrDeleteRuneEvent(ItemStack _item)
    {
        // Only rune or rune shard stack changes can alter what the button offers, so other items
        // are ignored.
        if (_item.Item.UniformRefdata.ItemType == ItemType.Rune ||
            _item.Item.UniformRefdata.ItemType == ItemType.RuneShard)
        {
            RefreshUI();
        }
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        imgRinglist.Clear();
        for (int i = 0; i < 5; i++)
        {
            __RuneSlot[i].DoDestroy();
        }
    }

	/// <summary>
	/// Fills the bonus tip for the given rank: the common bonus text, the next-rank increment and
	/// the uncommon attribute line.
	/// </summary>
	void DrawHeroPropmotePropertyTip(int _rankLevel, int _actorId)
	{
		RefRankInfo refData = RefRankInfo.GetRefData(_actorId, _rankLevel);

		StringBuilder uncommonSb = null;
		List<ActorPropertyType> list = null;
		int percent = 0;
		// Adds up AdvanceAttributePercentage for ranks 0 to _rankLevel - 1 and scales by 0.01;
		// ranks giving 150 and 250 total 400, shown as "4.00".
		for (int i = 0; i < _rankLevel; i++)
		{
			percent += RefRankInfo.GetRefData(_actorId, i).AdvanceAttributePercentage;
		}
		txtUpRankCommonRevenue.text = string.Format(GameMessage.GetLang("RunePromoteSecondLevelPropertyTip"), (percent * 0.01f).ToString("f2"));
		// The next-rank increment is hidden at max rank or when this rank adds no percentage.
		if(_rankLevel >= RefGeneral.GetIntValue("MaxHeroRankLevel") || refData.AdvanceAttributePercentage <= 0)
		{
			txtUpRankCommonRevenueNext.gameObject.SetActive(false);
		}
		else
		{
			txtUpRankCommonRevenueNext.gameObject.SetActive(true);
			txtUpRankCommonRevenueNext.text = "+" + (refData.AdvanceAttributePercentage * 0.01f).ToString("f2") + "%";
		}


		if (refData.UnCommonAttributeType.Count > 0)
		{
			txtUpRankUnCommonRevenue.gameObject.SetActive(true);
			uncommonSb = new StringBuilder();
			list = refData.UnCommonAttributeType;
			for (int i = 0; i < list.Count; i++)
			{
				uncommonSb.Append(GameMessage.GetLang(list[i].ToString()));
				uncommonSb.Append('、');
			}
			// Drops the trailing separator; safe because Count > 0 guarantees at least one append.
			uncommonSb.Remove(uncommonSb.Length - 1, 1);

			// The uncommon value is scaled by 0.01 and rounded to an integer for display.
			txtUpRankUnCommonRevenue.text = string.Format(GameMessage.GetLang("RunePromoteThirdLevelPropertyTip"), uncommonSb, Mathf.RoundToInt(refData.UnCommonAttributeValue * 0.01f));
		}
		else
		{
			txtUpRankUnCommonRevenue.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the max-rank text in the bonus panel and hides the uncommon line.
	/// </summary>
	void ShowHeroPropmoteFull()
	{
		goUpRankRevenue.SetActive(true);
		txtUpRankCommonRevenue.gameObject.SetActive(true);
		txtUpRankUnCommonRevenue.gameObject.SetActive(false);
		txtUpRankCommonRevenue.text = GameMessage.GetLang("HeroGetToMaxRankLevel");
	}

	//window var
	private System.IDisposable __current_hero_id_disposable      = null;
	/// <summary>
	/// Rune ids chosen for the last one-key inlay, written by OnHeroActiveBreakClicked and read by
	/// PlayEffectCallBack.
	/// </summary>
	private List<int>   canAddRuneIds                     = new List<int>();
	private bool isPreviewOpened;
	/// <summary>
	/// True from a one-key callback until the floating-text queue is fully shown.
	/// </summary>
	private bool __do_one_key_inlay                       = false;
}
