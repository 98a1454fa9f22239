/*
 * Each LateUpdate, swings the local rotation back and forth around OriginalEuler on each axis at
 * Speed.
 */
using UnityEngine;

public class PingPongRotation : MonoBehaviour {

	public float Speed;
	public Vector3 OriginalEuler = Vector3.zero;
	public float AmplitudeX = 20f;
	public float AmplitudeY = 20f;
	public float AmplitudeZ = 20f;

	void Start () {

	}
	
	void LateUpdate () {
		float xx = 0;
		if(Mathf.Abs(AmplitudeX)>0.00001f)
		{
			// PingPong spans 0 to the amplitude, and the half-amplitude shift centres the swing:
			// amplitude 20 gives -10 to +10 degrees. A near-zero amplitude leaves that axis
			// without an offset.
			xx = -AmplitudeX*0.5f  + Mathf.PingPong(Time.time*Speed, AmplitudeX);
		}
		float yy = 0;
		if(Mathf.Abs(AmplitudeY)>0.00001f)
		{
			yy = -AmplitudeY*0.5f  + Mathf.PingPong(Time.time*Speed, AmplitudeY);
		}
		float zz = 0;
		if(Mathf.Abs(AmplitudeZ)>0.00001f)
		{
			zz = -AmplitudeZ*0.5f  + Mathf.PingPong(Time.time*Speed, AmplitudeZ);;
		}
		transform.localEulerAngles = OriginalEuler + new Vector3(xx, yy, zz);
	}
}
