using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A guide's step: its text over the screen. A tap anywhere on it goes to the running guide, which
/// decides what comes next.
/// </summary>
public class NewbieGuideWin : UIBaseWindow
{
	private Text Txt_Content;
	private Button Btn_Bg;

    #region method

	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		Txt_Content = UGUITool.GetChildControl<Text>(gameObject, "Go_NewbieGuide/Txt_Content");
		Btn_Bg = UGUITool.GetChildControl<Button>(gameObject, "Btn_Bg");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
		Txt_Content.text = (windowBiz as NoviceGuideBiz).content;
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		Btn_Bg.onClick.AddListener(Btn_Bg_OnClick);
	}

	protected override void OnPreClose()
	{
		base.OnPreClose();
		Btn_Bg.onClick.RemoveAllListeners();
	}

	private void Btn_Bg_OnClick()
	{
		Singleton<GameGuideManager>.Instance.OnClickEvent(gameObject);
	}

    #endregion
}
