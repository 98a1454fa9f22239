using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An effect's parts gathered once when it is first loaded, so replaying or scaling a pooled effect
/// does not search its children again. The three value lists keep each particle system's original
/// start size, start speed and gravity, index for index with particleSystemList.
/// </summary>
public class ParticleSystemList : MonoBehaviour
{
    public List<ParticleSystem> particleSystemList = new List<ParticleSystem>();
    public List<float> particleSystemScaleList = new List<float>();
    public List<float> particleSystemSpeedList = new List<float>();
    public List<float> particleGravityModifierList = new List<float>();
    public List<SFX> sfxList = new List<SFX>();
    public List<Animator> effectAnimator = new List<Animator>();
    public List<Animation> effectAnimation = new List<Animation>();
    public List<Renderer> rendererList = new List<Renderer>();
}
