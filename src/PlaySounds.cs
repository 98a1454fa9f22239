/*
 * Runs an FMOD event that follows this object's position every frame. OnEnable fetches an instance
 * from the bank manager when none is held and starts it. OnDisable stops it with a fade-out,
 * releases it and clears the field, so the next enable fetches a fresh instance.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;


public class PlaySounds : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string Event;
    EventInstance myEvent;

    void OnEnable()
    {
        if (myEvent == null)
            myEvent = FMODBankManager.GetInstances().GetBankEventInstance(Event);

        // During loading the instance is fetched but not started; OnDisable also skips stop and
        // release then, so the next enable reuses it.
        if (SingletonMonoBehaviour<CatGame>.IsValid() && SingletonMonoBehaviour<CatGame>.Instance.InLoading())
        {
            return;
        }
        if (myEvent != null)
        {
            myEvent.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
            myEvent.start();

        }
        else
            CatDebugger.LogError(" event not found name:" + Event);
    }

    void Update()
    {
        if (myEvent != null)
        {
            myEvent.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
        }
    }

    void OnDisable()
    {
        if (SingletonMonoBehaviour<CatGame>.IsValid() && SingletonMonoBehaviour<CatGame>.Instance.InLoading())
        {
            return;
        }
        if (myEvent != null)
        {
            myEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            myEvent.release();
            myEvent = null;
        }
    }
}
