/*
 * Maps a progress value through an easing curve: TypeToFunction returns one lambda per Type, and
 * any unlisted value falls back to linear.
 */
using UnityEngine;

/// <summary>
/// Easing functions over [0, 1]: each maps 0 to 0 and 1 to 1.
/// </summary>
public static class exEase
{
    public enum Type
    {
        Linear,
        QuadIn,
        QuadOut,
        QuadInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
    }

    public delegate float easeCallback(float _t);

    public static easeCallback TypeToFunction(Type _type)
    {
        switch (_type)
        {
            case Type.QuadIn: return t => t * t;
            case Type.QuadOut: return t => t * (2f - t);
            // Worked values: t = 0.25 gives 2·0.0625 = 0.125, and t = 0.5 takes the second branch,
            // giving −1 + 3·0.5 = 0.5.
            case Type.QuadInOut: return t => t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case Type.CubicIn: return t => t * t * t;
            case Type.CubicOut: return t => { float u = t - 1f; return u * u * u + 1f; };
            case Type.CubicInOut: return t => t < 0.5f ? 4f * t * t * t : 1f + 4f * Mathf.Pow(t - 1f, 3f);
            default: return t => t;
        }
    }
}
