using UnityEngine;

/// <summary>
/// 相机的灰度后处理效果，启用时画面变灰
/// </summary>
[RequireComponent(typeof(Camera))]
public class GrayscaleEffect : MonoBehaviour
{
}
