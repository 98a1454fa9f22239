using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The game's extension methods on engine types, and destroying that tolerates null.
    /// </summary>
    public static partial class UnityEngineExtends
    {
        #region 销毁

        /// <summary>
        /// Destroys the object at the end of the frame; called on a component, only that component.
        /// </summary>
        public static void Destroy(this Object _obj)
        {
            if (_obj != null)
            {
                Object.Destroy(_obj);
            }
        }

        public static void DestroyImmediate(Object _obj)
        {
            if (_obj != null)
            {
                Object.DestroyImmediate(_obj);
            }
        }

        #endregion

        #region GameObject

        /// <summary>
        /// SetActive only when the state differs, so no enable or disable message runs for nothing.
        /// </summary>
        public static void SetActiveEx(this GameObject _go, bool _active)
        {
            if (_go.activeSelf != _active)
            {
                _go.SetActive(_active);
            }
        }

        public static T AddComponentEx<T>(this GameObject _go) where T : Component
        {
            return _go.AddComponent<T>();
        }

        /// <summary>
        /// The first T on the object or below it, breadth first, inactive objects included.
        /// </summary>
        public static T GetComponentInChildrenFast<T>(this GameObject _go) where T : Component
        {
            Queue<Transform> open = new Queue<Transform>();
            open.Enqueue(_go.transform);
            while (open.Count > 0)
            {
                Transform node = open.Dequeue();
                T component = node.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
                foreach (Transform child in node)
                {
                    open.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the alpha of the object's graphics, and with _includeChildren of every graphic
        /// below it.
        /// </summary>
        public static void UISetAlpha(this GameObject _go, float _alpha, bool _includeChildren)
        {
            Graphic[] graphics = _includeChildren ? _go.GetComponentsInChildren<Graphic>(true) : _go.GetComponents<Graphic>();
            foreach (Graphic graphic in graphics)
            {
                graphic.color = graphic.color.SetAlpha(_alpha);
            }
        }

        #endregion

        #region Transform

        /// <summary>
        /// Reparents the transform and sets its local position, rotation and scale.
        /// </summary>
        public static void SetParentEx(this Transform _child, Transform _parent, Vector3 _localPosition, Quaternion _localRotation, Vector3 _localScale)
        {
            UGUITool.SetParentEx(_parent, _child, _localPosition, _localRotation, _localScale);
        }

        /// <summary>
        /// Every transform named _name at or below this one, depth first.
        /// </summary>
        public static List<Transform> SearchTransforms(this Transform _trans, string _name)
        {
            List<Transform> result = new List<Transform>();
            Search(_trans, _name, result);
            return result;
        }

        private static void Search(Transform _trans, string _name, List<Transform> _result)
        {
            if (_trans.name == _name)
            {
                _result.Add(_trans);
            }
            foreach (Transform child in _trans)
            {
                Search(child, _name, _result);
            }
        }

        #endregion

        #region Camera

        /// <summary>
        /// Fits the camera to a screen whose aspect is _deltaHeight times the design aspect: on a
        /// narrower screen (below 1) the view grows in height so the design width still shows; a
        /// wider screen keeps the design height. Made once per camera, at start.
        /// </summary>
        public static void AdjustScreen(this Camera _camera, float _deltaHeight)
        {
            if (_deltaHeight >= 1f || _deltaHeight <= 0f)
            {
                return;
            }
            if (_camera.orthographic)
            {
                _camera.orthographicSize /= _deltaHeight;
            }
            else
            {
                float halfHeight = Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad) / _deltaHeight;
                _camera.fieldOfView = 2f * Mathf.Atan(halfHeight) * Mathf.Rad2Deg;
            }
        }

        #endregion

        #region 数值

        public static Color SetAlpha(this Color _color, float _alpha)
        {
            _color.a = _alpha;
            return _color;
        }

        /// <summary>
        /// The ground-plane part of a position: (x, z).
        /// </summary>
        public static Vector2 ToV2XZ(this Vector3 _v)
        {
            return new Vector2(_v.x, _v.z);
        }

        #endregion

        #region UI

        /// <summary>
        /// The button's clicks as an observable of the button itself.
        /// </summary>
        public static IObservable<Button> OnClickAsObservable2(this Button _button)
        {
            return new EventObservable<Button>(
                _observer => { Events.UnityAction call = () => _observer.OnNext(_button); _button.onClick.AddListener(call); return () => _button.onClick.RemoveListener(call); });
        }

        /// <summary>
        /// The toggle's value changes as an observable of the toggle itself.
        /// </summary>
        public static IObservable<Toggle> OnValueChangedAsObservable2(this Toggle _toggle)
        {
            return new EventObservable<Toggle>(
                _observer => { Events.UnityAction<bool> call = _on => _observer.OnNext(_toggle); _toggle.onValueChanged.AddListener(call); return () => _toggle.onValueChanged.RemoveListener(call); });
        }

        /// <summary>
        /// An observable over an engine event: each subscription adds a listener and its disposal
        /// removes it.
        /// </summary>
        private sealed class EventObservable<T> : IObservable<T>
        {
            private readonly Func<IObserver<T>, Action> subscribe;

            public EventObservable(Func<IObserver<T>, Action> _subscribe)
            {
                subscribe = _subscribe;
            }

            public IDisposable Subscribe(IObserver<T> _observer)
            {
                return new Unsubscriber(subscribe(_observer));
            }
        }

        private sealed class Unsubscriber : IDisposable
        {
            private Action remove;

            public Unsubscriber(Action _remove)
            {
                remove = _remove;
            }

            public void Dispose()
            {
                if (remove != null)
                {
                    remove();
                    remove = null;
                }
            }
        }

        #endregion
    }
}
