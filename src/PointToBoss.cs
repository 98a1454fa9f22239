/*
 * Each frame, moves this object onto followTarget and turns it to face pointTarget around the
 * vertical axis only, as long as both targets are set.
 */
using UnityEngine;

/// <summary>
/// 将物体指向特定点
/// </summary>
public class PointToBoss : MonoBehaviour {

	public GameObject followTarget;//跟随目标
	public GameObject pointTarget;//指向目标

	void Update(){
		//如果有目标则指向目标
		if(followTarget != null && pointTarget != null){
			gameObject.transform.position = followTarget.transform.position;
			// Both positions go through SetY with 0 before subtracting, so height differences do
			// not tilt the pointer.
			gameObject.transform.rotation = Quaternion.LookRotation(Unity.SetY(pointTarget.transform.position, 0) -  Unity.SetY(followTarget.transform.position, 0));
		}
	}
}
