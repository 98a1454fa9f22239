using UnityEngine;

/// <summary>
/// Distances and angles on the ground plane (x and z), ignoring height.
/// </summary>
public static class VectorUtil
{
    public static float GetSqrMagnitudeFromXZ(Vector3 _a, Vector3 _b)
    {
        float dx = _a.x - _b.x;
        float dz = _a.z - _b.z;
        return dx * dx + dz * dz;
    }

    public static float GetMagnitudeFromXZ(Vector3 _a, Vector3 _b)
    {
        return Mathf.Sqrt(GetSqrMagnitudeFromXZ(_a, _b));
    }

    public static float GetMagnitude(Vector2 _a, Vector2 _b)
    {
        return (_a - _b).magnitude;
    }

    /// <summary>
    /// The signed angle in degrees, -180 to 180, turning from _from to _to seen from above;
    /// positive is clockwise (from +z towards +x).
    /// </summary>
    public static float GetVectorAngleXZ(Vector3 _from, Vector3 _to)
    {
        float cross = _from.z * _to.x - _from.x * _to.z;
        float dot = _from.x * _to.x + _from.z * _to.z;
        return Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
    }
}
