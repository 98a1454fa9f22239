using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers every window uses: finding controls by path, adding components once, blocking and
/// restoring raycasts, reparenting, and building the UI roots and small controls in code.
/// </summary>
public static class UGUITool
{
    const string UIRootOverLayPath = "Prefab/UIRootOverLay";
    const string UIRootTwoDPath = "Prefab/UIRootTwoD";
    const string UIRootThreeDPath = "Prefab/UIRootThreeD";
    const string GrayMaterialPath = "Material/UIGray";

    private static GameObject uiRootOverLay;
    private static GameObject uiRootTwoD;
    private static GameObject uiRootThreeD;

    #region 查找与添加

    /// <summary>
    /// The component T on the child at _path ("A/B/C") below _parent, shown or hidden (a slot
    /// looks its controls up again under a panel it hid itself); a missing path gives null.
    /// </summary>
    public static T GetChildControl<T>(this GameObject _parent, string _path) where T : Component
    {
        if (_parent == null)
        {
            CatDebugger.LogError(string.Format("GetChildControl: 父节点为空, 路径 {0}", _path));
            return null;
        }
        Transform child = _parent.transform.Find(_path);
        if (child == null)
        {
            CatDebugger.LogWarning(string.Format("GetChildControl: {0} 下找不到 {1}", _parent.name, _path));
            return null;
        }
        return child.GetComponent<T>();
    }

    /// <summary>
    /// The T already on the object, or a new one when it has none.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject _go) where T : Component
    {
        T component = _go.GetComponent<T>();
        if (component == null)
        {
            component = _go.AddComponent<T>();
        }
        return component;
    }

    public static T AddMissingComponent<T>(this Component _component) where T : Component
    {
        return AddMissingComponent<T>(_component.gameObject);
    }

    /// <summary>
    /// The nearest T on the object or one of its ancestors.
    /// </summary>
    public static T FindInParents<T>(GameObject _go) where T : Component
    {
        for (Transform node = _go != null ? _go.transform : null; node != null; node = node.parent)
        {
            T component = node.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// The top object of the hierarchy the transform is in.
    /// </summary>
    public static Transform GetRootParent(Transform _trans)
    {
        return _trans.root;
    }

    #endregion

    #region 射线

    /// <summary>
    /// Stops the object and everything below it from taking UI raycasts (taps). With a time, in
    /// seconds, raycasts come back by themselves after it; without one, until AcceptRaycast.
    /// </summary>
    public static void IgnoreRaycast(this GameObject _go, float _time = 0f)
    {
        if (_go == null)
        {
            return;
        }
        AddMissingComponent<IgnoreRaycast>(_go).SetDestroyCountTime(_time);
    }

    public static void AcceptRaycast(this GameObject _go)
    {
        if (_go == null)
        {
            return;
        }
        IgnoreRaycast ignore = _go.GetComponent<IgnoreRaycast>();
        if (ignore != null)
        {
            UnityEngine.Object.Destroy(ignore);
        }
    }

    public static void OpenEventSystem()
    {
        // A disabled event system is no longer EventSystem.current: the UI root's is turned back on.
        if (SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
        }
    }

    public static void CloseEventSystem()
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.enabled = false;
        }
    }

    #endregion

    #region 父节点

