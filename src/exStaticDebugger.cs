/*
 * Draws a gizmo circle as 32 straight segments and puts the earlier gizmo colour back afterwards.
 */
using UnityEngine;

/// <summary>
/// 场景调试绘制（Gizmos）
/// </summary>
public static class exStaticDebugger
{
    private const int CircleSegments = 32;

    /// <summary>
    /// 画圆：在 _rotation 旋转后的水平面上，以 _center 为圆心、_radius 为半径
    /// </summary>
    public static void DrawCircle(Quaternion _rotation, Vector3 _center, float _radius, Color _color)
    {
        Color old = Gizmos.color;
        Gizmos.color = _color;
        Vector3 last = _center + _rotation * new Vector3(_radius, 0f, 0f);
        // Because i runs up to CircleSegments, the last segment ends at angle 2π, which closes the
        // circle on its starting point.
        for (int i = 1; i <= CircleSegments; i++)
        {
            float angle = i * 2f * Mathf.PI / CircleSegments;
            Vector3 next = _center + _rotation * new Vector3(Mathf.Cos(angle) * _radius, 0f, Mathf.Sin(angle) * _radius);
            Gizmos.DrawLine(last, next);
            last = next;
        }
        Gizmos.color = old;
    }
}
