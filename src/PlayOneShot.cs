/*
 * Each time it is enabled, fires its FMOD one-shot at this object's position, except while CatGame
 * reports that it is loading.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class PlayOneShot : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string oneShot;

    void OnEnable()
    {
        if(SingletonMonoBehaviour<CatGame>.IsValid() && SingletonMonoBehaviour<CatGame>.Instance.InLoading())
        {
            return;
        }
        FMODBankManager.GetInstances().PlayOneShot(oneShot, transform.position);
    }
}