    /// <summary>
    /// Puts the child under the parent at the parent's origin, unrotated, at scale one.
    /// </summary>
    public static void SetParentEx(Transform _parent, Transform _child)
    {
        SetParentEx(_parent, _child, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    public static void SetParentEx(Transform _parent, Transform _child, Vector3 _localPosition, Quaternion _localRotation, Vector3 _localScale)
    {
        _child.SetParent(_parent, false);
        _child.localPosition = _localPosition;
        _child.localRotation = _localRotation;
        _child.localScale = _localScale;
    }

    /// <summary>
    /// Puts the child under the parent keeping its own local position, rotation and scale (and
    /// its anchors and size), as laid out in its prefab.
    /// </summary>
    public static void SwitchParent(Transform _parent, Transform _child)
    {
        _child.SetParent(_parent, false);
    }

    #endregion

    #region 订阅

    /// <summary>
    /// Disposes every subscription in the list, last first, and empties it.
    /// </summary>
    public static void DisposeSubscribeList(List<IDisposable> _subscribe)
    {
        if (_subscribe == null)
        {
            return;
        }
        for (int i = _subscribe.Count - 1; i >= 0; i--)
        {
            if (_subscribe[i] != null)
            {
                _subscribe[i].Dispose();
            }
        }
        _subscribe.Clear();
    }

    #endregion

    #region 创建

    /// <summary>
    /// The loading and net-message canvases, made first so the splash can show on them.
    /// </summary>
    public static void CreateUIRootOverLay()
    {
        if (uiRootOverLay == null)
        {
            uiRootOverLay = CreateRoot(UIRootOverLayPath);
        }
    }

    /// <summary>
    /// The 2D and 3D window roots; each exists once and survives scene loads.
    /// </summary>
    public static void CreateUIRoot()
    {
        if (uiRootTwoD == null)
        {
            uiRootTwoD = CreateRoot(UIRootTwoDPath);
        }
        if (uiRootThreeD == null)
        {
            uiRootThreeD = CreateRoot(UIRootThreeDPath);
        }
    }

    private static GameObject CreateRoot(string _path)
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(_path)) as GameObject;
        go.name = _path.Substring(_path.LastIndexOf('/') + 1);
        UnityEngine.Object.DontDestroyOnLoad(go);
        CatDebugger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " Create " + go.name);
        return go;
    }

    /// <summary>
    /// A new object named _name holding a RectTransform and the control T.
    /// </summary>
    public static T CreatUIControl<T>(string _name) where T : Component
    {
        GameObject go = new GameObject(_name);
        go.AddComponent<RectTransform>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A Text under the parent with the given content, size and colour, in the game's common font.
    /// </summary>
    public static Text CreateText(Transform _parent, string _content, int _fontSize, Color _color)
    {
        Text text = CreatUIControl<Text>("Txt_" + _parent.childCount);
        text.gameObject.layer = _parent.gameObject.layer;
        SetParentEx(_parent, text.transform);
        text.font = Resources.Load("ReplacementResources/Font/CommonStyle") as Font;
        text.text = _content;
        text.fontSize = _fontSize;
        text.color = _color;
        return text;
    }

    /// <summary>
    /// Gives _to the parent, anchors, pivot, position, size, rotation and scale of _from, so it
    /// lies exactly over it; it becomes the last child, drawn above what came before.
    /// </summary>
    public static void RectTransformCopy(RectTransform _from, RectTransform _to)
    {
        _to.SetParent(_from.parent, false);
        _to.SetAsLastSibling();
        _to.anchorMin = _from.anchorMin;
        _to.anchorMax = _from.anchorMax;
        _to.pivot = _from.pivot;
        _to.sizeDelta = _from.sizeDelta;
        _to.anchoredPosition3D = _from.anchoredPosition3D;
        _to.localRotation = _from.localRotation;
        _to.localScale = _from.localScale;
    }

    /// <summary>
    /// A copy of the grey UI material, so each image can be greyed on its own.
    /// </summary>
    public static Material GUIGrayMaterialCopy()
    {
        Material gray = Resources.Load(GrayMaterialPath, typeof(Material)) as Material;
        return new Material(gray);
    }

    #endregion

    #region 调整

    /// <summary>
    /// Moves the dragged object under the pointer, on the plane of its canvas; with
    /// _dragOnSurfaces on the plane of the object under the pointer, turned like it.
    /// </summary>
    public static void SetDraggedPosition(GameObject _go, PointerEventData _data, bool _dragOnSurfaces)
    {
        RectTransform rt = _go.transform as RectTransform;
        RectTransform plane = null;
        if (_dragOnSurfaces && _data.pointerEnter != null)
        {
            plane = _data.pointerEnter.transform as RectTransform;
        }
        if (plane == null)
        {
            Canvas canvas = FindInParents<Canvas>(_go);
            plane = canvas != null ? canvas.transform as RectTransform : rt;
        }
        Vector3 globalPosition;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(plane, _data.position, _data.pressEventCamera, out globalPosition))
        {
            rt.position = globalPosition;
            rt.rotation = plane.rotation;
        }
    }

    /// <summary>
    /// Shows a bar as the fraction _rate (0 to 1) of its full size, along x or along y.
    /// </summary>
    public static void AlterRectTransformLength(RectTransform _rect, Vector2 _originalSize, float _rate, bool _horizontal)
    {
        _rate = Mathf.Clamp01(_rate);
        _rect.sizeDelta = _horizontal ? new Vector2(_originalSize.x * _rate, _originalSize.y) : new Vector2(_originalSize.x, _originalSize.y * _rate);
    }

    public static void AlterImageLength(Image _image, float _rate)
    {
        _image.fillAmount = Mathf.Clamp01(_rate);
    }

    #endregion

    /// <summary>
    /// The device's own identifier, the base of the guest account name.
    /// </summary>
    public static string GetUniqueDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}

namespace tsq
{
    /// <summary>
    /// The same tool under the name the platform code uses.
    /// </summary>
    public static class UGUITool
    {
        public static T AddMissingComponent<T>(GameObject _go) where T : Component
        {
            return global::UGUITool.AddMissingComponent<T>(_go);
        }
    }
}
