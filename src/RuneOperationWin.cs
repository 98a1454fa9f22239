/*
 * Shows a rune's details and, depending on the static RuneId and OperationType set before opening,
 * lets the player inlay it into the selected rune slot, close the window, or open a side panel for
 * composing it from materials. On open, a tree of RelationQueueItem nodes is built from the rune's
 * material recipe and its root is pushed into the static CurrentSelectRune. The subscription on
 * that property redraws the right panel with either the material icons and gold cost or, for
 * shards and runes without materials, a sorted list of acquisition sources. The compose button
 * either composes the current node or, while the source list shows, steps back up the tree and
 * finally slides the panels closed. Item stack changes can move the selection up the tree, and any
 * real change to the hero's rune slots closes the window.
 */
using static HeroModule;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class RuneOperationWin : UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// RuneId and OperationType are static and read in OnPreOpen and OnInfoBtnClicked, so they must
    /// be set before the window opens.
    /// </summary>
    public static int RuneId;
    public static RuneOperationType OperationType;
    /// <summary>
    /// Set in OnPreOpen; its level is compared with NeedLevel, and AddSubscribe subscribes to its
    /// runes collection.
    /// </summary>
    private BoHero __Hero = null;

    private List<UnityEngine.UI.Text> __attributes = new List<Text>();
    /// <summary>
    /// Icons for the current node's materials (mid) and for its path from the root (top); both are
    /// destroyed and rebuilt on each redraw and on close.
    /// </summary>
    private List<UIRune> __mid_uirunes = new List<UIRune>();
    private List<UIRune> __top_uirunes = new List<UIRune>();
    /// <summary>
    /// Holds Go_1 to Go_3 under the compose root; only the entry matching the material count is
    /// shown.
    /// </summary>
    private GameObject[] __mis_lines = new GameObject[3];

    private GameObject __root_info;
    private Image __info_rune_Bg;
    private Image __info_rune_icon;
    private Image __info_rune_quality;
    private Button __info_btn_ok;
    private Text __info_btn_txt;
    private RectTransform __info_attribute_container;
    private Text __info_tip;
	private Text __info_rune_count;

    private GameObject __root_right_ui;
    private Text __comp_rune_name;
    private Image __comp_rune_icon;
    private Image __comp_rune_quality;
    private Text __comp_cost;
    private Button __comp_btn_ok;
    private Text __comp_btn_txt;
    private RectTransform __comp_mid_group_root;
    private RectTransform __comp_top_group_root;
	private GameObject __root_compose;

	/// <summary>
	/// Grid holding the acquisition list; its active state tells OnBtnComposeClick whether to
	/// compose or to act as back.
	/// </summary>
	private GameObject __root_acquiring;
	private List<AcquiringItem> __item_list= new List<AcquiringItem>();
    /// <summary>
    /// Holds the tree node currently shown in the right panel; setting it drives
    /// OnCurrentComposeRuneChanged through the subscription in AddSubscribe.
    /// </summary>
    public static ReactiveProperty<RelationQueueItem> CurrentSelectRune = new ReactiveProperty<RelationQueueItem>();
    private List<RelationQueueItem> __relation_list = new List<RelationQueueItem>();
	private Text __info_rune_name;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
		__root_info = transform.Find("Img_RuneInfo").gameObject;
        __root_right_ui = transform.Find("Img_Right_Bg").gameObject;
        __root_compose = transform.Find("Img_Right_Bg/Img_Compose").gameObject;
		__root_acquiring = transform.Find("Img_Right_Bg/Go_ListView/Go_Grid").gameObject;
        __info_rune_name = UGUITool.GetChildControl<Text>(__root_info,"Txt_RuneName");
        __info_rune_Bg = UGUITool.GetChildControl<Image>(__root_info,"Img_Rune_Bg/Img_Rune_Bg");
        __info_rune_icon = UGUITool.GetChildControl<Image>(__root_info,"Img_Rune_Bg/Img_Rune");
        __info_rune_quality = UGUITool.GetChildControl<Image>(__root_info,"Img_Rune_Bg/Img_Quailty");
        __info_btn_ok = UGUITool.GetChildControl<Button>(__root_info,"Btn_Confirm");
        __info_attribute_container = UGUITool.GetChildControl<RectTransform>(__root_info,"Img_Attribute_Group");
        __info_btn_txt = UGUITool.GetChildControl<Text>(__root_info,"Btn_Confirm/Text");
        __info_tip = UGUITool.GetChildControl<Text>(__root_info, "Txt_Tip/Txt_Lvl");
		__info_rune_count = UGUITool.GetChildControl<Text> (__root_info,"Txt_Num");
        __comp_top_group_root = UGUITool.GetChildControl<RectTransform>(__root_right_ui,"Go_TopGroup");
        __comp_mid_group_root = UGUITool.GetChildControl<RectTransform>(__root_compose,"Img_Mid_BackGround");
        __comp_rune_name = UGUITool.GetChildControl<Text>(__root_right_ui,"Img_Mid_bg/Go_RuneName/Txt_Name");
        __comp_rune_icon = UGUITool.GetChildControl<Image>(__root_compose, "Img_Cur_Bg/Img_Rune");
        __comp_rune_quality = UGUITool.GetChildControl<Image>(__root_compose, "Img_Cur_Bg/Img_Quality");
        __comp_cost = UGUITool.GetChildControl<Text>(__root_compose,"Txt_Cost_Label/Txt_CostValue");
        __comp_btn_ok = UGUITool.GetChildControl<Button>(__root_right_ui,"Btn_Compose");
        __comp_btn_txt = UGUITool.GetChildControl<Text>(__root_right_ui,"Btn_Compose/Text");
        for (int i = 0; i < __mis_lines.Length; i++)
        {
            __mis_lines[i] = __root_compose.transform.Find("Go_"+(i+1)).gameObject;
        }
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        __Hero = HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero(), true);
        // Removed again in OnPreClose, so OnAddRune only runs while the window is open.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnAddRune;

        // The right panel starts hidden; OnInfoBtnClicked shows it and slides it out.
        __root_right_ui.gameObject.SetActive(false);
        __info_btn_ok.onClick.AddListener(OnInfoBtnClicked);
        __comp_btn_ok.onClick.AddListener(OnBtnComposeClick);
        var _rune = RefRune.GetRefData(RuneId);
        var _rune_common = RefUniformItem.GetRefdata(RuneId);

        RefIcon.SetSprite(__info_rune_Bg, string.Format("equipQualityBG_{0}",_rune_common.Quality));
        RefIcon.SetSprite(__info_rune_icon,_rune_common.Icon);
        RefIcon.SetSprite(__info_rune_quality, "equipQualityFrame_"+_rune_common.Quality);
        // Attribute lines left from a previous opening are destroyed before new ones are made, so
        // each opening shows only the current rune's attributes.
        for (int i = __attributes.Count - 1; i >= 0; i--)
        {
            UnityEngineExtends.Destroy(__attributes[i].gameObject);
        }
        __attributes.Clear();
        Text __tmp = null;
		string content;
        // AttributeType and AttributeValue are read in parallel by index, producing one 38-point
        // left-aligned line per attribute.
        for (int i = 0; i < _rune.AttributeType.Count; i++)
        {
            content = RefLanguage.GetLanguage(_rune.AttributeType[i].ToString()).Content + " + "+_rune.AttributeValue[i];
            __tmp = UGUITool.CreateText(__info_attribute_container, content, 38, Color.white);
            __tmp.alignment = TextAnchor.MiddleLeft;
            __attributes.Add(__tmp);
        }
        __info_tip.text = _rune.NeedLevel.ToString();
        // Red when the hero's level is below NeedLevel, for example NeedLevel 30 against level 25.
        __info_tip.color = (_rune.NeedLevel <= __Hero.level.Value) ? Color.white : Color.red;
        __info_rune_name.text = RefLanguage.GetLanguage( _rune_common.Name).Content;

		// A positive owned count uses key 01 with a near-white color, while zero or less uses key
		// 02 in red.
		var count = HeroModule.BizRune.GetRuneCountById (RuneId);
		if (count > 0) 
		{
			__info_rune_count.text = string.Format( GameMessage.GetLang("$Win_RuneOperation_01"),count);
			__info_rune_count.color = new Color (1f, 0.99f, 1f);
		}
		else
		{
			__info_rune_count.text = string.Format( GameMessage.GetLang("$Win_RuneOperation_02"),count);
			__info_rune_count.color = Color.red;
		}
        // The label depends on the mode, the owned count, whether the selected slot is free and
        // whether the rune has materials; OnInfoBtnClicked follows the same branches when pressed.
        if (OperationType == RuneOperationType.Inspect)
        {
			__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_03");
        }
		else if (OperationType == RuneOperationType.Operation)
        {
            // The root gets a parent with id -1, which marks the top of the tree for RefreshTopUI,
            // OnBtnComposeClick and OnAddRune; assigning the root to CurrentSelectRune triggers
            // the right-panel redraw.
            RelationQueueItem __root_query = new RelationQueueItem();
            __root_query.parent = new RelationQueueItem();
            __root_query.parent.id = -1;
            __root_query.id = _rune.ItemID;
            BuildRelationQueue(__root_query);
            CurrentSelectRune.Value = __root_query;
			if (count <= 0) 
			{
				if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0) {
					__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_04");
				} else {
					__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_05");
				}
			}
			else 
			{
				// A slot value of 0 is treated as free, and the label then depends on whether this
				// rune can be inlaid.
				if (HeroModule.BizHero.GetDataHeroRunsSlotInList(__Hero.id, RuneSlot.SelectedRuneIndex)==0)
				{
					if (HeroModule.BizRune.IsRuneCanInlay(RuneId))
					{
						__info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_06");
					}
					else
					{
						__info_btn_txt.text = GameMessage.GetLang("$Win_RuneOperation_03");
					}
				}
				else if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0) 
				{
					__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_04");
				} 
				else 
				{
					__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_05");
				}
			}
        }
		else if (OperationType == RuneOperationType.Preview) 
		{
			RelationQueueItem __root_query = new RelationQueueItem();
			__root_query.parent = new RelationQueueItem();
			__root_query.parent.id = -1;
			__root_query.id = _rune.ItemID;
			BuildRelationQueue(__root_query);
			CurrentSelectRune.Value = __root_query;

			// Owned runes get key 03 and unowned ones key 04, matching OnInfoBtnClicked, which
			// closes for owned runes and opens the compose panel otherwise.
			if (HeroModule.BizRune.GetRuneCountById (RuneId) > 0)
			{
				__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_03");
			} 
			else 
			{
				__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_04");
			}
		}
    }
    public bool OnEscapeClick()
    {
        // Escape closes the window only while it is fully opened; in any other state it returns
        // false and leaves the press unhandled.
        if (this.windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
    private void OnBtnComposeClick()
    {
		// While the acquisition list shows, this button acts as back: it moves the selection to
		// the parent node, or at the root slides both panels to the origin and hides the right
		// panel.
		if (__root_acquiring.activeSelf) 
		{
			if (CurrentSelectRune.Value.parent.id != -1) 
			{
				CurrentSelectRune.Value = CurrentSelectRune.Value.parent;
			} 
			else 
			{
				iTween.MoveTo (__root_info, iTween.Hash(
					"position",new Vector3(0,0,0),
					"time",.5f,
					"islocal",true
					));
				iTween.MoveTo (__root_right_ui, iTween.Hash(
					"position",new Vector3(0,0,0),
					"time",.5f,
					"islocal",true
					));
				__root_right_ui.gameObject.SetActive (false);
			}
			return;
		}
        // Composing checks eligibility first and then gold against CostGold; either failure shows
        // a tip and stops before BizRune.RuneCompose is called.
        var _rune = RefRune.GetRefData(CurrentSelectRune.Value.id);
        if(!HeroModule.BizRune.IsRuneCanCompose(_rune.ItemID))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$Win_RuneOperation_07"), 200, 1);
            return;
        }
		if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < _rune.CostGold) 
		{
			GameMessage.TipsMessage(GameMessage.GetLang("$Win_RuneOperation_08"),200,1);
			return;
		}
        HeroModule.BizRune.RuneCompose(_rune.ItemID);
    }
    private void OnInfoBtnClicked()
    {
        if(OperationType == RuneOperationType.Inspect)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        }
        else if (OperationType == RuneOperationType.Operation)
        {
	        // An owned rune is inlaid only if it can be inlaid and the selected slot is 0; an
	        // owned rune that cannot be inlaid closes the window. An owned, inlayable rune with an
	        // occupied slot, or a rune not owned at all, opens the compose panel.
	        bool openComposePanel = false;
			var count = HeroModule.BizRune.GetRuneCountById (RuneId);
			if (count > 0) {
				if (HeroModule.BizRune.IsRuneCanInlay (RuneId) && HeroModule.BizHero.GetDataHeroRunsSlotInList (__Hero.id, RuneSlot.SelectedRuneIndex) == 0) {
					HeroModule.BizHero.HeroRuneInlay (RuneSlot.SelectedRuneIndex);
					return;
				}

				if (!HeroModule.BizRune.IsRuneCanInlay(RuneId))
				{
					Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
					return;
				}
				openComposePanel = true;
			} else {
				openComposePanel = true;
			}
			if (openComposePanel) {
				if (!__root_right_ui.gameObject.activeSelf) {
					__root_right_ui.gameObject.SetActive (true);
				}
				var _rune = RefRune.GetRefData (RuneId);
				// A rune without materials gets key 09 and hides the compose area; otherwise it
				// gets key 10, with the compose area shown and the acquisition list hidden.
				if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0) {
					__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_09");
					__root_compose.SetActive (false);
				} else {
					__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_10");
					__root_compose.SetActive (true);
					__root_acquiring.SetActive (false);
				}
				__root_right_ui.gameObject.SetActive (true);
				// Both panels slide apart over half a second in local space, the info panel to x
				// -400 and the right panel to x 400; OnBtnComposeClick and OnPreClose bring them
				// back to the origin.
				iTween.MoveTo (__root_info, iTween.Hash(
					"position", new Vector3(-400, 0, 0),
					"time", .5f,
					"islocal", true
				));
				iTween.MoveTo (__root_right_ui, iTween.Hash(
					"position", new Vector3(400, 0, 0),
					"time", .5f,
					"islocal", true
				));

			}
        }
		else if (OperationType == RuneOperationType.Preview) 
		{
			// Preview closes for an owned rune; otherwise it opens the same compose panel as
			// Operation mode.
			if (HeroModule.BizRune.GetRuneCountById (RuneId) > 0) {
				Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
			} else {
				if (!__root_right_ui.gameObject.activeSelf) {
					__root_right_ui.gameObject.SetActive (true);
				}
				var _rune = RefRune.GetRefData (RuneId);
				if (_rune.CostMaterialList == null || _rune.CostMaterialList.Count == 0) {
					__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_09");
					__root_compose.SetActive (false);
				} else {
					__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_10");
					__root_compose.SetActive (true);
					__root_acquiring.SetActive (false);
				}
				__root_right_ui.gameObject.SetActive (true);
				iTween.MoveTo (__root_info, iTween.Hash(
					"position", new Vector3(-400, 0, 0),
					"time", .5f,
					"islocal", true
				));
				iTween.MoveTo (__root_right_ui, iTween.Hash(
					"position", new Vector3(400, 0, 0),
					"time", .5f,
					"islocal", true
				));
			}
		}
    }
	/// <summary>
	/// Rebuilds the acquisition source list for an item: old entries are destroyed and one
	/// AcquiringItem is made per ProduceIdList entry, with the id also written to
	/// StageRushResultWin.targetruneShardId.
	/// </summary>
	private void OpenRuneAcquiringUI(int _item_id)
	{
		var _uitem = RefUniformItem.GetRefdata (_item_id);
		StageRushResultWin.targetruneShardId = _item_id;
		for (int i = 0; i < __item_list.Count; i++) 
		{
			UnityEngineExtends.Destroy (__item_list [i].gameObject);
		}
		__item_list.Clear ();
		RefChallenge _refChallenge;
		for (int i = 0; i < _uitem.ProduceIdList.Count; i++) {
			var _item = RefItemIndex.GetRefData (_uitem.ProduceIdList [i]);
			// Stage sources are resolved through RefChallenge and StageData before the Id_Server
			// check.
			if (_item.type == ItemAcquiringType.stage) {
				_refChallenge = RefChallenge.GetRefdata (_item.id);
				var stagedata = StageData.GetRefData (_refChallenge.stageID);
				if (stagedata.Id_Server == 0) {continue;} // 如果是主线关卡。主线关卡未开启。 不显示
			}
			GameObject __acquiring_item_go = GameObject.Instantiate (Singleton<LocalAssetMgr>.Instance.Load_UIPrefab ("AcquiringItem", false, true)) as GameObject;
			UGUITool.SetParentEx (__root_acquiring.transform, __acquiring_item_go.transform);
			var __item = UGUITool.AddMissingComponent<AcquiringItem> (__acquiring_item_go);
			__item.Initialize (_uitem.ProduceIdList [i]);
			__item_list.Add (__item);
		}
		// Entries are sorted by ascending order, and their sibling indexes are then reset so the
		// layout follows that order; for example, orders 3, 1, 2 end up as 1, 2, 3. Equal orders
		// may swap places, since List.Sort is not stable.
		__item_list.Sort ((a1,a2) => 
			{
				return a1.acquiring_item.order == a2.acquiring_item.order ? 0:(a1.acquiring_item.order < a2.acquiring_item.order ? -1 : 1);
			}
		);
		for (int i = 0; i < __item_list.Count; i++) 
		{
			__item_list[i].transform.SetSiblingIndex(i);
		}
	}
    /// <summary>
    /// Every change of CurrentSelectRune redraws the right panel, and every replacement in the
    /// hero's runes collection may close the window; both subscriptions are kept in subscribe.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(CurrentSelectRune.Subscribe(x =>
        {
            OnCurrentComposeRuneChanged(x);
        }));
        subscribe.Add(__Hero.runes.ObserveReplace().Subscribe(x=>
        {
            OnHeroRuneSlotChanged(x);
        }));
    }
    private void OnHeroRuneSlotChanged(CollectionReplaceEvent<int> evt)
    {
        // Replacing a slot with the same value is ignored; any other replacement closes the
        // window.
        if(evt.NewValue == evt.OldValue)
        { return; }
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void OnCurrentComposeRuneChanged(RelationQueueItem _rune)
    {

        // Null and id 0 are skipped, so an unset selection leaves the panel untouched.
        if(_rune == null || _rune.id==0)
        { return; }
        RefreshTopUI(_rune);
		var _refUniformItem = RefUniformItem.GetRefdata (_rune.id);
		// A shard is a leaf in the tree, so the right panel shows its acquisition sources and the
		// button gets key 09.
		if (_refUniformItem.ItemType == ItemType.RuneShard) {
			__root_compose.SetActive (false);
			__root_acquiring.SetActive (true);
			OpenRuneAcquiringUI (_rune.id);
			__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_09");
			return;
		} 
		// Recorded on StageRushResultWin, like the shard id in OpenRuneAcquiringUI.
		StageRushResultWin.targetRuneId = _refUniformItem.ItemID;
		__root_compose.SetActive (true);
		__root_acquiring.SetActive (false);

		__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_10");
		var _refData = RefRune.GetRefData(_rune.id);
		__comp_rune_name.text = RefLanguage.GetLanguage(_refUniformItem.Name).Content;
        RefIcon.SetSprite(__comp_rune_icon, _refUniformItem.Icon);
        RefIcon.SetSprite(__comp_rune_quality, "equipQualityFrame_" + _refUniformItem.Quality);
        // All three material lines are hidden first, then only Go_n for n materials is shown, so
        // exactly one line layout is visible.
        for (int i = 0; i < __mis_lines.Length; i++)
        {
            __mis_lines[i].SetActive(false);
        }
        if( _refData.CostMaterialList.Count>0)
        {

            __mis_lines[_refData.CostMaterialList.Count - 1].SetActive(true);
            // Material icons are centered on x 0: x = -(n-1)*80 + i*160 at y -100, so one material
            // sits at 0, two at -80 and 80, and three at -160, 0 and 160.
            int __width = 400;
            float __offset = __width / 5f;
            for (int i = 0; i < __mid_uirunes.Count; i++)
            {
                __mid_uirunes[i].DoDestory();
                UnityEngineExtends.Destroy(__mid_uirunes[i].gameObject);
            }
            __mid_uirunes.Clear();
            for (int i = 0; i < _refData.CostMaterialList.Count; i++) 
			{
                var __rune = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UIRune", false, true)) as GameObject;
                UGUITool.SetParentEx(__root_compose.transform, __rune.transform);
                RectTransform __con = __rune.GetComponent<RectTransform>();
                __con.localPosition = new Vector3(-(_refData.CostMaterialList.Count - 1) * __offset + i * 2 * __offset, -100,0);
                UIRune __t = __rune.GetComponent<UIRune>();
                // children[i], CostCountList[i] and CostMaterialList[i] line up because
                // BuildRelationQueue adds children in CostMaterialList order.
                __t.SetComposeMidRune(_rune.children[i], _refData.CostCountList[i],true);
                __rune.SetActive(true);
                __mid_uirunes.Add(__t);
            }
            __comp_cost.text = _refData.CostGold.ToString();
            // The cost shows red when gold falls short of CostGold, the same test that
            // OnBtnComposeClick applies.
            __comp_cost.color = (Singleton<CurrencyMgr>.Instance.GoldCount.Value >= _refData.CostGold) ?Color.white : Color.red;
        }
        else
        {
			// A rune without materials falls back to the acquisition list like a shard, but keeps
			// key 10 on the button.
			__root_compose.SetActive (false);
			__root_acquiring.SetActive (true);
			__comp_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_10");
			OpenRuneAcquiringUI (_rune.id);
        }
    }
    /// <summary>
    /// Builds a breadcrumb of the path from the root to the given node. It walks parent links up to
    /// the node with id -1, reverses the list and rebuilds the top icons, flagging only the last
    /// one. For root A, child B and grandchild C, selecting C collects C, B, A and shows A, B, C
    /// with C flagged.
    /// </summary>
    private void RefreshTopUI(RelationQueueItem _rune)
    {
        List<RelationQueueItem> __top_source = new List<RelationQueueItem>();
        var child = _rune;
        __top_source.Add(child);
        while (child.parent != null && child.parent.id != -1)
        {
            child = child.parent;
            __top_source.Add(child);
        }
        __top_source.Reverse();
        for (int i = 0; i < __top_uirunes.Count; i++)
        {
            __top_uirunes[i].DoDestory();
            UnityEngineExtends.Destroy(__top_uirunes[i].gameObject);
        }
        __top_uirunes.Clear();
        for (int i = 0; i < __top_source.Count; i++)
        {
            var __rune = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UIRune", false, true)) as GameObject;
            UGUITool.SetParentEx(__comp_top_group_root, __rune.transform);
            UIRune __t = __rune.GetComponent<UIRune>();
            __t.SetComposeTopRune(__top_source[i], i == __top_source.Count - 1);
            __rune.SetActive(true);
            __top_uirunes.Add(__t);
        }
    }
    /// <summary>
    /// Recursively expands a node into its materials. Only items of type Rune get children, one per
    /// CostMaterialList entry in order, so shards and other items end the recursion and the tree
    /// depth follows the recipe chain.
    /// </summary>
    private void BuildRelationQueue(RelationQueueItem _parent_queue)
    {
        RefUniformItem __query = RefUniformItem.GetRefdata(_parent_queue.id);
        if (__query.ItemType == ItemType.Rune)
        {
            RefRune __r = RefRune.GetRefData(_parent_queue.id);
            for (int i = 0; i < __r.CostMaterialList.Count; i++)
            {
                RelationQueueItem __temp = new RelationQueueItem();
                __temp.id = __r.CostMaterialList[i];
                __temp.parent = _parent_queue;
                _parent_queue.children.Add(__temp);
                BuildRelationQueue(__temp);
            }
        }
    }
    
    /// <summary>
    /// Undoes OnPreOpen: drops the button listeners, destroys the top and material icons, returns
    /// both panels to the origin from any slide, and detaches the item handler so a closed window
    /// gets no OnAddRune calls.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        __info_btn_ok.onClick.RemoveAllListeners();
        __comp_btn_ok.onClick.RemoveAllListeners();
        for (int i = 0; i < __top_uirunes.Count; i++)
        {
            __top_uirunes[i].DoDestory();
            UnityEngineExtends.Destroy(__top_uirunes[i].gameObject);
        }
        __top_uirunes.Clear();
        for (int i = 0; i < __mid_uirunes.Count; i++)
        {
            __mid_uirunes[i].DoDestory();
            UnityEngineExtends.Destroy(__mid_uirunes[i].gameObject);
        }
        __mid_uirunes.Clear();
		__root_info.transform.localPosition = Vector3.zero;
		__root_right_ui.transform.localPosition = Vector3.zero;
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnAddRune;
    }

    private void OnAddRune(ItemStack _rune)
    {
        // Reacts only to rune and shard stacks. If the item is the rune the hero's rank assigns to
        // the selected slot, the info panel switches to key 06 and shows the new count.
        if (_rune.Item.UniformRefdata.ItemType != ItemType.Rune && _rune.Item.UniformRefdata.ItemType != ItemType.RuneShard)
        { return; }
		RefRankInfo _refRank = RefRankInfo.GetRefData(__Hero.id, __Hero.rankLevel.Value);
		if (_rune.Item.UniformRefdata.ItemID == _refRank.GetRuneID(RuneSlot.SelectedRuneIndex)) 
		{
			__info_btn_txt.text = GameMessage.GetLang ("$Win_RuneOperation_06");
			__info_rune_count.text = string.Format( GameMessage.GetLang("$Win_RuneOperation_01"),_rune.Count);
			__info_rune_count.color = new Color (1f, 0.99f, 1f);
		}
        // If the changed item is a direct child of the current node and its count reaches what the
        // current node's recipe needs, the selection moves up to the current node's parent, unless
        // the current node is the root. Example: if current node B needs 3 of shard S, then when S
        // reaches 3 the selection moves from B to B's parent A.
        int target_item_id = _rune.Item.UniformRefdata.ItemID;
        RelationQueueItem __parent_target = null;
        for (int i = 0; CurrentSelectRune.Value != null && i < CurrentSelectRune.Value.children.Count; i++)
        {
            if(CurrentSelectRune.Value.children[i].id == _rune.Item.UniformRefdata.ItemID)
            { __parent_target = CurrentSelectRune.Value.children[i]; break; }
        }
        if(__parent_target!=null&& __parent_target.parent != null && __parent_target.parent.id != -1)
        {
            var _refdata = RefRune.GetRefData(__parent_target.parent.id);
            for (int i = 0; i < _refdata.CostMaterialList.Count; i++)
            {
                if(_refdata.CostMaterialList[i] == target_item_id && _rune.Count.Value >= _refdata.CostCountList[i])
                {
                    if(CurrentSelectRune.Value.parent != null && CurrentSelectRune.Value.parent.id != -1)
                    {
                        CurrentSelectRune.Value = CurrentSelectRune.Value.parent;
                    }
                    break;
                }
            }
        }
    }
    private void OnDeleteRune(ItemStack _rune)
    {
        if (_rune.Item.UniformRefdata.ItemType != ItemType.Rune && _rune.Item.UniformRefdata.ItemType != ItemType.RuneShard)
        { return; }
    }
}
/// <summary>
/// Chooses how OnPreOpen labels the info button and what OnInfoBtnClicked does. Inspect only
/// closes; Operation can inlay into the selected slot or open the compose panel; Preview closes for
/// an owned rune and otherwise opens the compose panel.
/// </summary>
public enum RuneOperationType
{
    Inspect=0,    
    Operation,    
    Preview,
}
