using UnityEngine;

/// <summary>
/// A dungeon's ground materials: polygons stored as in PathFinderData, and materials[i] the
/// GroundMaterial value of the i-th one.
/// </summary>
public class MaterialData : ScriptableObject
{
    public int[]    verticesCount;
    public float[]  vertices;
    public int[]    materials;
}
