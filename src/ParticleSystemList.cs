using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parts of a pooled effect found once when it is first handed out, so replaying, pausing and
/// scaling it need no search. The three value lists hold each particle system's start size, speed
/// and gravity, index for index.
/// </summary>
public class ParticleSystemList : MonoBehaviour
{
    public List<ParticleSystem> particleSystemList = new List<ParticleSystem>();
    public List<float> particleSystemScaleList = new List<float>();
    public List<float> particleSystemSpeedList = new List<float>();
    public List<float> particleGravityModifierList = new List<float>();
    public List<Animator> effectAnimator = new List<Animator>();
    public List<Animation> effectAnimation = new List<Animation>();
    public List<SFX> sfxList = new List<SFX>();
    public List<Renderer> rendererList = new List<Renderer>();
}
