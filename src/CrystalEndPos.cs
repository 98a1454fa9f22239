/*
 * Serves as the single landing point for flying crystals. OnGet pulses its scale through
 * HeartBeatScale and plays a collect effect on it.
 */
using UnityEngine;

/// <summary>
/// 水晶飞行动画最终结束位置
/// </summary>
public class CrystalEndPos : SingletonMonoBehaviour<CrystalEndPos>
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
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_Crystal_Collect");
    }
}
