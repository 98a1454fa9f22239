using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools instances of actor materials by asset name, so swapping an actor's material (hit, death,
/// ice) reuses instances instead of copying the asset each time.
/// </summary>
public class MaterialFactory
{
    private readonly Dictionary<string, Stack<Material>> freeDict = new Dictionary<string, Stack<Material>>();
    private readonly Dictionary<Material, string> usedDict = new Dictionary<Material, string>();

    /// <summary>
    /// An instance of material _assetName, or null when the asset is missing.
    /// </summary>
    public Material Get(string _assetName)
    {
        Stack<Material> free;
        Material mat = freeDict.TryGetValue(_assetName, out free) && free.Count > 0 ? free.Pop() : Create(_assetName);
        if (mat != null)
        {
            usedDict[mat] = _assetName;
        }
        return mat;
    }

    /// <summary>
    /// Takes back an instance Get gave; other materials are left alone.
    /// </summary>
    public void Release(Material _mat)
    {
        string assetName;
        if (_mat == null || !usedDict.TryGetValue(_mat, out assetName))
        {
            return;
        }
        usedDict.Remove(_mat);
        GetFreeStack(assetName).Push(_mat);
    }

    /// <summary>
    /// Makes _count instances of _assetName ready before the battle needs them.
    /// </summary>
    public void DirectCreateCache(string _assetName, int _count = 1)
    {
        Stack<Material> free = GetFreeStack(_assetName);
        for (int i = 0; i < _count; i++)
        {
            Material mat = Create(_assetName);
            if (mat == null)
            {
                return;
            }
            free.Push(mat);
        }
    }

    public void Clear()
    {
        foreach (Stack<Material> free in freeDict.Values)
        {
            foreach (Material mat in free)
            {
                Object.Destroy(mat);
            }
        }
        freeDict.Clear();
        usedDict.Clear();
    }

    private Stack<Material> GetFreeStack(string _assetName)
    {
        Stack<Material> free;
        if (!freeDict.TryGetValue(_assetName, out free))
        {
            free = new Stack<Material>();
            freeDict[_assetName] = free;
        }
        return free;
    }

    private Material Create(string _assetName)
    {
        Material asset = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(_assetName);
        return asset != null ? new Material(asset) : null;
    }
}
