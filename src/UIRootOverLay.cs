/*
 * Singleton overlay root with one camera and two canvases; SortWindow reparents Normal windows
 * under loadingCanvas and every other type under netMessageCanvas, and the two camera methods
 * switch mCamera on and off.
 */
using UnityEngine;

public class UIRootOverLay : SingletonMonoBehaviour<UIRootOverLay>
{
    #region variable

    public Camera mCamera;

    public Canvas loadingCanvas; //loadingCanvas
    public Canvas netMessageCanvas; //netMessageCanvas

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
        switch (_type)
        {
            case WindowType.Normal:
                // SetParent keeps the world position, so the window's local values change with its
                // new parent.
                _windowTransform.SetParent(loadingCanvas.transform);
                break;
            default:
                _windowTransform.SetParent(netMessageCanvas.transform);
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

    #endregion
}
