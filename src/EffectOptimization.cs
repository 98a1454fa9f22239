/*
 * Small effect helpers: a component holding a list of effects to hide, a per-frame rotation by
 * deltaTime-scaled Euler speeds, a sine-driven vertical translation, and an empty tag component.
 */
using System.Collections.Generic;
using UnityEngine;

public class NeedHideEffect : MonoBehaviour
{
    public List<GameObject> effectList = new List<GameObject>(); 
}
public class RotateXYZ : MonoBehaviour
{
    public float XSpeed = 0;
    public float YSpeed = 0;
    public float ZSpeed = 0;
    void Update()
    { 
        transform.Rotate(new Vector3(XSpeed, YSpeed, ZSpeed) * Time.deltaTime); 
    }
}
public class SlowBreatheMovement : MonoBehaviour
{
    public float sinSpeed = 0f;
    public float sinHeight = 0f;
    void Update()
    {
        transform.Translate(new Vector3(0, sinHeight, 0) * Mathf.Sin(Time.fixedTime * sinSpeed));

    }
}
public class StaticEffectTag : MonoBehaviour
{
}
