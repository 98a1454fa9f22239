/*
 * Holds a ramp texture and a ramp offset, set in the inspector.
 */
using UnityEngine;

/// <summary>
/// 镜头灰度后期效果，启用时画面变灰。
/// </summary>
public class GrayscaleEffect : MonoBehaviour
{
    public Texture textureRamp;
    public float rampOffset;
}
