// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: the device's screen and keys. The
// host puts fingers down, moves and lifts them and presses keys between frames (PutDown, Move, Lift,
// PressKey); as on a device, a touch begins, moves or ends in the frame after, and a key is down for
// that frame. The first finger is the mouse.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<Touch> s_touches = new List<Touch>();
        static readonly Dictionary<int, Touch> s_pending = new Dictionary<int, Touch>();
        static readonly HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_touches.Count > 0 ? (Vector3)s_touches[0].position : Vector3.zero; } }
        public static bool anyKey { get { return s_touches.Count > 0 || s_keysDown.Count > 0; } }
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch[] touches { get { return s_touches.ToArray(); } }

        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool GetKey(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && s_touches.Count > 0 && s_touches[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_touches.Count > 0 && s_touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_touches.Count > 0 && s_touches[0].phase == TouchPhase.Ended; }

        /// <summary>A finger is put down on the screen at _position (pixels from the lower left).</summary>
        public static void PutDown(int _finger, Vector2 _position)
        {
            s_pending[_finger] = new Touch { fingerId = _finger, position = _position, phase = TouchPhase.Began };
        }

        /// <summary>A finger on the screen slides to _position.</summary>
        public static void Move(int _finger, Vector2 _position)
        {
            Touch touch = s_pending.ContainsKey(_finger) ? s_pending[_finger] : s_touches.First(_t => _t.fingerId == _finger);
            touch.deltaPosition += _position - touch.position;
            touch.position = _position;
            if (touch.phase != TouchPhase.Began)
                touch.phase = TouchPhase.Moved;
            s_pending[_finger] = touch;
        }

        /// <summary>A finger is lifted from the screen.</summary>
        public static void Lift(int _finger)
        {
            Touch touch = s_pending.ContainsKey(_finger) ? s_pending[_finger] : s_touches.First(_t => _t.fingerId == _finger);
            touch.phase = TouchPhase.Ended;
            s_pending[_finger] = touch;
        }

        /// <summary>A key (the back key is Escape) is pressed and let go.</summary>
        public static void PressKey(KeyCode _key)
        {
            s_keysPressed.Add(_key);
        }

        // The frame's input, read at its start: what the host did since the last frame, and fingers
        // that stay put become stationary, lifted ones go.
        internal static void NextFrame()
        {
            s_touches.RemoveAll(_t => _t.phase == TouchPhase.Ended);
            for (int i = 0; i < s_touches.Count; i++)
            {
                Touch touch = s_touches[i];
                if (s_pending.ContainsKey(touch.fingerId))
                {
                    touch = s_pending[touch.fingerId];
                    s_pending.Remove(touch.fingerId);
                }
                else
                {
                    touch.phase = TouchPhase.Stationary;
                    touch.deltaPosition = Vector2.zero;
                }
                s_touches[i] = touch;
            }
            s_touches.AddRange(s_pending.Values);
            s_pending.Clear();
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_keysPressed);
            s_keysPressed.Clear();
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        A = 97,
        D = 100,
        E = 101,
        F = 102,
        Q = 113,
        S = 115,
        W = 119
    }
}
