/*
 * Plays its UI event as a one-shot at this object's position whenever OnClick is invoked.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;


public class PlayUISounds : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string UIEvent;

    public void OnClick()
    {
        FMODBankManager.GetInstances().PlayOneShot(UIEvent, transform.position);
    }
}
