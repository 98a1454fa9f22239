/*
 * Runs in edit mode too; Start has no body, so the component only stores minDistance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrassVertexLightmapper : MonoBehaviour
{
	Mesh mesh;
	Vector3[] vertices;
	
	public float minDistance = 0.25f;

	void Start ()
	{
	}
}
