/*
 * Plays a looping FMOD ambient event whose 3D position follows the main hero, or the orbit camera
 * when there is no hero. When no CatGame singleton exists, the component loads its own banks and
 * starts the event on enable. When CatGame exists, the instance is only created on enable and
 * starts when StartAmbient is called. OnDestroy fades the event out and releases it.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;


public class PlayAmbient : MonoBehaviour
{
    EventInstance ambientStorm;

    public string EventName;
    void Awake()
    {
        // With no valid CatGame the scene runs on its own, so the banks are loaded here and the
        // FMOD manager is told loading finished.
        if (!SingletonMonoBehaviour<CatGame>.IsValid())
        {
            RuntimeManager.LoadBank("music.bank");
            RuntimeManager.LoadBank("ui.bank");
            RuntimeManager.LoadBank("victoryanimat.bank");
            RuntimeManager.LoadBank("ambience.bank");
            RuntimeManager.LoadBank("footsteps.bank");

            FMODManager.GetInstances().setIsLoadBankOK(true);
        }
    }
    void OnEnable()
    {
        if(SingletonMonoBehaviour<CatGame>.IsValid() && !string.IsNullOrEmpty(EventName))
            ambientStorm = FMODUnity.RuntimeManager.CreateInstance(EventName);
        if(!SingletonMonoBehaviour<CatGame>.IsValid() && !string.IsNullOrEmpty(EventName))
        {
            ambientStorm = FMODUnity.RuntimeManager.CreateInstance(EventName);
            if (ambientStorm != null)
                ambientStorm.start();
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (ambientStorm == null)
        {
            return;
        }
        Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if(hero == null)
            ambientStorm.set3DAttributes(RuntimeUtils.To3DAttributes(OrbitFollowCameraCtrl.Instance.transform.position));
        else
            ambientStorm.set3DAttributes(RuntimeUtils.To3DAttributes(hero.Position));
    }
    void OnDestroy()
    {
        if (ambientStorm == null)
        {
            return;
        }
        // ALLOWFADEOUT lets the event fade out instead of cutting off before release frees the
        // instance.
        ambientStorm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        ambientStorm.release();
    }

    public void StartAmbient()
    {
        if (ambientStorm != null &&!string.IsNullOrEmpty(EventName))
            ambientStorm.start();
    }
}
