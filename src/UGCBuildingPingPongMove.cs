/*
 * Bobs the target transform up and down above the Y it had when enabled, taking X and Z from this
 * object's position.
 */
using UnityEngine;

public class UGCBuildingPingPongMove : MonoBehaviour {
	public float Speed=1.0f;
	public float AmplitudeY;
	private Vector3 originalPos;
	public Transform target;
	private float newX, newY, newZ;
	
	void Start () {
	}
	
	void OnEnable(){
		if(target!=null) originalPos=target.position;
	}
	
	void LateUpdate () {
		if(target!=null){
			UpdatePos();
		}
	}
	
	void UpdatePos(){
		if(AmplitudeY < 0.00001f){
			newY=originalPos.y;
		}else{
			// PingPong moves between 0 and AmplitudeY. With Speed 1 and AmplitudeY 0.5, the target
			// rises 0.5 over half a second and then falls back.
			newY=originalPos.y+Mathf.PingPong(Time.time*Speed, AmplitudeY);
		}
		
		target.position=new Vector3(transform.position.x,newY,transform.position.z);
	} 
}
