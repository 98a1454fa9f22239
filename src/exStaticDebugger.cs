using UnityEngine;

/// <summary>
/// 场景调试绘制（只在 OnDrawGizmos 里调用）。
/// </summary>
public static class exStaticDebugger
{
    /// <summary>
    /// 以 _center 为圆心画一个水平的圆，再按 _rotation 旋转。
    /// </summary>
    public static void DrawCircle(Quaternion _rotation, Vector3 _center, float _radius, Color _color)
    {
        const int segments = 32;
        Gizmos.color = _color;
        Vector3 l_prev = _center + _rotation * new Vector3(_radius, 0f, 0f);
        for (int i = 1; i <= segments; i++)
        {
            float l_angle = i * Mathf.PI * 2f / segments;
            Vector3 l_next = _center + _rotation * new Vector3(Mathf.Cos(l_angle) * _radius, 0f, Mathf.Sin(l_angle) * _radius);
            Gizmos.DrawLine(l_prev, l_next);
            l_prev = l_next;
        }
    }
}
