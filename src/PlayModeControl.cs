/*
 * Drives one mode card in the selection carousel. Awake caches the card's child widgets by name.
 * Init, called from PlayModeSelectionWin.OnPreOpen, stores the mode row and the window, and shows
 * the red dot according to the window's CheckRedPoingt. On enable and every frame,
 * CheckCenterOffset projects the card into viewport space and enlarges it as it nears the
 * horizontal centre. It also publishes isCentre and offset_x, which the window reads to toggle its
 * arrows and to pick neighbours.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayModeControl : MonoBehaviour, IPointerClickHandler {

	#region Feild

	// 游戏模式图片
	private Image Img_TrialBg;
	// 游戏模式名称文本
	private Text Txt_TrialsName;
	// 游戏模式精英锁定文本
	private Text Txt_LockCondition;
	// 游戏模式红点图片
	private Image Img_RedPoint;
	// 游戏模式点击进入文本
	private Text Txt_ClicktoEnter;
	// 游戏模式锁定蒙版图片
	private Image Img_LockMask;
	// 游戏模式锁定图片
	private Image Img_Lock;

	// 游戏Control的position
	private Vector3 pos;
	// 便于脚本对GameObject的定位
	public bool isCentre = false;
	// 是否需要显示红点
	public bool isShowRedPoint = false;
	// 和滚动条中心点 的偏差
	public float offset_x = 0;
	// 是否解锁
	private bool isUnlock;
	private PlayModeSelectionWin parent;
	private RefGamePlay data;

	private float scaleValue;
	#endregion

	#region MonoBehavior

	private void Awake()
	{
		Img_TrialBg = UGUITool.GetChildControl<Image>(gameObject, "Img_TrialBg");
		Txt_TrialsName = UGUITool.GetChildControl<Text>(gameObject, "Txt_TrialsName");
		Txt_LockCondition = UGUITool.GetChildControl<Text>(gameObject, "Txt_LockCondition");
		Img_RedPoint = UGUITool.GetChildControl<Image>(gameObject, "Img_RedPoint");
		Txt_ClicktoEnter = UGUITool.GetChildControl<Text>(gameObject, "Txt_ClicktoEnter");
		Img_Lock = UGUITool.GetChildControl<Image>(gameObject, "Img_Lock");
		Img_LockMask = UGUITool.GetChildControl<Image>(gameObject, "Img_LockMask");
	}

	private void OnEnable()
	{
		CheckCenterOffset();
	}

	private void Update()
	{
		CheckCenterOffset();
	}

	#endregion

	#region public Function

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="_data">About 游戏模式 数据.</param>
	/// <param name="_parent">About 挂载控件对象.</param>
	public void Init(RefGamePlay _data, PlayModeSelectionWin _parent)
	{
		parent = _parent;
		data = _data;

		// The red-dot decision goes through the window to PlayModeSelectionBiz, so the window's
		// biz must already exist when Init runs.
		isShowRedPoint = _parent.CheckRedPoingt(data.type);
		Img_RedPoint.gameObject.SetActive(isShowRedPoint);
	}

	#endregion

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	private void CheckCenterOffset()
	{
		pos = CameraManager.UGUICamera.WorldToViewportPoint(gameObject.transform.position);
		// offset_x holds the raw viewport x, where 0.5 is mid-screen, not a difference from the
		// centre. The window compares it with 0.4 and 0.6.
		offset_x = pos.x;
		// Cards more than 0.2 viewport widths off either edge are skipped, so their scale,
		// isCentre and text keep whatever the last in-range frame left.
		if (pos.x > -0.2f && pos.x < 1.2f)
		{
			// The bonus falls linearly to 0 at 0.1 from the centre. For example, x = 0.45 gives
			// 0.1 - 0.05 = 0.05, so the scale is 1.05. At x = 0.5 the scale is 1.1, and at x ≤ 0.4
			// or x ≥ 0.6 it stays at 1.
			scaleValue = Mathf.Max(0.1f - Mathf.Abs(pos.x - 0.5f), 0);
			gameObject.transform.localScale = new Vector3(1f + scaleValue,1f + scaleValue, 1);
			if (pos.x > 0.4f && pos.x < 0.6f)
			{
				isCentre = true;
				if (isUnlock)
				{
					// 显示进入
					if (!Txt_ClicktoEnter.gameObject.activeInHierarchy)
					{
						Txt_ClicktoEnter.gameObject.SetActive(true);
					}
				}else{
					// 不显示进入
					Txt_ClicktoEnter.gameObject.SetActive(false);
				}
			}
			else
			{
				isCentre = false;
				if (Txt_ClicktoEnter.gameObject.activeInHierarchy)
				{
					Txt_ClicktoEnter.gameObject.SetActive(false);
				}
			}
		}
	}
}
