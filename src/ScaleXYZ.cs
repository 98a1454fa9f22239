/*
 * Each LateUpdate, pulses the uniform local scale around OriginalScale.
 */
using UnityEngine;

public class ScaleXYZ : MonoBehaviour {
	public float OriginalScale = 1;
	public float ScaleAmplitude = 0.2f;
	public float Speed = 1;
	private float newScale;

	// Update is called once per frame
	void LateUpdate ()
	{
		if(ScaleAmplitude < 0.00001f )
		{
			newScale = OriginalScale;
		}
		else
		{
			// With the defaults 1 and 0.2, the scale runs from 0.9 to 1.1; an amplitude near or
			// below zero holds OriginalScale.
			newScale = OriginalScale  - ScaleAmplitude*0.5f + Mathf.PingPong(Time.time*Speed, ScaleAmplitude);
		}
		transform.localScale = Vector3.one * newScale;
	}
}
