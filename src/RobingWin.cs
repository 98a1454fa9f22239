/*
 * Shows a list of robbing records with a confirm button: the controls are found once at init, and
 * the list is filled from the window's RobBiz when opening finishes. The confirm button and Escape
 * both close the window by its type name.
 */
using UnityEngine;
using UnityEngine.UI;

public class RobingWin : UIBaseWindow,IEscapeClickHandler
{

	private	Text title;
	private Text eneryText;
	private Button okBtn;
	private RobingScrollView listView;
	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();
		var robingEndControll = transform.Find ("Go_RobRecord").gameObject;
		title = UGUITool.GetChildControl<Text> (robingEndControll,"Txt_Title");
		eneryText = UGUITool.GetChildControl<Text> (robingEndControll,"Go_ConfirmLayout/Go_Vigor/Txt_Num");
		okBtn = UGUITool.GetChildControl<Button>(robingEndControll,"Go_ConfirmLayout/Btn_Confirm");
		listView = UGUITool.GetChildControl<RobingScrollView> (gameObject,"Go_RobRecord/Go_RecordList");
	}
	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();
		// The listener is removed again in OnAfterClose, so reopening the window does not stack
		// duplicate click handlers.
		okBtn.onClick.AddListener (OnOkBtnClick);
		listView.RefreshContent (winBiz, winBiz.robingRecordModel);
	}
    RobBiz winBiz;
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;
    }
	protected override void OnAfterClose ()
	{
		base.OnAfterClose ();
		okBtn.onClick.RemoveAllListeners ();
	}
	private void OnOkBtnClick(){
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }
    public bool OnEscapeClick()
    {
        OnOkBtnClick();
        return true;
    }
}
