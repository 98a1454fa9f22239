/*
 * Top-level trial selection window holding six TrialModeControl entries for trial types 1 through
 * 6. AddSubscribe builds a TrialModeSelectionBiz and passes its trial list to every entry, and an
 * entry calls back into OpenTrialMode when clicked. While open, the window turns off input on the
 * home camera and world map. It refreshes each entry's remaining count when a rush-success message
 * arrives.
 */
using UnityEngine.UI;
using UniRx;

public class TrialsSelectionWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Back;

    private Button Btn_Description;

    private TrialModeSelectionBiz biz;

    private TrialModeControl[] trialModeArray = new TrialModeControl[6];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Back = UGUITool.GetChildControl<Button>(base.gameObject, "Go_TrialsSelection/Btn_Back");
        Btn_Description = UGUITool.GetChildControl<Button>(base.gameObject, "Go_TrialsSelection/Btn_Description");
        for (int i = 0; i < trialModeArray.Length; i++)
        {
            // Adds the control component, where missing, to Go_Trials0 through Go_Trials5 under
            // the trials list.
            trialModeArray[i] =
                UGUITool.AddMissingComponent<TrialModeControl>(
                    base.transform.Find(
                        string.Format("Go_TrialsSelection/Go_Mask/Go_TrialsList/Go_Trials{0}", i)));
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Input on the scene behind the window is turned off here and turned back on in
        // OnPreClose.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Btn_Description.onClick.AddListener(Btn_Description_OnClick);
        // The handler is registered on open and unregistered on close, so rush results refresh
        // entries only while the window is open.
        MsgSender.RegisterMsg(SendType.TrialRushSuccess, OnTrialRushSuccess);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Back.onClick.RemoveAllListeners();
        Btn_Description.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.TrialRushSuccess, OnTrialRushSuccess);
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = true;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = new TrialModeSelectionBiz();
        for (int i = 0; i < trialModeArray.Length; i++)
        {
            // Slot i shows the reference data with id i + 1, so slot 0 is type 1 and slot 5 is
            // type 6; all six share one list snapshot from the biz.
            trialModeArray[i].Init(RefTrialType.GetRefdata(i + 1), this, biz.trialClientList);
        }
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Btn_Back_OnClick();
            return true;
        }

        return false;
    }

    private void Btn_Back_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Back.gameObject, 0.5f);
        Singleton<UIWindowController>.Instance.CloseWindow("TrialsSelectionWin");
        // After closing, the windows that belong to the current main stage area are reopened; for
        // any area not listed here, this window simply closes.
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
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
        }
    }

    private void Btn_Description_OnClick()
    {
    }

    public void OpenTrialMode(ETrialType _type)
    {
        biz.OpenTrialMode(_type);
    }

    /// <summary>
    /// Each entry re-reads the model's list itself, and locked or inactive entries ignore the
    /// refresh.
    /// </summary>
    private void OnTrialRushSuccess(params object[] _objs)
    {
        for (int i = 0; i < trialModeArray.Length; i++)
        {
            trialModeArray[i].RefreshTimes();
        }
    }
}
