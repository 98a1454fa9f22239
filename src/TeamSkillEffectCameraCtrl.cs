/*
 * Sets the drop fully opaque whenever the object is enabled. DoBlackDropGradual then fades the
 * drop's shared material alpha linearly to zero over fadeTime seconds and raises the complete
 * event. If the object is inactive, the event is raised at once without any fade.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The camera that draws the team skill's casters over a black drop. DoBlackDropGradual fades the
/// drop out over fadeTime and then raises TeamSkillEfffectCompleteEvent.
/// </summary>
public class TeamSkillEffectCameraCtrl : MonoBehaviour
{
    public Camera camera;
    public Renderer BlackDrop;
    public float fadeTime = 0.3f;

    public event Action TeamSkillEfffectCompleteEvent;

    void Awake()
    {
        if (camera == null)
        {
            camera = GetComponent<Camera>();
        }
    }

    void OnEnable()
    {
        SetDropAlpha(1f);
    }

    public void DoBlackDropGradual()
    {
        if (!gameObject.activeInHierarchy)
        {
            Complete();
            return;
        }
        // The coroutine is stopped and started by name, so a second call restarts the fade instead
        // of running two fades at once.
        StopCoroutine("CO_BlackDropGradual");
        StartCoroutine("CO_BlackDropGradual");
    }

    IEnumerator CO_BlackDropGradual()
    {
        for (float time = 0f; time < fadeTime; time += Time.deltaTime)
        {
            // Example: with fadeTime 0.3 and 0.1 s elapsed, alpha is 1 - 0.1/0.3 ≈ 0.67.
            SetDropAlpha(1f - time / fadeTime);
            yield return null;
        }
        SetDropAlpha(0f);
        Complete();
    }

    private void Complete()
    {
        if (TeamSkillEfffectCompleteEvent != null)
        {
            TeamSkillEfffectCompleteEvent();
        }
    }

    private void SetDropAlpha(float _alpha)
    {
        if (BlackDrop != null && BlackDrop.sharedMaterial != null)
        {
            Color color = BlackDrop.sharedMaterial.color;
            color.a = _alpha;
            // Writes the shared material, so every renderer using that material changes alpha too.
            BlackDrop.sharedMaterial.color = color;
        }
    }
}
