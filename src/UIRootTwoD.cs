/*
 * Scene singleton for the 2D UI root: cameras, a canvas per layer, raycasters, the event system
 * and five on-screen containers under operationCanvas. Awake finds those containers by child name;
 * the Show and Hide methods toggle them, building names one frame late through coroutines.
 * UIBaseWindow hides the bubbles around full-screen windows and shows them again on close. Each
 * frame, Escape triggers RollBackKeyMgr.RollBack while no guide is running or pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRootTwoD : SingletonMonoBehaviour<UIRootTwoD>
{
    #region variable
    public Camera mCamera;
    public Camera guideCamera;

    /// <summary>

    /// 头顶气泡层，根据 AreaType 不同切换下一层级

    /// </summary>

    public Canvas headUpCanvas1;

    /// <summary>

    /// 测试用头顶气泡层

    /// </summary>

    public Canvas headUpCanvas2;

    public Canvas headUpCanvas3;

    /// <summary>

    /// 主城屏幕点击层

    /// </summary>

    public Canvas operationCanvas;

    /// <summary>

    /// 一级窗口

    /// </summary>

    public Canvas normalCanvas;

    /// <summary>

    /// 特殊窗口 & 弹出一级窗口

    /// </summary>

    public Canvas modalCanvas;

    /// <summary>

    /// 飘字

    /// </summary>

    public Canvas tipsCanvas;

    /// <summary>

    /// 系统窗口小范围显示

    /// </summary>

    public Canvas systemCanvas;

    public Canvas joyStickCanvas;

    /// <summary>

    /// NewGuide

    /// </summary>

    public Canvas newGuideCanvas;
    public GraphicRaycaster operationRaycaster;
    public GraphicRaycaster normalRaycaster;
    public GraphicRaycaster modalRaycaster;

    public GraphicRaycaster tipRaycaster;

    public EventSystem eventSystem;
    #endregion

    #region HE气泡
    /// <summary>
    /// Not serialized because Awake fills these from operationCanvas children.
    /// </summary>
    [System.NonSerialized]
    public GameObject mainCityBubbleContainer;

    [System.NonSerialized]
    public GameObject buildingNameContainer;

    [System.NonSerialized]
    public GameObject ugcCastleBubbleContainer;

    /// <summary>

    /// UGC编辑入口按钮

    /// </summary>

    [System.NonSerialized]
    public GameObject ugcEditOperationContainer;

    [System.NonSerialized]
    public GameObject chapterBubbleContainer;

    #endregion

    #region base function

    protected override void Awake()
    {
        base.Awake();

        // Transform.Find returns null for a missing child, which makes .gameObject throw, so
        // operationCanvas needs children named exactly MainCityBubble, BuildingName, UGCBubble,
        // UGCOperation and ChapterBubble.
        mainCityBubbleContainer = operationCanvas.transform.Find("MainCityBubble").gameObject;
        buildingNameContainer = operationCanvas.transform.Find("BuildingName").gameObject;
        ugcCastleBubbleContainer = operationCanvas.transform.Find("UGCBubble").gameObject;
        ugcEditOperationContainer = operationCanvas.transform.Find("UGCOperation").gameObject;
        chapterBubbleContainer = operationCanvas.transform.Find("ChapterBubble").gameObject;
    }

    #endregion

    #region public function

    /// <summary>

    /// 给窗口做一下统一的挂靠

    /// </summary>

    public void SortWindow(Transform _windowTransform, WindowType _type)
    {
        switch (_type)
        {
            // Same mapping as the 3D root; a type without a case keeps its parent, and SetParent
            // keeps world position.
            case WindowType.Normal:
                _windowTransform.SetParent(normalCanvas.transform);
                break;
            case WindowType.Modal:
                _windowTransform.SetParent(modalCanvas.transform);
                break;

            case WindowType.Tips:
                _windowTransform.SetParent(tipsCanvas.transform);
                break;
            case WindowType.System:
                _windowTransform.SetParent(systemCanvas.transform);
                break;
        }
    }

    public void ShutUpEventSystem()
    {
        eventSystem.enabled = false;
    }

    public void OpenEventSystem()
    {
        eventSystem.enabled = true;
    }

    public void ShutUpCamera()
    {
        mCamera.enabled = false;
    }

    public void OpenCamera()
    {
        mCamera.enabled = true;
    }

    public void ShutUpRaycaster()
    {
        // The tips raycaster, the event system and the other canvases are left as they are.
        operationRaycaster.enabled = false;
        normalRaycaster.enabled = false;
        modalRaycaster.enabled = false;
    }

    public bool IsShutUpRaycaster()
    {
        // True only when all three raycasters are enabled; any one disabled makes it false.
        return operationRaycaster.enabled && normalRaycaster.enabled && modalRaycaster.enabled;
    }

    public void OpenRaycaster()
    {
        // Returns without changes while a guide runs, so the raycasters stay as they are.
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }
        operationRaycaster.enabled = true;
        normalRaycaster.enabled = true;
        modalRaycaster.enabled = true;
    }

    public void OpenPiexPerfect()
    {
        // Only the four window canvases change; head-up, operation, joystick and guide canvases
        // keep their setting.
        normalCanvas.pixelPerfect = true;
        modalCanvas.pixelPerfect = true;
        tipsCanvas.pixelPerfect = true;
        systemCanvas.pixelPerfect = true;
    }

    public void ShutUpPiexPerfect()
    {
        normalCanvas.pixelPerfect = false;
        modalCanvas.pixelPerfect = false;
        tipsCanvas.pixelPerfect = false;
        systemCanvas.pixelPerfect = false;
    }

    /// <summary>

    /// 主城调整视角显示气泡

    /// </summary>

    public void ShowMainCityBubble()
    {
        // activeInHierarchy is also false under an inactive parent, so then SetActive(true) still
        // runs and the container is ready for when the parent returns.
        if (!mainCityBubbleContainer.activeInHierarchy)
        {
            mainCityBubbleContainer.SetActive(true);
        }
    }

    /// <summary>

    ///  主城调整视角隐藏气泡

    /// </summary>

    public void HideMainCityBubble()
    {
        if (mainCityBubbleContainer.activeInHierarchy)
        {
            mainCityBubbleContainer.SetActive(false);
        }
    }

    /// <summary>

    /// 永恒甬道打开界面，保证有一帧是激活状态，然后eliminate组件 才接受点击

    /// </summary>

    public void ShowBuildingName()
    {
        // StartCoroutine needs this object active; the change lands one frame later, so a Show and
        // a Hide started in one frame both act on the next frame.
        this.StartCoroutine(CO_ShowBubble());
    }

    public void HideBuildingName()
    {
        this.StartCoroutine(CO_HideBubble());
    }

    public void ShowChapterBubble()
    {
        if (!chapterBubbleContainer.activeInHierarchy)
        {
            chapterBubbleContainer.SetActive(true);
        }
    }

    public void HideChapterBubble()
    {
        if (chapterBubbleContainer.activeInHierarchy)
        {
            chapterBubbleContainer.SetActive(false);
        }
    }

    /// <summary>

    /// 显示气泡

    /// </summary>

    public void ShowUGCBubble()
    {
        if (!ugcCastleBubbleContainer.activeInHierarchy)
        {
            ugcCastleBubbleContainer.SetActive(true);
        }
    }

    /// <summary>

    /// 隐藏HE气泡

    /// </summary>

    public void HideUGCBubble()
    {
        if (ugcCastleBubbleContainer.activeInHierarchy)
        {
            ugcCastleBubbleContainer.SetActive(false);
        }
    }

    #endregion

    /// <summary>

    /// 响应返回键

    /// </summary>

    private void Update()
    {
        // Escape, which Unity also reports for the Android back button, is ignored while a guide
        // runs or a next guide step is pending.
        if (!Singleton<GameGuideManager>.Instance.InGuiding && Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.None)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Singleton<RollBackKeyMgr>.Instance.RollBack();
            }
        }
    }

    /// <summary>

    /// 永恒甬道加一帧延时后打开Canvas

    /// </summary>
    private IEnumerator CO_ShowBubble()
    {
        // Yielding null resumes on the next frame, and the active check is made then, not when the
        // call was made.
        yield return null;
        if (!buildingNameContainer.activeInHierarchy)
        {
            buildingNameContainer.SetActive(true);
        }
    }

    /// <summary>

    /// 永恒甬道加一帧延时后关闭Canvas

    /// </summary>
    private IEnumerator CO_HideBubble()
    {
        // Same one-frame delay before checking and hiding.
        yield return null;
        if (buildingNameContainer.activeInHierarchy)
        {
            buildingNameContainer.SetActive(false);
        }
    }
}
