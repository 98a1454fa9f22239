/*
 * Runs the smelter screen, whose two tabs switch between a recycle child window and a combine
 * child window through the UIWindowController singleton. OnInitGUI finds the controls, and
 * AddSubscribe wires both toggles to one handler before opening the tab chosen by the static
 * default. __prev_toggle_name holds the active tab, so a repeated event for that tab does nothing.
 * Back and escape close both child windows, reopen the windows for the current main stage area,
 * and then close this window.
 */
using UnityEngine;
using DataModel;
using UnityEngine.UI;
using UniRx;

public class SmelterViewWin : UIBaseWindow, IEscapeClickHandler
{
	private Button btnBack;

	private Toggle togRecycle;
	private Toggle togCombine;

	/// <summary>
	/// Static, so a value set before opening carries over to every later opening; InitWin reads it
	/// to pick the first tab.
	/// </summary>
	public static SmelterOpenType smelterDefaultOpenType = SmelterOpenType.CombineWin;

	private string __prev_toggle_name;

	public SmelterViewWin ()
	{
	}

	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		btnBack = UGUITool.GetChildControl<Button> (gameObject, "Go_SmelterView/Btn_Back");

		togRecycle = UGUITool.GetChildControl<Toggle> (gameObject, "Go_SmelterView/Go_Toggle/Go_ToggleGroup/Tog_Recycle");
		togCombine = UGUITool.GetChildControl<Toggle> (gameObject, "Go_SmelterView/Go_Toggle/Go_ToggleGroup/Tog_Combine");
	}

	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();

		// Added on open and removed in OnPreClose, so reopening the window does not stack
		// duplicate click handlers.
		btnBack.onClick.AddListener (this.btnBackOnClick);
	}

	protected override void OnPreClose ()
	{
		base.OnPreClose ();

		btnBack.onClick.RemoveAllListeners ();
	}

	private void OnToggleValueChanged(Toggle _toggle)
	{
		// An event for the tab already shown returns early, so its child window is not opened a
		// second time.
		if (null != __prev_toggle_name && __prev_toggle_name.Equals(_toggle.name)) {
			return;
		}

		UGUITool.IgnoreRaycast(_toggle.gameObject, 0.5f);

		__prev_toggle_name = _toggle.name;

		if (__prev_toggle_name.Equals (togRecycle.name)) {
			DoOpRecycleWin ();
		} else if (__prev_toggle_name.Equals (togCombine.name)) {
			DoOpCombineWin ();
		}
	}

	private void DoOpRecycleWin(){
		RecycleBiz biz = new RecycleBiz ();

		Singleton<UIWindowController>.Instance.OpenWindow (RecycleWin.recycleWinName, biz, null);

		Singleton<UIWindowController>.Instance.CloseWindow ("CombineWin", true);
	}

	private void DoOpCombineWin(){
		Singleton<UIWindowController>.Instance.CloseWindow ("RecycleWin", true);

		CombineBiz biz = new CombineBiz ();
		Singleton<UIWindowController>.Instance.OpenWindow ("CombineWin", biz, null);
	}

	private void btnBackOnClick(){
		Singleton<UIWindowController> .Instance.CloseWindow("RecycleWin", true);

		Singleton<UIWindowController> .Instance.CloseWindow("CombineWin", true);
		// Each stage area reopens its own windows; an area not listed here reopens nothing.
		if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.ChapterMap)
		{
			Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin", null, null);
			Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
		}
		else if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
		{
			Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
			Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
		}
        else if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
        }
			
        Singleton<UIWindowController> .Instance.CloseWindow("SmelterViewWin", true);
	}

	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		subscribe.Add (
			togRecycle.OnValueChangedAsObservable2 ().Subscribe (
				x => {
					OnToggleValueChanged(x);
				}
			)
		);
		subscribe.Add (
			togCombine.OnValueChangedAsObservable2 ().Subscribe (
				x => {
					OnToggleValueChanged(x);
				}
			)
		);

		InitWin();
	}

	private void InitWin(){
		RefFunctionOpen refCombine = RefFunctionOpen.GetRefData ((int)FunctionOpenId.SmeltWin_CompoundCombine);

		// The combine tab is shown only when the team level reaches the required level; for
		// example, level 9 against a need of 10 hides it.
		togCombine.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refCombine.TeamLevelNeed);

		if (smelterDefaultOpenType == SmelterOpenType.CombineWin){
			// The name is recorded before isOn is set, so any value-change event this raises is
			// caught by the early return and the window opens only once.
			__prev_toggle_name = togCombine.name;

			togCombine.isOn = true;

			DoOpCombineWin();

		}else if (smelterDefaultOpenType == SmelterOpenType.RecycleWin){
			__prev_toggle_name = togRecycle.name;

			togRecycle.isOn = true;

			DoOpRecycleWin();

		}
	}

	public bool OnEscapeClick()
	{
		// Escape acts only while this window is fully opened and the UIRootTwoD check passes;
		// otherwise returning false leaves the key unhandled.
		if (this.windowState == UIBaseWindow.WindowState.Opened && SingletonMonoBehaviour<UIRootTwoD>.Instance.IsShutUpRaycaster ())
        {
            btnBackOnClick();
            return (true);
        }
        return (false);
	}
}
