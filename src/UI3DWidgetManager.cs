using UnityEngine;

/// <summary>
/// Places UI widgets over the 3D world: pooled head-up widgets go onto the head-up canvas of
/// their UI root, and points are carried between a world camera and a UI camera through the
/// screen.
/// </summary>
public static class UI3DWidgetManager
{
    /// <summary>
    /// A widget from the pool (a new copy of the prefab when none is free) under the root that
    /// matches the prefab's layer.
    /// </summary>
    public static T Require<T>(WidgetPool<T> _pool, GameObject _prefab) where T : Component
    {
        return _pool.Require(GetRoot(_prefab), _prefab);
    }

    /// <summary>
    /// The canvas a widget of that layer belongs under: the 3D UI root's normal canvas for the 3D
    /// UI layer, else the 2D root's head-up canvas.
    /// </summary>
    public static GameObject GetRoot(GameObject _widget)
    {
        if (_widget != null && _widget.layer == Layer.UI3DLayer)
        {
            return SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.gameObject;
        }
        return SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.gameObject;
    }

    /// <summary>
    /// The point of the 2D UI plane that shows the world point as seen by _worldCamera (the main
    /// camera when null).
    /// </summary>
    public static Vector3 WorldToUgui(Vector3 _worldPos, Camera _worldCamera = null)
    {
        return WorldToWorld(_worldPos, _worldCamera != null ? _worldCamera : CameraManager.MainCamera, CameraManager.UGUICamera);
    }

    /// <summary>
    /// The point _toCamera shows at the screen position where _fromCamera shows _pos, at the same
    /// depth from _toCamera as from _fromCamera.
    /// </summary>
    public static Vector3 WorldToWorld(Vector3 _pos, Camera _fromCamera, Camera _toCamera)
    {
        Vector3 screen = _fromCamera.WorldToScreenPoint(_pos);
        return _toCamera.ScreenToWorldPoint(screen);
    }

    /// <summary>
    /// The world point _worldCamera shows, _distance in front of it, where the 2D UI shows _uguiPos.
    /// </summary>
    public static Vector3 UguiToWorld(Camera _worldCamera, Vector3 _uguiPos, float _distance)
    {
        Vector3 screen = CameraManager.UGUICamera.WorldToScreenPoint(_uguiPos);
        screen.z = _distance;
        return _worldCamera.ScreenToWorldPoint(screen);
    }

    /// <summary>
    /// The viewport point (0 to 1 across the view) of the world point, by _camera or the main camera.
    /// </summary>
    public static Vector3 WorldToViewPort(Vector3 _worldPos, Camera _camera)
    {
        return (_camera != null ? _camera : CameraManager.MainCamera).WorldToViewportPoint(_worldPos);
    }
}
