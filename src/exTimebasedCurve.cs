using UnityEngine;

/// <summary>
/// Plays a curve asset over time: Start sets the run's duration, Step advances it by the frame's
/// time and returns the curve's value. A curve stepped without Start runs over the asset's own
/// span; stepping a finished run begins a new one.
/// </summary>
public class exTimebasedCurve
{
    public exTimebasedCurveInfo data;

    private float duration = 0f;
    private bool loop = false;
    private float time = 0f;

    private float Duration
    {
        get { return duration > 0f ? duration : (data != null ? data.Length : 0f); }
    }

    public void Start(bool _loop, float _duration)
    {
        loop = _loop;
        duration = _duration;
        time = 0f;
    }

    public bool IsTimeUp()
    {
        return !loop && time >= Duration;
    }

    public float Step()
    {
        if (IsTimeUp())
        {
            time = 0f;
        }
        time += Time.deltaTime;
        return Step(Duration > 0f ? time / Duration : 1f);
    }

    /// <summary>
    /// The value at _ratio of the run, clamped to [0, 1], or wrapped when the run loops.
    /// </summary>
    public float Step(float _ratio)
    {
        if (data == null)
        {
            return 0f;
        }
        _ratio = loop ? _ratio - (float)System.Math.Floor(_ratio) : Mathf.Clamp01(_ratio);
        return data.Evaluate(_ratio);
    }
}
