using UnityEngine;

/// <summary>
/// Sphere is member 0, so an unset field of this type holds Sphere.
/// </summary>
public enum CheckCollideType
{
    /// <summary>
    /// 判断胸口球形范围
    /// </summary>
    Sphere, 
    /// <summary>
    /// 判断矩形区域
    /// </summary>
    Rect,
    /// <summary>
    /// 平面圆形范围，与Sphere同值
    /// </summary>
    Circle = Sphere,
    /// <summary>
    /// 按半径判断，与Sphere同值
    /// </summary>
    Radius = Sphere
}
