/*
 * Broadcasts DungeonCameraRoamEnd through MsgSender whenever OnRoamAnimEnd is called.
 */
using UnityEngine;

public class CameraRoamEventRec : MonoBehaviour {

	public void OnRoamAnimEnd(){
		MsgSender.SendMsg(SendType.DungeonCameraRoamEnd);
	}
}
