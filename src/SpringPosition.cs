using UnityEngine;

/// <summary>
/// Moves its object to a world position over a short time, easing out as it arrives (or at a
/// steady speed when not smooth), then switches itself off.
/// </summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
    public float duration = 0.2f;
    public bool smooth = true;

    private Vector3 start;
    private float elapsed;

    /// <summary>
    /// Starts moving _go to the world position _pos over _duration seconds.
    /// </summary>
    public static SpringPosition Begin(GameObject _go, Vector3 _pos, float _duration, bool _smooth = true)
    {
        SpringPosition spring = _go.GetComponent<SpringPosition>();
        if (spring == null)
        {
            spring = _go.AddComponent<SpringPosition>();
        }
        spring.start = _go.transform.position;
        spring.target = _pos;
        spring.duration = _duration;
        spring.smooth = _smooth;
        spring.elapsed = 0f;
        spring.enabled = true;
        return spring;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        if (smooth)
        {
            t = 1f - (1f - t) * (1f - t);
        }
        transform.position = Vector3.Lerp(start, target, t);
        if (t >= 1f)
        {
            enabled = false;
        }
    }
}
