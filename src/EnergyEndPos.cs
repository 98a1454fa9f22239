/*
 * Singleton target for flying energy parts; each arrival pulses its scale and plays a collect
 * sound.
 */
using UnityEngine;

public class EnergyEndPos : SingletonMonoBehaviour<EnergyEndPos>
{
    private HeartBeatScale heartBeat;

    protected override void Awake()
    {
        base.Awake();
        heartBeat = GetComponent<HeartBeatScale>();
    }

    public virtual void OnGet()
    {
        heartBeat.Trigger(1.1f, 0.3f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_Energy_Collect");
    }
}
