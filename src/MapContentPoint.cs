/*
 * Holds per-map settings set in the inspector: a home prefab position, sky amounts and colours, a
 * fog distance, a map rotation range, and parallel lists of candidate camera pivot rotations and
 * zoom positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapContentPoint : MonoBehaviour {

	public Vector3			LocalHomePrefabPosition;

	public float			_Sky_Amt_Star   = 0f;
	public float			_Sky_Amt_Cloud  = 0f;

	public float			_FogDist = 0f;

	public Vector3			_MapRotationMin   = Vector3.zero;
	public Vector3			_MapRotationMax   = Vector3.zero;

	public List<Vector3>	LocalCameraPivotRotation   = new List<Vector3>();
	public List<Vector3>	LocalCameraZoomPosition    = new List<Vector3>();

	public Color			_Sky_Col_Dark   = new Color(0f, 0f, 0f);
	public Color			_Sky_Col_Light  = new Color(0f, 0f, 0f);
	public Color			_Sky_Col_Star   = new Color(0f, 0f, 0f);
	public Color			_Sky_Col_Cloud  = new Color(0f, 0f, 0f);

}
