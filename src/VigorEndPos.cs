/*
 * A singleton whose OnGet pulses the HeartBeatScale on this object and plays a UI effect on it.
 */
using UnityEngine;

public class VigorEndPos : SingletonMonoBehaviour<VigorEndPos> {

    private HeartBeatScale heartBeat;

    protected override void Awake()
    {
        base.Awake();
        heartBeat = GetComponent<HeartBeatScale>();
    }

    public virtual void OnGet()
    {
        heartBeat.Trigger(1.1f, 0.3f);

        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "Resource_Springcollection_2", 1f, false);
    }
}
