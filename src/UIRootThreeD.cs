/*
 * Singleton root for the 3D UI, holding its cameras, a canvas per window type and the raycasters
 * of the normal and modal canvases. SortWindow reparents a window by its type, and the other
 * methods switch the main camera and those two raycasters.
 */
using UnityEngine;

public class UIRootThreeD : SingletonMonoBehaviour<UIRootThreeD>
{
    #region variable

    public Camera mCamera;
    public Camera guideCamera;

    public Canvas normalCanvas; //一级窗口
    public Canvas modalCanvas; //弹出一级窗口
    public Canvas tipsCanvas; //tip窗口
    public Canvas systemCanvas; //系统窗口
    public Canvas GuideCanvas; //引导UICanvas

    public UnityEngine.UI.GraphicRaycaster normalRaycaster;
    public UnityEngine.UI.GraphicRaycaster modalRaycaster;

    #endregion

    #region base function

    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region public function

    /// <summary>

    /// 给窗口做一下统一的挂靠

    /// </summary>

    public void SortWindow(Transform _windowTransform, WindowType _type)
    {
        // Any type not listed here keeps its current parent; SetParent keeps world position.
        switch (_type)
        {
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
        // Only these two raycasters are switched; input on the other canvases is not touched here.
        normalRaycaster.enabled = false;
        modalRaycaster.enabled = false;
    }

    public void OpenRaycaster()
    {
        // While a guide runs the call returns without changes, so disabled raycasters stay
        // disabled until a later call after the guide.
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }
        normalRaycaster.enabled = true;
        modalRaycaster.enabled = true;
    }

    #endregion
}
