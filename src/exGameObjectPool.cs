/*
 * Fixed-size stack pool of inactive prefab clones. Init, using either the serialized prefab and
 * size or its arguments, fills initData and data and sets idx to the top slot. Co_Init does the
 * same work as a coroutine, creating one clone per frame. Request pops data[idx], Return pushes an
 * item back, and Reset rebuilds the stack from initData. Clear destroys the instances in initData
 * and drops both arrays, so Init must run again before the pool is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class exGameObjectPool
{
    public GameObject prefab;

	/// <summary>
	/// Serialized, unlike idx and the arrays, so the parameterless Init can use the count set on
	/// the object.
	/// </summary>
	public int size;
	[NonSerialized]
    public int idx;

    [NonSerialized]
    public GameObject[] data;
    [NonSerialized]
    public GameObject[] initData;

	public exGameObjectPool()
    {
    }

    public void Init()
    {
        Init(prefab, size);
    }

	public void Init(GameObject _prefab, int _size)
    {
        prefab = _prefab;
        size = _size;

        initData = new GameObject[size];
        data = new GameObject[size];

        if (prefab != null)
        {
            for (int i = 0; i < size; ++i)
            {
                var itemObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                // Strips Unity's clone suffix, so a prefab named Bullet yields clones named Bullet
                // instead of Bullet(Clone).
                itemObject.name = itemObject.name.Substring(0, itemObject.name.LastIndexOf("(Clone)"));
                itemObject.SetActive(false);

                initData[i] = itemObject;
                data[i] = initData[i];
            }
        }
		
        idx = size - 1;
    }

    public IEnumerator Co_Init(GameObject _prefab, int _size, GameObject _Parent = null)
	{
		prefab = _prefab;
		size = _size;

		initData = new GameObject[size];
		// Under StartCoroutine each yield return null waits one frame, so size 10 spreads the work
		// over about 12 frames.
		yield return null;
		data = new GameObject[size];
		yield return null;
				
		if (prefab != null)
		{
			for (int i = 0; i < size; ++i)
			{
				// Unlike Init, these clones keep the (Clone) suffix in their names and can be
				// parented under _Parent.
				GameObject obj  = GameObject.Instantiate(prefab,Vector3.zero,Quaternion.identity) as GameObject;
				obj.SetActive(false);
				if (_Parent != null)
				{
					obj.transform.SetParent(_Parent.transform);
				}
				initData[i] 	= obj;
				data[i] 		= initData[i];
				yield return null;
			}
		}
		
		// idx is set last, so the pool is ready only after the coroutine has run to completion.
		idx = size - 1;
	}
	
	public void Clear()
	{
		for (int i = 0; i < size; ++i)
		{
			// The bool test on a UnityEngine.Object also skips entries that were already destroyed
			// elsewhere.
			if (initData != null && initData[i])
			{
				UnityEngine.Object.Destroy(initData[i]);
			}
		}
		idx = 0;
		initData = null;
		data = null;
	}

	public void Reset()
	{
		for (int i = 0; i < size; i++)
		{
            data[i] = initData[i];
		}

        idx = size - 1;
	}
	

	public GameObject Request()
	{
		if (idx < 0)
		{
			CatDebugger.LogError("Error: the pool do not have enough free item.");
			return null;
		}

        var itemObject = data[idx];
	
		idx--;

        return itemObject;
	}

    public GameObject Request(Vector2 _pos)
    {
        var item = Request();
        item.transform.position = new Vector3(_pos.x, _pos.y, item.transform.position.z);

        return item;
    }

    public GameObject Request(Vector3 _pos, Quaternion _rot)
    {
        var item = Request();
        item.transform.position = _pos;
        item.transform.rotation = _rot;
        
        return item;
    }

    public T Request<T>() where T : MonoBehaviour
    {
        var item = Request();
        // Unity's bool conversion turns the null from an empty pool into a null T; GetComponent
        // also returns null when the object has no T.
        if (item)
        {
            return item.GetComponent<T>();
        }
        else
        {
            return null;
        }
    }

    public T Request<T>(Vector2 _pos) where T : MonoBehaviour
    {
        var item = Request(_pos);
        if (item)
        {
            return item.GetComponent<T>();
        }
        else
        {
            return null;
        }
    }

    public T Request<T>(Vector3 _pos, Quaternion _rot) where T : MonoBehaviour
    {
        var item = Request(_pos, _rot);
        if (item)
        {
            return item.GetComponent<T>();
        }
        else
        {
            return null;
        }
    }

    public void Return(GameObject _item)
    {
        idx++;
        // Detaches the object from its parent, but leaves its active state to the caller.
        _item.transform.SetParent(null);
        data[idx] = _item;
    }
}
