/*
 * Growable pool of effect instances cloned from one prefab, split into an available list and an
 * engaged list. Require hands out the oldest available instance, or clones a new one when none is
 * left, and detaches it from any parent. Recycle moves an engaged instance back under
 * LocalAssetMgr.GoEffectRoot with unit scale. ResetCapacity pre-creates inactive instances up to a
 * target count, and __size records the largest capacity reached, exposed as MaxSize.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class exEffectPool
{
    private GameObject __Prefab;
    private string __Name;
    [NonSerialized]
    private List<GameObject> __AvailableList;
    [NonSerialized]
    private List<GameObject> __EngageList;

    /// <summary>
    /// High-water mark: the larger of the last capacity set by ResetCapacity and the most items
    /// ever held in the available list.
    /// </summary>
    private int __size;
    public exEffectPool(GameObject prefab, int maxCacheSize)
    {
        __size = 0;
        // With a null prefab the two lists are never assigned, so this pool cannot be used.
        if (prefab == null)
        {
            CatDebugger.LogError("prefab == null");
            return;
        }

        // A capacity below 1 is only logged here, and ResetCapacity then logs again and creates
        // nothing.
        if (maxCacheSize < 1)
        {
            CatDebugger.LogError("maxCacheSize < 1");
        }

        __Prefab = prefab;
        __Name = prefab.name;
        __AvailableList = new List<GameObject>();
        __EngageList = new List<GameObject>();
        ResetCapacity(maxCacheSize);
    }

    public int GetAvaliableCount
    {
        get { return __AvailableList.Count; }
    }

    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="go"></param>
    public void Recycle(GameObject go)
    {
        // Objects this pool did not hand out, or has already recycled, are ignored, so a second
        // Recycle of the same object does nothing.
        if (__EngageList.IndexOf(go) == -1)
        {
            return;
        }

        __EngageList.Remove(go);
        __AvailableList.Add(go);
        if(__size < __AvailableList.Count)
        {
            __size = __AvailableList.Count;
            
        }
        go.transform.SetParent(LocalAssetMgr.GoEffectRoot.transform);
        
        go.transform.localScale = Vector3.one;
    }

    public void RecycleAll()
    {
        // Walks backwards because each Recycle call removes its entry from __EngageList.
        for (int i = __EngageList.Count - 1; i >= 0; i--)
        {
            Recycle(__EngageList[i]);
        }
    }

    public GameObject Require()
    {
        GameObject go;
        if (__AvailableList.Count > 0)
        {
            go = __AvailableList[0];
            __AvailableList.RemoveAt(0);
        }
        else
        {
            // Clones made on demand are not passed to LocalAssetMgr.AddToParticleSystemList, and
            // they can raise __size only once they are recycled.
            go = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation) as GameObject;
            go.name = __Name;
            go.SetActive(false);
        }

        go.transform.SetParent(null);
        __EngageList.Add(go);
        return go;
    }

    public void ResetCapacity(int size)
    {
        if (size < 1)
        {
            CatDebugger.LogError(string.Format("预申请 {0} 特效数量小于1", __Name));
            return;
        }
        if (__size >= size)
            return;

        // Only the shortfall against __size is created, not the shortfall against the available
        // count: __size 3 and size 5 create 2 instances and set __size to 5.
        int tempNum = size - __size;
        for (int i = 0; i < tempNum; i++)
        {
            GameObject go = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation) as GameObject;
            go.name = __Name;

            LocalAssetMgr.AddToParticleSystemList(go);
            go.SetActive(false);
            __AvailableList.Add(go);
            go.transform.SetParent(LocalAssetMgr.GoEffectRoot.transform);
        }
        __size = size;
    }

    public void Clear()
    {
        // Drops the references to the prefab and to every instance without destroying any
        // GameObject.
        __Prefab = null;
        __Name = String.Empty;
        __AvailableList.Clear();
        __EngageList.Clear();
    }


    public int MaxSize
    {
        get
        {
            return __size;
        }
    }
}
