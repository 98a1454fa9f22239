/*
 * Pool of UI instances cloned from one prefab, kept in an available list and an engaged list. The
 * constructor pre-creates maxCacheSize inactive clones under LocalAssetMgr.GoUIprefabRoot. Require
 * hands out the oldest available clone, or a new inactive one, detached from any parent, and
 * Recycle moves an engaged clone back under the UI root. Unlike exEffectPool, this pool keeps no
 * capacity count and does not reset scale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class exUIPrefabPool
{
    private GameObject __Prefab;
    private string __Name;
    [NonSerialized]
    private List<GameObject> __AvailableList;
    [NonSerialized]
    private List<GameObject> __EngageList;

    public exUIPrefabPool(GameObject prefab, int maxCacheSize)
    {
        // A null prefab leaves both lists unassigned, so this pool cannot be used.
        if (prefab == null)
        {
            CatDebugger.LogError("prefab == null");
            return;
        }

        if (maxCacheSize < 1)
        {
            CatDebugger.LogError("maxCacheSize < 1");
        }

        __Prefab = prefab;
        __Name = prefab.name;
        __AvailableList = new List<GameObject>();
        __EngageList = new List<GameObject>();

        // When maxCacheSize is below 1, it is logged above and this loop then creates nothing.
        for(int i = 0; i < maxCacheSize; i++)
        {
            GameObject go = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation) as GameObject;
            go.name = __Name;

			go.SetActive(false);
            __AvailableList.Add(go);
			go.transform.SetParent(LocalAssetMgr.GoUIprefabRoot.transform);
		}
    }

    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="go"></param>
    public void Recycle(GameObject go)
    {
        // Only objects that are currently engaged are accepted; all others, including repeat
        // recycles, are ignored.
        if (__EngageList.IndexOf(go) == -1)
        {
            return;
        }

        __EngageList.Remove(go);
        __AvailableList.Add(go);
		// The object keeps its active state, since Recycle only changes its parent.
		go.transform.SetParent(LocalAssetMgr.GoUIprefabRoot.transform);
	}

    public void RecycleAll()
    {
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
            go = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation) as GameObject;
            go.name = __Name;

            go.SetActive(false);
        }

        go.transform.SetParent(null);
        __EngageList.Add(go);
        return go;
    }

    public void PreRequire(int size)
    {
        if (size < 1)
        {
            CatDebugger.LogError(string.Format("预申请 {0} UIPrefab数量小于1", __Name));
            return;
        }
        // When fewer than size clones are available, size new clones are added on top of them: 2
        // available and size 5 leave 7.
        if (__AvailableList.Count >= size)
            return;

        for (int i = 0; i < size; i++)
        {
            GameObject go = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation) as GameObject;
            go.name = __Name;

            go.SetActive(false);
            __AvailableList.Add(go);
            go.transform.SetParent(LocalAssetMgr.GoUIprefabRoot.transform);
        }
    }

    public void Clear()
    {
        // Drops the references to the prefab and to every instance without destroying any
        // GameObject.
        __Prefab = null;
        __Name = string.Empty;
        __AvailableList.Clear();
        __EngageList.Clear();
    }
}
