using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cliff areas of a dungeon: an actor knocked into one falls instead of sliding.
/// </summary>
public class FreeFallInfo : MonoBehaviour
{
    private List<PF.Polygon> areas = new List<PF.Polygon>();

    /// <summary>
    /// verticesCount[i] points make the i-th area; vertices holds their x and z one after another,
    /// in hundredths of a unit.
    /// </summary>
    public void LoadSTOForGame(FreeFallData _data)
    {
        int[] counts = new int[_data.verticesCount.Length];
        for (int i = 0; i < counts.Length; i++)
        {
            counts[i] = _data.verticesCount[i];
        }
        float[] vertices = new float[_data.vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = _data.vertices[i] * 0.01f;
        }
        areas = PF.Polygon.ReadAll(counts, vertices, _data.name);
    }

    public bool IsInFreeFallArea(Vector3 _pos)
    {
        PF.Vector point = new PF.Vector(_pos.x, _pos.z);
        for (int i = 0; i < areas.Count; i++)
        {
            if (areas[i].IncludePoint(point))
            {
                return true;
            }
        }
        return false;
    }
}
