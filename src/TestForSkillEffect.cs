using UnityEngine;

/// <summary>
/// Keeps this object on the tracked transform's position each frame, rotation untouched.
/// </summary>
public class TestForSkillEffect : MonoBehaviour {

	public Transform tracking = null;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(tracking != null){
			this.transform.position = tracking.transform.position;
		}
	}
}
