using UnityEngine;

/// <summary>
/// Only holds footstep clips; there is no behavior in this component.
/// </summary>
public class FootstepArea : MonoBehaviour
{
    public AudioClip FootstepClipDefault;//走路音效(默认)    
    public AudioClip FootstepClipR;
    public AudioClip FootstepClipG;
    public AudioClip FootstepClipB;
    public AudioClip FootstepClipA;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
