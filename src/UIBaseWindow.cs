/*
 * Base component for UI windows that runs each window through an open and close lifecycle tracked
 * by windowState. DoOpenWindow stores the business object, resets the rect and blocks raycasts in
 * OnPreOpen, activates the object, lets subclasses subscribe, then starts the open animation,
 * whose completion reaches OnAfterOpenAnimation and OnAfterOpen. DoCloseWindow drops
 * subscriptions, runs OnPreClose, then animates back to the original values or goes straight to
 * OnAfterCloseAnimation, which deactivates the object and disposes the business object.
 * Full-screen windows hide the city bubbles and switch off world cameras and input; closing shows
 * bubbles again by stage area.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>

/// Window控制类

/// 关于Window的类型：

/// 1.region(特殊窗口)由主堡的右侧条触发弹出(LeftMargin -> BuildingGroup)3D界面(建筑布局，城墙，主城)；WindowType.Normal, FullScreen == false

/// 2.pop(特殊窗口)由底部弹出(胜利领奖)；WindowType.Modal

/// 3.second(普通二级窗口)部分打开后关闭其他二级窗口；WindowType.Normal, FullScreen == false

/// 4.level(普通窗口)打开所有除region/pop的普通窗口；WindowType.Normal, FullScreen == true

/// 5.tips(漂浮信息)漂浮信息，由角色系统职能发放；WindowType.Tips

/// 窗口打开流程

/// OnPreOpen->PlayOpenAnimation->OnAfterOpenAnimation->OnAfterOpen

/// </summary>

[RequireComponent(typeof(UIWindowInfo))]
[DisallowMultipleComponent]
public class UIBaseWindow : MonoBehaviour
{
    /// <summary>
    /// Opening and Closing gate the completion callbacks: a late open callback arriving after a
    /// close has begun finds Closing and does nothing, and a close callback likewise does nothing
    /// unless the state is Closing.
    /// </summary>
    public enum WindowState
    {
        Closed,
        Opening,
        Opened,
        Closing,
    }

    private UIWindowInfo m_WinInfo;
    /// <summary>

    /// 窗口信息

    /// </summary>

    public UIWindowInfo winInfo {
        // Cached on first read; RequireComponent on the class has Unity add a UIWindowInfo, so
        // GetComponent finds one.
        get {
            return m_WinInfo ?? (m_WinInfo = GetComponent<UIWindowInfo>());
        }
    }

    /// <summary>

    /// 窗口状态

    /// </summary>

    public WindowState windowState { get; private set; }

    private Animator m_Animator;
    protected Animator animator {
        get {
            // Read only by the Custom animation type; GetComponent gives null without an Animator,
            // so Custom windows need one on the same object.
            return m_Animator ?? (m_Animator = GetComponent<Animator>());
        }
    }

    /// <summary>
    /// Click-outside responder, created at most once per window instance and kept across later
    /// opens.
    /// </summary>
    GameObject emptyClose;
    /// <summary>
    /// Duration in seconds for every open and close tween.
    /// </summary>
    private float animTime = 0.4f;   // 窗口动画


    /// <summary>
    /// Business object handed in by DoOpenWindow; disposed and set to null by OnAfterClose or
    /// OnDestroyGUI, whichever runs first, so the other finds null and skips it.
    /// </summary>
    protected CatBizBase windowBiz;

    private RectTransform rectTransform
    {
        get
        {
            // The as-cast yields null on a plain Transform, so OnPreOpen needs the window to sit
            // on a RectTransform.
            return transform as RectTransform;
        }
    }

    #region GUI Function



    protected void Awake()
    {
        // Subclasses put setup in OnInitGUI, since Awake here is not virtual.
        OnInitGUI();
    }

    protected virtual void OnInitGUI() { }

    protected void OnDestroy()
    {
        OnDestroyGUI();
    }

    /// <summary>
    /// Overrides should call this base so subscriptions and the business object are still released
    /// when the window is destroyed without being closed.
    /// </summary>
    protected virtual void OnDestroyGUI()
    {
        DisposeSubscribe();
        if (windowBiz != null)
        {
            windowBiz.Dispose();
            windowBiz = null;
        }
    }

    protected virtual void Update()
    {

    }

    #endregion

    /// <summary>

    /// 打开窗口.ps:父类一定程序上会首先处理这基本信息

    /// </summary>

    public void DoOpenWindow(CatBizBase _windowBiz)
    {
        // Stored before OnPreOpen so subclass hooks already see the business object.
        windowBiz = _windowBiz;
        OnPreOpen();

        // Activated only after OnPreOpen has put the rect at its start position and scale, so the
        // first visible frame shows the start values.
        gameObject.SetActive(true);

        AddSubscribe();

        PlayOpenAnimation();
    }

    /// <summary>

    /// 关闭窗口

    /// </summary>

    /// <param name="_playAnimation">If set to <c>true</c> 播放窗口关闭动画</param>

    public void DoCloseWindow(bool _playAnimation)
    {
        // Subscriptions go first so no event reaches the window during its close hooks or
        // animation.
        DisposeSubscribe();

        OnPreClose();

        if (_playAnimation)
        {
            PlayCloseAnimation();
        }
        else
        {
            // OnAfterCloseAnimation acts only in Closing, so the state is set by hand here;
            // without it a window closed without animation would stay active.
            windowState = WindowState.Closing;
            OnAfterCloseAnimation();
        }
    }

    #region 打开窗口的流程函数

    /// <summary>

    /// 窗口打开前需要初始化一些信息

    /// </summary>

    protected virtual void OnPreOpen()
    {
        //初始化UI Transform属性
        UGUITool.IgnoreRaycast(this.gameObject);
        // Stretch anchors over the whole parent with zero offsets, so the window rect fills its
        // canvas.
        rectTransform.anchorMin = new Vector2(0f, 0f);
        rectTransform.anchorMax = new Vector2(1f, 1f);
        rectTransform.anchoredPosition = new Vector2(0f, 0f);
        rectTransform.sizeDelta = new Vector2(0f, 0f);

        // Start values for the open tween, which moves from these original values to the display
        // values; localPosition is set after anchoredPosition, so this value wins.
        rectTransform.localPosition = winInfo.originalPosition;
        rectTransform.localRotation = Quaternion.identity;
        rectTransform.localScale = winInfo.originalScale;

        if (winInfo.closeOnEmpty)
        {
            AddClickEmptyToCloseEvent();
        }

        // Checked as this window is about to open: if the controller reports any full-screen
        // window, the MainStage ambience is paused and all four bubble groups are hidden; a stage
        // that is not MainStage skips only the sound.
        if (Singleton<UIWindowController>.Instance.IsAnyFullScreenWinActived())
        {
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage != null)
            {
                mainStage.PauseAmbienceSound();
            }
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideChapterBubble();
        }
    }

    /// <summary>
    /// Subclasses add their IDisposable handles to subscribe here; DisposeSubscribe releases them
    /// on close and on destroy.
    /// </summary>
    protected virtual void AddSubscribe()
    {

    }

    /// <summary>

    /// 播放窗口打开动画，如果为None，则直接调用打开后处理

    /// </summary>

    private void PlayOpenAnimation()
    {
        // Set before the switch so the None case, which completes at once, passes the Opening
        // check.
        windowState = WindowState.Opening;
        // iTween calls the oncomplete method by name as a message on this game object, which is
        // how the private OnAfterOpenAnimation is reached.
        switch (winInfo.windowAnimaType)
        {
            case WindowAnimaType.None:
                OnAfterOpenAnimation();
                break;
            case WindowAnimaType.Position:
                iTween.MoveTo(gameObject, iTween.Hash("position", winInfo.displayPosition, "time", animTime, "islocal", true,
                    "oncomplete", "OnAfterOpenAnimation"));
                break;
            case WindowAnimaType.Scale:
                iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.displayScale, "time", animTime,
                    "oncomplete", "OnAfterOpenAnimation"));
                break;
            case WindowAnimaType.Alpha:
                // Alpha is not reset in OnPreOpen, so it is set to the original value here before
                // fading to the display value.
                gameObject.UISetAlpha(winInfo.originalAlpha, true);
                iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.displayAlpha, "time", animTime,
                    "includechildren", true,
                    "oncomplete", "OnAfterOpenAnimation"));
                break;
            case WindowAnimaType.ScaleAndAlpha:
                // Both tweens share animTime; only the colour tween carries oncomplete, so the
                // after-open step runs once.
                iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.displayScale, "time", animTime));
                iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.displayAlpha, "time", animTime,
                    "includechildren", true,
                    "oncomplete", "OnAfterOpenAnimation"));
                break;
            case WindowAnimaType.Custom:
                // This branch registers no completion callback, so the state stays Opening until
                // OnAfterOpenAnimation is invoked by some other means.
                animator.enabled = true;
                animator.Play("Open");
                break;
        }
    }

    private void OnAfterOpenAnimation()
    {
        if (windowState == WindowState.Opening)
        {
            // OnAfterOpen runs before the state becomes Opened, so overrides still read Opening.
            OnAfterOpen();
            windowState = WindowState.Opened;
        }
    }

    protected virtual void OnAfterOpen()
    {
        // Re-enables the raycasts blocked in OnPreOpen, so the window takes input only once fully
        // open.
        UGUITool.AcceptRaycast(this.gameObject);
        if (winInfo.FullScreenWin)
        {
            AfterFullScreenWinOpen(this);
        }
    }

    #endregion

    #region 关闭窗口的流程

    protected virtual void OnPreClose()
    {
        // Input is blocked for the length of the close. Scene restore runs only when the
        // controller reports no full-screen window; AirShip also needs a MainStage that is not
        // observing a building and has finished its city show, and unlisted areas get nothing
        // back.
        UGUITool.IgnoreRaycast(this.gameObject);

        if (!Singleton<UIWindowController>.Instance.IsAnyFullScreenWinActived())
        {
            switch (MainStageAreaConverter.CurrentMainStageArea)
            {
                case MainStageAreaType.AirShip:
                {
                    MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                    if (mainStage != null
                        && !mainStage.IsOberveBuilding
                        && mainStage.IsMainCityShowEnd)
                    {
                        mainStage.PlayAmbienceSound();
                        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
                        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();
                    }
                }
                    break;
                case MainStageAreaType.UGCOverLook:
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowUGCBubble();
                    break;
                case MainStageAreaType.ChapterMap:
                    SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();
                    break;
            }
        }
    }

    protected void DisposeSubscribe()
    {
        // Disposed newest first, then the list is cleared, so a second call finds it empty and
        // does nothing.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    protected List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>

    /// 播放窗口关闭动画，如果为None，则直接调用关闭后处理

    /// </summary>

    private void PlayCloseAnimation()
    {
        // Mirror of the open animation: each tween returns to the original value and completes
        // into OnAfterCloseAnimation; the Alpha case sets no start value, so it fades from the
        // current alpha.
        windowState = WindowState.Closing;
        switch (winInfo.windowAnimaType)
        {
            case WindowAnimaType.None:
                OnAfterCloseAnimation();
                break;
            case WindowAnimaType.Position:
                iTween.MoveTo(gameObject, iTween.Hash("position", winInfo.originalPosition, "time", animTime, "islocal", true,
                    "oncomplete", "OnAfterCloseAnimation"));
                break;
            case WindowAnimaType.Scale:
                iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.originalScale, "time", animTime,
                    "oncomplete", "OnAfterCloseAnimation"));
                break;
            case WindowAnimaType.Alpha:
                iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.originalAlpha, "time", animTime,
                    "includechildren", true,
                    "oncomplete", "OnAfterCloseAnimation"));
                break;
            case WindowAnimaType.ScaleAndAlpha:
                iTween.ScaleTo(gameObject, iTween.Hash("scale", winInfo.originalScale, "time", animTime));
                iTween.ColorTo(gameObject, iTween.Hash("a", winInfo.originalAlpha, "time", animTime,
                    "includechildren", true,
                    "oncomplete", "OnAfterCloseAnimation"));
                break;
            case WindowAnimaType.Custom:
                // As with Open, no completion callback is set for the animator here.
                animator.enabled = true;
                animator.Play("Close");
                break;
        }
    }

    private void OnAfterCloseAnimation()
    {
        if (windowState == WindowState.Closing)
        {
            // State becomes Closed before deactivation and OnAfterClose, so a repeated callback is
            // ignored.
            windowState = WindowState.Closed;
            gameObject.SetActive(false);
            OnAfterClose();
        }
    }

    protected virtual void OnAfterClose()
    {
        // Raycasts are restored while the object is already inactive; OnPreOpen blocks them again
        // on the next open.
        UGUITool.AcceptRaycast(this.gameObject);
        if (windowBiz != null)
        {
            windowBiz.Dispose();
            windowBiz = null;
        }
    }

    #endregion

    #region 通用方法
    private void AddClickEmptyToCloseEvent()
    {
        // Built only once: the prefab is instantiated, given the window's layer, moved under the
        // window and made first sibling, so it draws behind the window's content and receives only
        // clicks that miss it.
        if (emptyClose == null)
        {
            emptyClose = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("WindowEmptyCloseResponser", false, true)) as GameObject;
            emptyClose.layer = gameObject.layer;
            emptyClose.name = "EmptyCloseResponser";
            UGUITool.SwitchParent(transform, emptyClose.transform);
            emptyClose.transform.SetAsFirstSibling();
            UnityEngine.UI.Button emptyCloseBtn = UGUITool.AddMissingComponent<UnityEngine.UI.Button>(emptyClose);
            // Clears any listener carried by the prefab so a click does exactly one thing: close
            // this window.
            emptyCloseBtn.onClick.RemoveAllListeners();
            emptyCloseBtn.onClick.AddListener(CloseWindow);
        }
    }

    public void AddWindowMask(GameObject _mask)
    {
        if (_mask != null)
        {
            _mask.layer = gameObject.layer;
            UGUITool.SwitchParent(transform, _mask.transform);
            _mask.transform.SetAsFirstSibling();
            // MaskAlpha is clamped to 1–255 and scaled to 0–1: 0 becomes 1/255 ≈ 0.004, 128
            // becomes ≈ 0.5, 300 becomes 1. Only the first Image found in the mask, itself
            // included, is tinted.
            int alpha = Mathf.Clamp(winInfo.MaskAlpha, 1, 255);
            UnityEngine.UI.Image image = _mask.GetComponentInChildren<UnityEngine.UI.Image>();
            if (image != null)
            {
                image.color = image.color.SetAlpha(alpha / 255f);
            }
        }
    }

    private void CloseWindow()
    {
        // The controller is given this object's runtime type name and asked to close with
        // animation.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    private void AfterFullScreenWinOpen(UIBaseWindow _window)
    {
        // Any exception is caught and only its message logged, so a missing scene object does not
        // stop the open.
        try
        {
            if (_window == null || !_window.winInfo.FullScreenWin)
                return;

            // Only on a MainStage: world and city cameras, the master light and the red flare
            // light go off, the UI light on, and camera, world map, chapter and building input are
            // disabled.
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage != null)
            {
                if (CameraManager.MainWorldCamera != null)
                {
                    CameraManager.MainWorldCamera.enabled = false;
                }
                if (CameraManager.MainCityCamera != null)
                {
                    CameraManager.MainCityCamera.enabled = false;
                }
                if (mainStage.MasterLight != null)
                {
                    mainStage.MasterLight.enabled = false;
                }
                if (mainStage.UILight != null)
                {
                    mainStage.UILight.enabled = true;
                }
                if (mainStage.FlareRedLight != null)
                {
                    mainStage.FlareRedLight.enabled = false;
                }

                SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = false;
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.isAcceptOperationForChapter = false;
                BuildingController.IsAllBuildingAcceptInput = false;

            }
        }
        catch (Exception ex)
        {
            CatDebugger.LogError(ex.Message);
        }
    }
    #endregion
}
