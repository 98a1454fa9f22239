/*
 * On start, switches every Animator under this object to unscaled-time updates.
 */
using UnityEngine;

/// <summary>
/// 让特效在 Time.timeScale 为0时照常播放：特效下的动画改用不受时间缩放影响的时间
/// </summary>
public class UnscaledTimeEffect : MonoBehaviour
{
    void Start()
    {
        // Passing true also finds Animators on inactive children, so they play unscaled once
        // enabled.
        Animator[] animators = GetComponentsInChildren<Animator>(true);
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }
}
