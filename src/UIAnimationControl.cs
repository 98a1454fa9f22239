using System;
using UnityEngine;

/// <summary>
/// Relays a UI clip's animation events: its clips call AnimationProcess at the frame where the
/// widget's content should change, and AnimationEnd on their last frame.
/// </summary>
public class UIAnimationControl : MonoBehaviour
{
    public event Action AnimationProcessEvent;
    public event Action AnimationEndEvent;

    public void AnimationProcess()
    {
        if (AnimationProcessEvent != null)
        {
            AnimationProcessEvent();
        }
    }

    public void AnimationEnd()
    {
        if (AnimationEndEvent != null)
        {
            AnimationEndEvent();
        }
    }
}
