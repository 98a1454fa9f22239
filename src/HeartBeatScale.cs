/*
 * Pulses the object's scale up and back down once per Trigger, always around the scale it had at
 * Awake.
 */
using UnityEngine;

/// <summary>
/// 心跳缩放：触发后在 duration 秒内先放大到 scale 倍再恢复原大小，重复触发从头开始
/// </summary>
public class HeartBeatScale : MonoBehaviour
{
    private Vector3 originalScale = Vector3.one;
    private float peakScale = 1f;
    private float duration;
    private float timer;
    private bool isBeating;

    void Awake()
    {
        // Captured only once. A pulse cut short by a new Trigger therefore still ends at this
        // scale, not at a mid-pulse size.
        originalScale = transform.localScale;
    }

    public void Trigger(float _scale, float _duration)
    {
        peakScale = _scale;
        duration = _duration;
        timer = 0f;
        isBeating = true;
    }

    void Update()
    {
        if (!isBeating)
            return;

        timer += Time.deltaTime;
        // A duration of 0 or less ends the pulse on the first frame and restores the original
        // scale.
        if (timer >= duration)
        {
            isBeating = false;
            transform.localScale = originalScale;
            return;
        }
        // 前半段放大，后半段缩回
        float half = duration * 0.5f;
        // With duration 1 and scale 1.2, timer 0.25 gives t = 0.5 and a scale of 1.1 times. At
        // timer 0.75 it is 1.1 again on the way back down.
        float t = timer < half ? timer / half : (duration - timer) / half;
        transform.localScale = originalScale * Mathf.Lerp(1f, peakScale, t);
    }
}
