/*
 * Presents the game modes as a horizontal carousel of PlayModeControl cards that snaps a chosen
 * card under Go_Center. OnInitGUI finds the widgets and attaches a control to each Go_PlayMode
 * child. OnPreOpen creates the biz and initialises every card from RefGamePlay, and OnAfterOpen
 * wires the buttons and the drag-end callback, then jumps to the first card with a red dot.
 * Snapping slides Go_PlayModeList by the gap between a card and Go_Center: drag end picks the
 * nearest card, and the arrows pick the centred card's neighbour. Update drives the arrows from
 * the end cards' state and keeps home camera and world map input off until OnPreClose restores it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class PlayModeSelectionWin : UIBaseWindow {

	private Button Btn_Back;
	private Button Btn_Left;
	private Button Btn_Right;
	private GameObject Go_Center;
	private GameObject Go_PlayModeList;
	private ScrollRectEx scrollrectEx;

	private PlayModeSelectionBiz biz;

	/// <summary>
	/// The length of 6 sets both the child names Go_PlayMode0 to Go_PlayMode5 and the RefGamePlay
	/// ids 1 to 6 used in OnPreOpen.
	/// </summary>
	private PlayModeControl[] playModeArray = new PlayModeControl[6];
	
	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_PlayModeSelection/Btn_Back");
		Btn_Left = UGUITool.GetChildControl<Button>(gameObject, "Go_PlayModeSelection/Btn_Left");
		Btn_Right = UGUITool.GetChildControl<Button>(gameObject, "Go_PlayModeSelection/Btn_Right");
		Go_Center = transform.Find("Go_PlayModeSelection/Go_Center").gameObject;
		Go_PlayModeList = transform.Find("Go_PlayModeSelection/Go_Mask/Go_PlayModeList").gameObject;
		scrollrectEx = UGUITool.GetChildControl<ScrollRectEx>(gameObject, "Go_PlayModeSelection/Go_Mask");

		for (int i = 0; i < playModeArray.Length; ++i)
		{
			playModeArray[i] = UGUITool.AddMissingComponent<PlayModeControl>(transform.Find("Go_PlayModeSelection/Go_Mask/Go_PlayModeList/Go_PlayMode" + i));
		}
	}

	protected override void OnPreOpen()
	{
		// The biz is created before the Init loop because each Init calls CheckRedPoingt, which
		// forwards to biz.
		biz = new PlayModeSelectionBiz();
		base.OnPreOpen();

		for (int i = 0; i < playModeArray.Length; ++i)
		{
			// Card i shows RefGamePlay row i + 1, so child order must follow the row order.
			playModeArray[i].Init(RefGamePlay.GetRefData(i + 1),this);
		}

		// 禁用相机和摄像头的拖动缩进操作
		HomeCameraMgr.Instance.IsAcceptOperation = false;
		WorldMapEnviroMgr.Instance.IsAcceptOperation = false;
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();

		// 设置回调
		Btn_Back.onClick.AddListener(Btn_Back_OnClick);
		Btn_Left.onClick.AddListener(Btn_Left_OnClick);
		Btn_Right.onClick.AddListener(Btn_Right_OnClick);
		scrollrectEx.RegisterDragEndCallBack(OnEndDrag);
		StartCoroutine("Co_StarMoveToCenter");
	}

	private IEnumerator Co_StarMoveToCenter()
	{
		// 等一针， 保证Control更新
		yield return null;
		// If no card has a red dot, index stays 0 and the first card is centred.
		int index = 0;
		for (int i = 0; i < playModeArray.Length; ++i)
		{
			if (playModeArray[i].isShowRedPoint)
			{
				index = i;
				break;
			}
		}
		Vector3 pos = playModeArray[index].gameObject.transform.position;
		float offset_x = pos.x - Go_Center.transform.position.x;
		// This is an instant jump, unlike the animated Co_MoveToCenter. The list moves left by the
		// card's distance from Go_Center.
		Go_PlayModeList.transform.position = new Vector3(Go_PlayModeList.transform.position.x - offset_x, Go_PlayModeList.transform.position.y, Go_PlayModeList.transform.position.z);
	}

	protected override void OnPreClose()
	{
		base.OnPreClose();

		// The buttons are emptied here because OnAfterOpen adds the listeners again on every open;
		// without this, clicks would fire once per past opening.
		Btn_Back.onClick.RemoveAllListeners();
		Btn_Left.onClick.RemoveAllListeners();
		Btn_Right.onClick.RemoveAllListeners();

		HomeCameraMgr.Instance.IsAcceptOperation = true;
		WorldMapEnviroMgr.Instance.IsAcceptOperation = true;
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
	}

	protected override void Update()
	{
		// The left arrow hides while the first card is centred. It reappears only once that card's
		// viewport x drops below 0.4, that is, once it has moved left of the centre band and an
		// earlier card is reachable.
		if (playModeArray[0] != null && playModeArray[0].isCentre)
		{
			if (Btn_Left.gameObject.activeInHierarchy)
			{
				Btn_Left.gameObject.SetActive(false);
			}
		}
		else if (playModeArray[0] != null && !playModeArray[0].isCentre)
		{
			if (!Btn_Left.gameObject.activeInHierarchy &&playModeArray[0].offset_x < 0.4f)
			{
				Btn_Left.gameObject.SetActive(true);
			}
		}

		// The right arrow follows the same pattern: it hides while the last card is centred and
		// returns once that card sits right of 0.6.
		if (playModeArray[playModeArray.Length - 1] != null && playModeArray[playModeArray.Length - 1].isCentre)
		{
			if (Btn_Right.gameObject.activeInHierarchy)
			{
				Btn_Right.gameObject.SetActive(false);
			}
		}
		else if (playModeArray[playModeArray.Length - 1] != null && !playModeArray[playModeArray.Length - 1].isCentre)
		{
			if (!Btn_Right.gameObject.activeInHierarchy && playModeArray[playModeArray.Length - 1].offset_x > 0.6f)
			{
				Btn_Right.gameObject.SetActive(true);
			}
		}

		// 禁用相机和摄像头的拖动缩进操作
		if (HomeCameraMgr.Instance.IsAcceptOperation)
		{
			HomeCameraMgr.Instance.IsAcceptOperation = false;
		}

		if (WorldMapEnviroMgr.Instance.IsAcceptOperation)
		{
			WorldMapEnviroMgr.Instance.IsAcceptOperation = false;
		}
	}

	private void Btn_Back_OnClick()
	{
		UGUITool.IgnoreRaycast(Btn_Back.gameObject, 0.5f);

		Singleton<UIWindowController>.Instance.CloseWindow("PlayModeSelectionWin",true);
		// The windows reopened behind this one depend on the current main stage area. An area not
		// listed opens nothing.
		switch (MainStageAreaConverter.CurrentMainStageArea)
		{
			case MainStageAreaType.ChapterMap:
				Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
				Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
				break;
			case MainStageAreaType.AirShip:
				Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
				Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
				break;
			case MainStageAreaType.WorldMap:
				Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
				break;
			case MainStageAreaType.UGCOverLook:
				Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
				break;
		}
	}

	void Btn_Left_OnClick()
	{
		UGUITool.IgnoreRaycast(Btn_Left.gameObject, 0.5f);
		// The click does nothing if no card is flagged centred, as between cards, or if the first
		// card is already centred.
		for (int i = 0; i < playModeArray.Length; ++i)
		{
			if (playModeArray[i].isCentre)
			{
				if (i - 1 >= 0)
				{
					DoMoveToCenter(playModeArray[i - 1]);
				}
				break;
			}
		}
	}

	void Btn_Right_OnClick()
	{
		UGUITool.IgnoreRaycast(Btn_Right.gameObject, 0.5f);
		for (int i = 0; i < playModeArray.Length; ++i)
		{
			if (playModeArray[i].isCentre)
			{
				if (i + 1 < playModeArray.Length)
				{
					DoMoveToCenter(playModeArray[i + 1]);
				}
				break;
			}
		}
	}

	/// <summary>
	/// 拖拽结束 move to center
	/// </summary>
	public void OnEndDrag()
	{
		// A drag ending anywhere snaps to whichever card is closest to Go_Center.
		DoMoveToCenter(FineMinDistanceObj());
	}

	private PlayModeControl FineMinDistanceObj()
	{
		PlayModeControl result = null;
		// 10000 acts as a starting "infinitely far" distance. Because the comparison is strict, a
		// tie keeps the earlier card.
		float distance = 10000f;
		float tmp;
		for (int i = 0; i < playModeArray.Length; ++i)
		{
			Vector3 pos = playModeArray[i].gameObject.transform.position;
			tmp = Math.Abs(pos.x - Go_Center.transform.position.x);
			if (distance > tmp)
			{
				distance = tmp;
				result = playModeArray[i];
			}
		}
		return result;
	}

	public void DoMoveToCenter(PlayModeControl _obj)
	{
		if(_obj == null)
		{
			return;
		}
		float offset_x;
		Vector3 pos = _obj.gameObject.transform.position;
		offset_x = pos.x - Go_Center.transform.position.x;
		// Stopping the running snap first means a new target replaces it rather than two
		// coroutines moving the list at once.
		StopCoroutine("Co_MoveToCenter");
		StartCoroutine("Co_MoveToCenter", offset_x);

	}

	/// <summary>
	/// The timer counts down from 0.3 s, so t = time/0.3 falls from about 1 to 0 or below.
	/// Mathf.Lerp clamps t, so the last frame lands exactly on to. For example, with from = 0 and
	/// an offset of 100, to is -100 and at time 0.15 the list is at -50.
	/// </summary>
	private IEnumerator Co_MoveToCenter(float _offset_x)
	{
		float time = 0.3f;
		float from = Go_PlayModeList.transform.position.x;
		float to = Go_PlayModeList.transform.position.x - _offset_x;
		while (time >= 0)
		{
			time -= Time.deltaTime;
			Go_PlayModeList.transform.position = new Vector3(Mathf.Lerp(to, from, time / 0.3f), Go_PlayModeList.transform.position.y, Go_PlayModeList.transform.position.z);
			yield return null;
		}
	}

	public void OpenPlayMode(PlayModeType _type)
	{
		biz.OpenPlayMode(_type);
	}

	public bool CheckRedPoingt(PlayModeType _type)
	{
		return biz.CheckRedPoingt(_type);
	}
}
