using UnityEngine;

/// <summary>
/// How a window is shown, set on the window's prefab: its canvas (type), the scene it belongs to,
/// its open and close animation, and whether it dims what is behind it.
/// </summary>
[DisallowMultipleComponent]
public class UIWindowInfo : MonoBehaviour
{
    public WindowType windowType = WindowType.Normal;
    public WindowEnvironment windowEnvironment = WindowEnvironment.Common;
    /// <summary>
    /// A full-screen window hides the scene: cameras, lights and scene input go off while it is open.
    /// </summary>
    public bool FullScreenWin = false;
    /// <summary>
    /// Tapping outside the window's content closes it.
    /// </summary>
    public bool closeOnEmpty = false;

    #region 遮罩
    public bool mask = false;
    /// <summary>
    /// Alpha of the dim mask, 1 to 255.
    /// </summary>
    public int MaskAlpha = 180;
    #endregion

    #region 动画
    public WindowAnimaType windowAnimaType = WindowAnimaType.None;
    /// <summary>
    /// Values before opening (and after closing); the open animation goes to the display values.
    /// </summary>
    public Vector3 originalPosition = Vector3.zero;
    public Vector3 displayPosition = Vector3.zero;
    public Vector3 originalScale = Vector3.one;
    public Vector3 displayScale = Vector3.one;
    public float originalAlpha = 1f;
    public float displayAlpha = 1f;
    #endregion
}
