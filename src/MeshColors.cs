/*
 * ScriptableObject asset that stores two color arrays, one of Color32 and one of Color.
 */
using UnityEngine;

public class MeshColors : ScriptableObject {
	
	public Color32[] colors32;
	public Color[] colors;
}
