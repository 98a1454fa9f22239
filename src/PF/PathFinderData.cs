using UnityEngine;

/// <summary>
/// A dungeon's walkable map: verticesCount[i] points make the i-th polygon, and vertices holds
/// their x and z one after another, polygon after polygon. Polygons meet along whole shared edges.
/// </summary>
public class PathFinderData : ScriptableObject
{
    public int[]    verticesCount;
    public float[]  vertices;
}
