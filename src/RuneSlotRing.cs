/*
 * Holds the ring images and effect placements for one rune slot button and animates its two rings.
 * RingChane tweens each empty ring's fill from 0 to 1 over 0.35 s, with iTween calling back by
 * method name. EffectCircleChang spawns one circle effect per ring from the per-index position,
 * scale and rotation lists, so Ringlist and all three lists need at least two entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class RuneSlotRing : MonoBehaviour
{
	/// <summary>
	/// Z angle in degrees that RuneSlot.PlayEffect applies to its effect.
	/// </summary>
	public int Effectz;
	public List<Image> Ringlist = new List<Image>();
	public List<Vector3> EffecetCirclePos = new List<Vector3>();
	public List<Vector3> EffecetCircleRot = new List<Vector3>();
	public List<Vector3> EffectCircleScale = new List<Vector3>();

	public void RingChane()
	{
		// Only a ring still at zero fill is animated; ring 0 fills counterclockwise from origin 2
		// and ring 1 clockwise from origin 0.
		if (Ringlist[0].fillAmount == 0)
		{
			Ringlist[0].fillClockwise = false;
			Ringlist[0].fillOrigin = 2;
			// "onupdatetarget" routes the per-frame value to OnUpdateTween on this object, which
			// writes it into ring 0's fillAmount.
			iTween.ValueTo(Ringlist[0].gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.35f, "onupdate", "OnUpdateTween", "onupdatetarget", gameObject));
		}
		if (Ringlist[1].fillAmount == 0)
		{
			Ringlist[1].fillClockwise = true;
			Ringlist[1].fillOrigin = 0;
			iTween.ValueTo(Ringlist[1].gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.35f, "onupdate", "OnUpdateTween2", "onupdatetarget", gameObject));
		}
	}
	public void EffectCircleChang()
	{
		for (int i = 0; i < 2; i++)
		{
			GameObject effectCircleChang = Singleton<SFXPlay>.Instance.PlayUIEffect(Ringlist[i].gameObject, "E_UI_RunePromote_4");
			effectCircleChang.transform.localPosition = EffecetCirclePos[i];
			effectCircleChang.transform.localScale = EffectCircleScale[i];
			effectCircleChang.transform.localEulerAngles = EffecetCircleRot[i];
		}
	}
	void OnUpdateTween(float _value)
	{
		Ringlist[0].fillAmount = _value;
	}
	void OnUpdateTween2(float _value)
	{
		Ringlist[1].fillAmount = _value;
	}
}
