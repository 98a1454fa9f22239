using UnityEngine;


/// <summary>
/// Runs in edit mode as well as play mode, like the grass and other variants.
/// </summary>
[ExecuteInEditMode]
public class PlantVertexLightmapper : MonoBehaviour
{
	Mesh mesh;
	Vector3[] vertices;
	
	public float minDistance = 0.25f;

	void Start ()
	{
	}
}
