/*
 * Shows the chapter star-reward window: a star counter with a receive button, a horizontally
 * scrolled strip of per-stage reward entries, and a pop-up chest preview of up to three items.
 * Opening fetches the biz, scrolls the strip to the current chapter, blocks world-map input and
 * fills everything through RefreshUI. Closing hides the preview, drops the button listeners and
 * restores world-map input. Claiming checks stars and backpack space before the biz sends the
 * request, and a successful reply refreshes the screen. The refdata field set by RefreshUI is read
 * by both the receive check and the chest preview, so RefreshUI must run before either button is
 * used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class StageStarRewardWin : UIBaseWindow,IEscapeClickHandler
{   
	#region
	private Button Btn_Back;
	private Button Btn_Chest;
	private Button Btn_Receive;
	private Text Txt_Num;
	private GameObject Go_RewardPreview;
	/// <summary>
	/// Three preview slots; SetChestPreview never shows more items than this length.
	/// </summary>
	private GameObject[] Go_RewardArr = new GameObject[3];


	private ImageEffect IE_Btn_Receive;
	private RectTransform rect;

	private Button Btn_Bg;

	private StageStarRewardCtr[] stageStarRewardCtrArr;
	private GameObject Go_StageSelect;
	private StageStarRewardBiz biz;
	/// <summary>
	/// Record for the next star threshold, set by RefreshUI; it holds the star target and the
	/// reward item and count lists.
	/// </summary>
	private RefchallengeStarReward refdata;

	private ScrollRect scrollView;
	/// <summary>
	/// Pixel step between stage entries in the strip, measured once in OnInitGUI.
	/// </summary>
	float width ;
	#endregion
	bool IEscapeClickHandler.OnEscapeClick()
	{
		Btn_Back_OnClick ();
		return true;
	}
	protected override void OnInitGUI ()
    {
        base.OnInitGUI ();
		Btn_Back     = UGUITool.GetChildControl<Button>(gameObject,"Go_StageStarReward/Btn_Back");
		Btn_Chest    = UGUITool.GetChildControl<Button>(gameObject,"Go_StageStarReward/Go_Reward/Btn_Chest");
		Btn_Receive  = UGUITool.GetChildControl<Button>(gameObject,"Go_StageStarReward/Go_Reward/Btn_Receive");
		Txt_Num      = UGUITool.GetChildControl<Text>  (gameObject,"Go_StageStarReward/Go_Reward/Go_Star/Txt_Num");
		Go_RewardPreview = transform.Find("Go_StageStarReward/Go_RewardPreview").gameObject;
		Go_StageSelect = transform.Find("Go_StageStarReward/Go_Mask/Go_StageSelect").gameObject;
		IE_Btn_Receive = UGUITool.AddMissingComponent<ImageEffect>(Btn_Receive);
		rect           = UGUITool.GetChildControl<RectTransform>(gameObject,"Go_StageStarReward/Go_Mask/Go_StageSelect");
		Btn_Bg         = UGUITool.GetChildControl<Button>(Go_RewardPreview,"Btn_Bg");
		scrollView    = UGUITool.GetChildControl<ScrollRect>(gameObject,"Go_StageStarReward/Go_Mask");
		var firstChild = scrollView.transform.GetChild (0).GetComponent<RectTransform>();
        // One step is the first entry's width plus the layout spacing, e.g. 280 wide with 20
        // spacing gives 300.
        width = firstChild.rect.width + rect.GetComponent<HorizontalLayoutGroup> ().spacing;

		for (int j = 0; j < Go_RewardArr.Length; j++) {
			Go_RewardArr [j] = transform.Find(string.Format("Go_StageStarReward/Go_RewardPreview/Go_List/Go_Reward{0}",j)).gameObject;
		}
    }
	protected override void OnPreOpen ()
    {
		biz = windowBiz as StageStarRewardBiz;
        base.OnPreOpen();

        var chapterModel=Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // The content is shifted left by the chapter offset times entry width; chapter 1 gives 0,
        // chapter 3 with width 300 gives -600 pixels.
        scrollView.content.anchoredPosition = new Vector2(-(chapterModel.GetCurChapterId().Value - 1)* width, scrollView.content.anchoredPosition.y);

		// World-map input stays off while this window is open; OnAfterClose turns it back on.
		SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = false;

		RefreshUI ();

	}
	protected override void OnAfterOpen ()
    {
        base.OnAfterOpen();
		// Listeners are added on each open and all removed in OnPreClose, so reopening does not
		// stack duplicate handlers.
		Btn_Back.onClick.AddListener (Btn_Back_OnClick);
		Btn_Receive.onClick.AddListener (Btn_Receive_OnClick);
		Btn_Chest.onClick.AddListener (Btn_Chest_OnClick);
		Btn_Bg.onClick.AddListener (Btn_Bg_OnClick);
	}
	protected override void OnPreClose ()
    {
        base.OnPreClose();
		Go_RewardPreview.SetActive (false);
		Btn_Back.onClick.RemoveAllListeners ();
		Btn_Chest.onClick.RemoveAllListeners ();
		Btn_Receive.onClick.RemoveAllListeners ();
		Btn_Bg.onClick.RemoveAllListeners ();

	}
	protected override void OnAfterClose ()
    {
        base.OnAfterClose();
		SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = true;
	}
	protected override void AddSubscribe ()
    {
        base.AddSubscribe();
	}
	#region ClickHandler
	private void Btn_Back_OnClick()
	{
		// Raycasts on the back button are ignored for half a second before the window closes and
		// the chapter map and main windows open.
		UGUITool.IgnoreRaycast (Btn_Back.gameObject, 0.5f);
		Singleton<UIWindowController>.Instance.CloseWindow ("StageStarRewardWin",true);
        Singleton<UIWindowController>.Instance.OpenWindow ("ChapterMapWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
    }
	public void Btn_Chest_OnClick()
	{
		//Preview
		SetChestPreview (refdata.reward, refdata.quanlity);

		Go_RewardPreview.SetActive (true);
	}
	public void Btn_Bg_OnClick()
	{
		Go_RewardPreview.SetActive (false);
	}
	private void Btn_Receive_OnClick()
	{
		UGUITool.IgnoreRaycast (Btn_Receive.gameObject, 0.5f);
		// Checks run in order: enough stars, then backpack room. The request is sent only when
		// both pass, and each failure shows a one-second tip instead.
		if (biz.totalStar < refdata.stars) {
			GameMessage.TipsMessage (GameMessage.GetLang ("StageRewardStarNeedMore"),200,1.0f);
			return;
		}
		if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit()) 
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips") ,200,1.0f);
			return;
		}
		biz.SendGetStarReward (SendGetStarRewardCallBack);

	}
	#endregion

	#region InitData
	private void SendGetStarRewardCallBack(bool _isOk)
	{
		// A failed reply leaves the screen as it was.
		if (_isOk) {
			RefreshUI ();
		}
	}
	private void RefreshUI()
	{
		//StageStarReard
		refdata = RefchallengeStarReward.GetRefData (RefchallengeStarReward.GetRefData(biz.stageStarRewardFlag).nextStar);
		Txt_Num.text = string.Format ("{0}/{1}", biz.totalStar, refdata.stars);
		// The button turns active only when the total reaches the target and is above zero, so a
		// target of 0 with 0 stars stays gray.
		if (biz.totalStar >= refdata.stars&&biz.totalStar>0) {
			IE_Btn_Receive.EndGray();
			Txt_Num.color = Color.green;
		}
		else {
			IE_Btn_Receive.BeginGray();
			Txt_Num.color = Color.white;
		}
			

		//Stage
		var dataCount = biz.stageStarRewardDataList.Count;
		// Entries come from the existing children of Go_StageSelect; children beyond the data
		// count are hidden, and data beyond the child count is not shown.
		for(int i=0;i<Go_StageSelect.transform.childCount;i++)
		{
			if (i < dataCount) {
				Go_StageSelect.transform.GetChild (i).gameObject.SetActive (true);
				var starRewardCtr = UGUITool.AddMissingComponent<StageStarRewardCtr>(Go_StageSelect.transform.GetChild(i));
				// Child i is filled from entry i + 1 and given this window, so the controller can
				// call back into it.
				starRewardCtr.Init (biz.stageStarRewardDataList [i + 1], this);
			} else {
				Go_StageSelect.transform.GetChild (i).gameObject.SetActive (false);
			}
		}



	}
	private void SetChestPreview(List<int> _itemIdlist, List<int> _quanlitylist)
	{
		// Slot k is shown only when the item list has an element k; the quantity list is read at
		// the same index, so it must be at least as long for the shown slots.
		for (int k = 0; k < Go_RewardArr.Length; k++) {

			if (k < _itemIdlist.Count) {
				Go_RewardArr [k].SetActive (true);
				SetReward (Go_RewardArr [k], _itemIdlist[k], _quanlitylist[k]);
			} else {
				Go_RewardArr [k].SetActive (false);
			}
		}
	}
	private void SetReward(GameObject _go,int _itemId, int _quantity)
	{
		var img_itembg    = UGUITool.GetChildControl<Image>(_go, "Img_ItemBg");
		var img_itemicon  = UGUITool.GetChildControl<Image>(_go, "Img_ItemIcon");
		var img_itemframe = UGUITool.GetChildControl<Image>(_go, "Img_ItemFrame");
		var txt_quantity  = UGUITool.GetChildControl<Text> (_go, "Txt_ItemNum");

		var refdata = RefUniformItem.GetRefdata (_itemId);
		RefIcon.SetSprite (img_itembg, string.Format ("equipQualityBG_{0}", refdata.Quality));
		RefIcon.SetSprite (img_itemicon, refdata.Icon);
		// Only Normal and Shard items get a frame sprite; any other frame type keeps whatever
		// frame the slot showed before.
		switch ((ItemFrameType)refdata.FrameType) {
		case ItemFrameType.Normal:
			RefIcon.SetSprite (img_itemframe, string.Format ("equipQualityFrame_{0}", refdata.Quality));
			break;
		case ItemFrameType.Shard:
			RefIcon.SetSprite (img_itemframe, string.Format ("shardQualityFrame_{0}", refdata.Quality));
			break;
		}
		txt_quantity.text = _quantity.ToString ();
	}
	#endregion

	#region ChapterStarReward
	/// <summary>
	/// Forwards a chapter reward request to the biz; the callback receives the success flag.
	/// </summary>
	public void SendGetChapterReward(int _chapterid, ChapterLevelType _type,Action<bool> _callBack)
	{
		biz.SendGetChapterStarReward (_chapterid, _type, _callBack);
	}
	/// <summary>
	/// Unlike Btn_Chest_OnClick, this preview shows the lists given by the caller rather than
	/// refdata.
	/// </summary>
	public void ShowChapterChestReward(List<int> _itemIdlist, List<int> _quanlitylist)
	{
		SetChestPreview (_itemIdlist, _quanlitylist);
		Go_RewardPreview.SetActive (true);
	}
	#endregion
}
