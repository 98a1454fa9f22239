/*
 * Lists candidate heroes for a building station and summarises what stationing the selected ones
 * would yield. AddSubscribe fetches the biz and builds the list, growing a pool of candidate
 * controllers from a prefab as needed. OnAfterOpen hooks the biz's hero-count event to RefreshUI,
 * so the totals, time and rewards update whenever the selection changes, and OnPreClose unhooks
 * it. The ensure button and Escape both just close the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class StationCandidateListWin : UIBaseWindow,IEscapeClickHandler
{
	private ScrollRect heroListScrollRect;
	private GridLayoutGroup gridContainer;
	private Image imgPrimaryAttr;
	private Text txtPrimaryAttrSum;
	private Text txtSelectedHero;
	private Text txtStationTime;
	private GameObject goPoint;
	private Text txtPoint;
	private Text txtPointLimitTip;
	private Image imgCurrencyId;
	private Text txtCurrencyNum;
	private Text txtRandomReward;
	private Button btnEnsure;

	private BuildingStationBiz biz;
	/// <summary>
	/// Pool of instantiated candidate entries; it only grows, and unused entries are hidden rather
	/// than destroyed.
	/// </summary>
	private List<StationCandidateController> candidateCtrlList = new List<StationCandidateController>();

	#region UIBegvin
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

		imgPrimaryAttr = UGUITool.GetChildControl<Image>(gameObject, "Go_Info/Go_Stats/Txt_Num/Img_HeroType");
		txtPrimaryAttrSum = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_Stats/Txt_Num");
		txtSelectedHero = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_Hero/Txt_Num");
		txtStationTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Panel/Go_Reward/Txt_Static");
		goPoint = transform.Find("Go_Panel/Go_Reward/Go_Point").gameObject;
		txtPoint = UGUITool.GetChildControl<Text>(gameObject, "Go_Panel/Go_Reward/Go_Point/Txt_Num");
		txtPointLimitTip = UGUITool.GetChildControl<Text>(gameObject, "Go_Panel/Txt_PointLimit");
		imgCurrencyId = UGUITool.GetChildControl<Image>(gameObject, "Go_Panel/Go_Reward/Go_Resource/Img_ResourceType");
		txtCurrencyNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Panel/Go_Reward/Go_Resource/Txt_Num");
		txtRandomReward = UGUITool.GetChildControl<Text>(gameObject, "Go_Panel/Go_Reward/Go_RandomReward/Txt_Num");
		heroListScrollRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_Panel/Panel_HeroList");
		gridContainer = UGUITool.GetChildControl<GridLayoutGroup>(gameObject, "Go_Panel/Panel_HeroList/Hero_Container");
		btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Btn_Garrison");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
	}
	protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
		btnEnsure.onClick.AddListener (BtnEnsure_OnClick);
		// Subscribed on each open and removed in OnPreClose, so selection changes refresh the
		// totals without stacking handlers.
		biz.StationHeroesCountChangeEvent += RefreshUI;

	}
	protected override void AddSubscribe()
	{
        base.AddSubscribe();
		// The biz is taken here and InitWindowInfo runs straight after, since it reads the biz's
		// candidate pool.
		biz = windowBiz as BuildingStationBiz;
		InitWindowInfo ();
	}
	protected override void OnPreClose()
    {
        base.OnPreClose();
		btnEnsure.onClick.RemoveAllListeners ();
		biz.StationHeroesCountChangeEvent -= RefreshUI;

	}
	#endregion

	#region  UI element events
	private void BtnEnsure_OnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow (GetType().Name, true);
	}
	#endregion

	#region InitData
	private void InitWindowInfo()
	{
		// Resets the list to its top while keeping the horizontal position.
		heroListScrollRect.normalizedPosition = new Vector2(heroListScrollRect.normalizedPosition.x, 1f);

		var showingDataList = biz.SortedCandidatePool;
		if (showingDataList != null && showingDataList.Count > 0) {
			// Example: 5 candidates and 3 controllers loads 2 more; a later pool of 2 shows the
			// first two and hides the other three.
			if (showingDataList.Count > candidateCtrlList.Count) {
				LoadCtrl (showingDataList.Count - candidateCtrlList.Count);
			}
			for (int i = 0;i < candidateCtrlList.Count; ++i) {
				if (i < showingDataList.Count) {
					candidateCtrlList [i].gameObject.SetActive (true);
					candidateCtrlList [i].StartUp (showingDataList [i], biz);
				} else {
					candidateCtrlList [i].gameObject.SetActive (false);
				}
			}
		}

		RefreshUI ();
	}
	private void LoadCtrl(int _count)
	{
		if (_count > 0) {
			var prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab ("StationCandidate", false, true);
			for (int j = 0;j < _count;++j) {
				var item = UnityEngine.Object.Instantiate (prefab) as GameObject;
				// Each new entry is parented to the grid at zero local position, no rotation and
				// unit scale, so the grid layout places it.
				item.transform.SetParentEx (gridContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);
				var ctr = item.GetComponent<StationCandidateController> ();
				candidateCtrlList.Add (ctr);
			}
		}
	}
	#endregion

	#region RefreshUI
	private void RefreshUI()
	{
		// Con uses a differently named sprite; a value outside these four leaves the previous
		// icon.
		switch (biz.buildingInfo.HeroProperty) {
		case PrimaryAttrType.Str:
			RefIcon.SetSprite (imgPrimaryAttr, "Icon_Str");
			break;
		case PrimaryAttrType.Dex:
			RefIcon.SetSprite (imgPrimaryAttr, "Icon_Dex");
			break;
		case PrimaryAttrType.Int:
			RefIcon.SetSprite (imgPrimaryAttr, "Icon_Int");
			break;
		case PrimaryAttrType.Con:
			RefIcon.SetSprite (imgPrimaryAttr, "Icon_Attribute_Manual");
			break;
		}

		txtPrimaryAttrSum.text = biz.QueryStationCandidatePrimeAttributeSum ().ToString ();
		txtSelectedHero.text = StringUtil.StringBuild (biz.selectedHeroCount, "/", biz.stationSlotCount);
		txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS ((int)biz.stationTime);

		var currencyReward = biz.QueryCurrencyReward ();
		var currencyRefData = RefUniformItem.GetRefdata (currencyReward.Id);
		RefIcon.SetSprite (imgCurrencyId, currencyRefData.Icon);
		txtCurrencyNum.text = currencyReward.Count.ToString ();

		// The random reward range depends on the selected hero count and station type; with no
		// heroes selected it reads 0~0 without a table lookup.
		if (biz.selectedHeroCount > 0) {
			var randomRewardRefData = RefBuildingRandomRewardConfig.GetRefdata (biz.selectedHeroCount, (int)biz.stationType);
			txtRandomReward.text = StringUtil.StringBuild (randomRewardRefData.rewardMin, "~", randomRewardRefData.rewardMax);
		} else {
			txtRandomReward.text = StringUtil.StringBuild (0, "~", 0);
		}


		var pointRewardActual = biz.QueryActualPointReward ();
		// When heroes are selected but the actual point reward is zero or less, the limit tip
		// replaces the point value. Otherwise the value is shown green when it reaches the
		// theoretical reward and yellow when below, e.g. 80 of 100 is yellow.
		if (biz.selectedHeroCount > 0 && pointRewardActual <= 0) {
			goPoint.SetActive (false);
			txtPointLimitTip.gameObject.SetActive (true);
		}else {
			goPoint.SetActive (true);
			txtPointLimitTip.gameObject.SetActive (false);
			txtPoint.text = pointRewardActual.ToString ();
			var pointRewardTheoretical = biz.QueryTheoreticalPointReward ();
			txtPoint.color = pointRewardActual >= pointRewardTheoretical ? Constant.CatColorGreen : Constant.CatColorYellow;
		}
	}
	#endregion

	#region Escape Interface
	public bool OnEscapeClick()
	{
		// Escape is handled, returning true, only while the window is fully open; in other states
		// it returns false.
		if (windowState == WindowState.Opened) {
			Singleton<UIWindowController>.Instance.CloseWindow (GetType().Name, true);
			return true;
		}
		return false;
	}
	#endregion
}
