using UnityEngine;

/// <summary>
/// Runs in edit mode as well as play mode.
/// </summary>
[ExecuteInEditMode]
public class OtherVertexLightmapper : MonoBehaviour
{
	Mesh mesh;
	Vector3[] vertices;

	void Start ()
	{
	}
}
