/*
 * Has the same lifecycle as PlaySounds: fetch on enable, follow the transform each frame, and stop
 * and release on disable. Before starting, it also sets the "panmix" parameter to 1 when the
 * current stage is a MainStage.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;


public class PlaySounds_panmix : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string Event;
    EventInstance myEvent;

    void OnEnable()
    {
        if (myEvent == null)
            myEvent = FMODBankManager.GetInstances().GetBankEventInstance(Event);

        if (SingletonMonoBehaviour<CatGame>.IsValid() && SingletonMonoBehaviour<CatGame>.Instance.InLoading())
        {
            return;
        }
        if (myEvent != null)
        {
            // On any other stage the parameter is left at whatever value the instance already had.
            if(Singleton<StageMgr>.Instance.Stage is MainStage)
                myEvent.setParameterValue("panmix",1);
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
        // While loading, disable keeps the instance held without stopping it, and the next
        // OnEnable reuses it instead of fetching another.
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
