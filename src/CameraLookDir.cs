using UnityEngine;

/// <summary>
/// Needs a Camera on the same GameObject; without it Start and LateUpdate throw.
/// </summary>
public class CameraLookDir: MonoBehaviour {
	public Vector3 Dir;
	private Camera camera;
	// Use this for initialization
	void Start () {
		camera = gameObject.GetComponent<Camera>();
		Dir = camera.transform.forward.normalized;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Refreshed after all Update calls so the direction matches the camera's final pose this
	/// frame.
	/// </summary>
	void LateUpdate(){
		Dir = camera.transform.forward.normalized;
	}
}
