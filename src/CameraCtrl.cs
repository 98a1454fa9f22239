using UnityEngine;

public class CameraCtrl : MonoBehaviour {
	public int priority;
	public Camera cam;
	/// <summary>
	/// Bit mask of layers, not a layer index.
	/// </summary>
	public int layer = 1;			// bit layer mask
	public float weight = 1.0f;
	public bool acceptInput = true;		// toggles whether is can receive input
	
	public virtual void Apply() {  }
}
