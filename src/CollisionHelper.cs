using UnityEngine;

/// <summary>
/// Geometry for hit tests on the ground plane, where units are upright cylinders.
/// </summary>
public static class CollisionHelper
{
    /// <summary>
    /// Whether a sphere of radius _radius swept from _start to _end touches the upright cylinder
    /// standing on _base with height _height and radius _cylinderRadius.
    /// </summary>
    public static bool ScanCollide(Vector3 _start, Vector3 _end, float _radius, Vector3 _base, float _height, float _cylinderRadius)
    {
        float low = Mathf.Min(_start.y, _end.y) - _radius;
        float high = Mathf.Max(_start.y, _end.y) + _radius;
        if (high < _base.y || low > _base.y + _height)
        {
            return false;
        }
        float reach = _radius + _cylinderRadius;
        return SqrDistanceToSegmentXZ(_base, _start, _end) <= reach * reach;
    }

    /// <summary>
    /// The centre of a circle of radius _radius touching, from outside, the circles (_center1,
    /// _radius1) and (_center2, _radius2), on the left of the line from the first to the second.
    /// When no circle can touch both, it touches the second on the far side from the first.
    /// </summary>
    public static Vector3 GetOutsideCirclePosition(Vector3 _center1, float _radius1, Vector3 _center2, float _radius2, float _radius)
    {
        Vector3 axis = _center2 - _center1;
        axis.y = 0f;
        float d = axis.magnitude;
        float a = _radius1 + _radius;
        float b = _radius2 + _radius;
        if (d < 0.0001f || d > a + b || d < Mathf.Abs(a - b))
        {
            Vector3 dir = d < 0.0001f ? Vector3.forward : axis / d;
            return _center2 + dir * b;
        }
        Vector3 unit = axis / d;
        float along = (a * a - b * b + d * d) / (2f * d);
        float side = Mathf.Sqrt(Mathf.Max(0f, a * a - along * along));
        Vector3 left = new Vector3(-unit.z, 0f, unit.x);
        return _center1 + unit * along + left * side;
    }

    private static float SqrDistanceToSegmentXZ(Vector3 _p, Vector3 _a, Vector3 _b)
    {
        float abx = _b.x - _a.x, abz = _b.z - _a.z;
        float apx = _p.x - _a.x, apz = _p.z - _a.z;
        float len2 = abx * abx + abz * abz;
        float t = len2 > 0f ? Mathf.Clamp01((apx * abx + apz * abz) / len2) : 0f;
        float dx = apx - abx * t, dz = apz - abz * t;
        return dx * dx + dz * dz;
    }
}
