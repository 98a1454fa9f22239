using UnityEngine;

/// <summary>
/// A curve asset: an ease function over [0, 1], or an animation curve whose keys span its own time.
/// </summary>
public class exTimebasedCurveInfo : ScriptableObject
{
    public bool useEaseCurve = false;
    public exEase.Type easeCurveType = exEase.Type.Linear;
    public AnimationCurve animationCurve = new AnimationCurve();

    /// <summary>
    /// The time the curve spans: its last key's time, or 1 for an ease function.
    /// </summary>
    public float Length
    {
        get
        {
            if (useEaseCurve || animationCurve == null || animationCurve.length == 0)
            {
                return 1f;
            }
            return animationCurve[animationCurve.length - 1].time;
        }
    }

    /// <summary>
    /// The curve's value at _ratio of its span.
    /// </summary>
    public float Evaluate(float _ratio)
    {
        if (useEaseCurve)
        {
            return exEase.TypeToFunction(easeCurveType)(_ratio);
        }
        return animationCurve.Evaluate(_ratio * Length);
    }
}
