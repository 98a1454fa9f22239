/*
 * Fixed-size pool of prefab instances, reached through their component T and kept as a stack in
 * data whose top free slot is idx. Init clones the prefab size times and stores each component in
 * both initData and data. Request pops the slot at idx and Return pushes an item back above it.
 * Reset rebuilds the stack from initData. The pool never grows, and it never changes an item's
 * active state.
 */
using System;
using UnityEngine;

[Serializable]
public class exComponentPool<T> where T : Component
{
	[NonSerialized]
    public GameObject prefab;

	[NonSerialized]
	public int size;
	[NonSerialized]
    public int idx;

    [NonSerialized]
    public T[] data;
    [NonSerialized]
    public T[] initData;

	public exComponentPool()
    {
    }

    public void Init(GameObject _prefab, int _size)
    {
        prefab = _prefab;
        size = _size;

        initData = new T[size];
        data = new T[size];

        if (prefab != null)
        {
            for (int i = 0; i < size; ++i)
            {
                var itemObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

                initData[i] = itemObject.GetComponent<T>();
                data[i] = initData[i];
            }
        }

        // idx = size - 1 marks every slot free, and -1 means none is left.
        idx = size - 1;
    }

	public void Reset()
	{
		for (int i = 0; i < size; i++)
		{
            data[i] = initData[i];
		}

        idx = size - 1;
	}
	

	public T Request()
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

    public T Request(Vector2 _pos)
    {
        var item = Request();
        // Keeps the item's current z, so placing it by a 2D position does not change its depth.
        item.transform.position = new Vector3(_pos.x, _pos.y, item.transform.position.z);

        return item;
    }

    public T Request(Vector3 _pos, Quaternion _rot)
    {
        var item = Request();
        item.transform.position = _pos;
        item.transform.rotation = _rot;
        
        return item;
    }

    public void Return(T _item)
    {
        idx++;
        data[idx] = _item;
    }
}
