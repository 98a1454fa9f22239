// Stand-in for iTween: a component on the tweened object that moves, scales, rotates, fades or counts a value each frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// iTween defines many more ease types; this stub has only these five.
    /// </summary>
    public enum EaseType
    {
        easeInOutQuad,
        easeOutCubic,
        easeOutExpo,
        linear,
        easeInBack
    }

    private enum Kind
    {
        MoveTo,
        ScaleTo,
        ScaleAdd,
        RotateTo,
        ColorTo,
        ValueTo
    }

    private Kind m_kind;
    private Hashtable m_args;
    private float m_time;
    private EaseType m_easeType;
    private bool m_isLocal;
    private bool m_started;
    private float m_runningTime;
    private float m_percentage;
    private Vector3 m_from;
    private Vector3 m_to;
    private Vector3[] m_path;
    private Renderer[] m_renderers;

    // Keys are matched without regard to case, so "EaseType" and "easetype" are the same key.
    public static Hashtable Hash(params object[] args)
    {
        // An odd trailing argument is dropped silently here, whereas iTween logs an error and
        // returns null.
        Hashtable table = new Hashtable(args.Length / 2, StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveTo);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Hash("scale", scale, "time", time), Kind.ScaleTo);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ScaleTo);
    }

    public static void ScaleAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Hash("amount", amount, "time", time), Kind.ScaleAdd);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.RotateTo);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ColorTo);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ValueTo);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }

    // A new tween replaces the one of the same kind already running on the object.
    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (other.m_kind == kind)
            {
                Destroy(other);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.m_args = args;
        // Only time, easetype and islocal are read at launch; iTween keys such as delay, speed,
        // looptype and onstart are ignored by this stub.
        tween.m_time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        // iTween also accepts the ease type as a string name; here the value must be an EaseType,
        // and anything else throws on the cast.
        tween.m_easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        tween.m_isLocal = args.Contains("islocal") && (bool)args["islocal"];
    }

    // The first frame shows the start value; the frame after the time has run out shows the end
    // value and calls oncomplete.
    private void Update()
    {
        if (!m_started)
        {
            Begin();
            m_started = true;
        }
        if (m_percentage < 1f)
        {
            Apply(Ease(m_easeType, m_percentage));
            m_runningTime += Time.deltaTime;
            m_percentage = m_time > 0f ? m_runningTime / m_time : 1f;
        }
        else
        {
            Apply(1f);
            Callback("oncomplete", null);
            Destroy(this);
        }
    }

    // The start values are read when the tween starts running, so changes made in the frame that
    // launched it are its starting point.
    private void Begin()
    {
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.MoveTo:
                m_from = m_isLocal ? t.localPosition : t.position;
                m_to = Target(m_from, "position");
                if (m_args.Contains("path"))
                {
                    m_path = ControlPoints(m_from, (Vector3[])m_args["path"]);
                }
                break;
            case Kind.ScaleTo:
                m_from = t.localScale;
                m_to = Target(m_from, "scale");
                break;
            case Kind.ScaleAdd:
                m_from = t.localScale;
                m_to = m_from + (Vector3)m_args["amount"];
                break;
            case Kind.RotateTo:
                m_from = m_isLocal ? t.localEulerAngles : t.eulerAngles;
                Vector3 to = Target(m_from, "rotation");
                m_to = new Vector3(m_from.x + ShortestAngle(m_from.x, to.x), m_from.y + ShortestAngle(m_from.y, to.y),
                    m_from.z + ShortestAngle(m_from.z, to.z));
                break;
            case Kind.ColorTo:
                bool children = m_args.Contains("includechildren") && (bool)m_args["includechildren"];
                m_renderers = Array.FindAll(children ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>(),
                    r => r.sharedMaterial != null);
                m_from.x = m_renderers.Length > 0 ? m_renderers[0].material.color.a : 1f;
                // iTween's ColorTo also tweens color, r, g and b; this stub tweens only alpha,
                // starting from the first renderer's material.
                m_to.x = m_args.Contains("a") ? Convert.ToSingle(m_args["a"]) : m_from.x;
                break;
            case Kind.ValueTo:
                // iTween's ValueTo also tweens Vector2, Vector3, Color and Rect values; here from
                // and to go through Convert.ToSingle, so only numbers work.
                m_from.x = Convert.ToSingle(m_args["from"]);
                m_to.x = Convert.ToSingle(m_args["to"]);
                break;
        }
    }

    private Vector3 Target(Vector3 current, string vectorKey)
    {
        Vector3 result = m_args.Contains(vectorKey) ? (Vector3)m_args[vectorKey] : current;
        if (m_args.Contains("x"))
            result.x = Convert.ToSingle(m_args["x"]);
        if (m_args.Contains("y"))
            result.y = Convert.ToSingle(m_args["y"]);
        if (m_args.Contains("z"))
            result.z = Convert.ToSingle(m_args["z"]);
        return result;
    }

    private void Apply(float eased)
    {
        Transform t = transform;
        Vector3 value = Vector3.LerpUnclamped(m_from, m_to, eased);
        switch (m_kind)
        {
            case Kind.MoveTo:
                if (m_path != null)
                    value = Interp(m_path, eased);
                if (m_isLocal)
                    t.localPosition = value;
                else
                    t.position = value;
                break;
            case Kind.ScaleTo:
            case Kind.ScaleAdd:
                t.localScale = value;
                break;
            case Kind.RotateTo:
                if (m_isLocal)
                    t.localEulerAngles = value;
                else
                    t.eulerAngles = value;
                break;
            case Kind.ColorTo:
                foreach (Renderer renderer in m_renderers)
                {
                    Color color = renderer.material.color;
                    color.a = value.x;
                    renderer.material.color = color;
                }
                break;
        }
        Callback("onupdate", m_kind == Kind.ValueTo ? (object)value.x : null);
    }

    // The callback is sent by name to its target object, by default the tweened one; params given
    // with the key take the place of the value.
    private void Callback(string key, object value)
    {
        string method = m_args[key] as string;
        if (method == null)
            return;
        GameObject target = m_args[key + "target"] as GameObject ?? gameObject;
        object parameter = m_args.Contains(key + "params") ? m_args[key + "params"] : value;
        target.SendMessage(method, parameter);
    }

    private static float ShortestAngle(float from, float to)
    {
        float delta = (to - from) % 360f;
        if (delta > 180f)
            delta -= 360f;
        else if (delta < -180f)
            delta += 360f;
        return delta;
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeOutCubic:
                return 1f + (t - 1f) * (t - 1f) * (t - 1f);
            case EaseType.easeOutExpo:
                return 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInBack:
                return t * t * (2.70158f * t - 1.70158f);
            default:
                return t;
        }
    }

    // The path starts from the current position and gets a mirrored control point at each end, so
    // the Catmull-Rom curve passes through every point given.
    private static Vector3[] ControlPoints(Vector3 start, Vector3[] path)
    {
        Vector3[] points = new Vector3[path.Length + 3];
        points[1] = start;
        Array.Copy(path, 0, points, 2, path.Length);
        points[0] = points[1] + (points[1] - points[2]);
        int last = points.Length - 1;
        points[last] = points[last - 1] + (points[last - 1] - points[last - 2]);
        return points;
    }

    private static Vector3 Interp(Vector3[] points, float t)
    {
        int sections = points.Length - 3;
        int current = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
        float u = t * sections - current;
        Vector3 a = points[current];
        Vector3 b = points[current + 1];
        Vector3 c = points[current + 2];
        Vector3 d = points[current + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
