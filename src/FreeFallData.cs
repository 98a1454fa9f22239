/*
 * ScriptableObject asset that stores a byte array, verticesCount, and an int array, vertices.
 */
using UnityEngine;

public class FreeFallData : ScriptableObject
{
    public byte[]   verticesCount;
    public int[]    vertices;
}
