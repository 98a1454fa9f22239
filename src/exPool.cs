/*
 * Pool of plain objects created with new T(), kept in data, where idx counts the items handed out.
 * Request returns data[idx] and then advances idx; Return steps idx back and stores the item in
 * that slot. Reset restores data from initData and sets idx to 0. Resize only grows the pool by
 * appending new objects, and Request with autoResize quadruples the size when every item is out.
 */
using System;
using UnityEngine;

[Serializable]
public class exPool<T> where T : class, new()
{
	[NonSerialized]
	public int size;
	[NonSerialized]
    public int idx;
    [NonSerialized]
    public T[] data;
    [NonSerialized]
    public T[] initData;

	public exPool()
    {
    }

    public void Init(int _size)
    {
        size = _size;

        initData = new T[size];
        data = new T[size];

        for (int i = 0; i < size; ++i)
        {
            T item = new T();
            initData[i] = item;
            data[i]     = initData[i];
        }

        idx = 0;
    }

	public void Reset()
	{
		for (int i = 0; i < size; ++i)
		{
            data[i] = initData[i];
		}

        idx = 0;
	}

	public bool Resize(int _size)
	{
        if (_size <= size)
	    {
	        return false;
	    }
        
        // initData keeps its existing order and appends the new items, so a later Reset restores
        // every item exactly once.
        var oldInitData = initData;
        initData = new T[_size];
        for (int i = 0; i < _size; ++i)
        {
            if (i < size)
            {
                initData[i] = oldInitData[i];
            }
            else
            {
                T item = new T();
                initData[i] = item;
            }
        }
        
        var oldData = data;
        data = new T[_size];
        for (int i = 0; i < _size; ++i)
        {
            // Slots below the old size keep whatever data held, including returned items that may
            // now sit in a different order; the new slots share the new objects with initData.
            data[i] = i < size ? oldData[i] : initData[i];
        }

	    size = _size;
	    return true;
	}

    /// <summary>
    /// Number of free items: with size 4 and two requests out, idx is 2 and 2 remain.
    /// </summary>
    public int RemainSize()
    {
        return size - idx;
    }

    public T Request(bool autoResize = false)
    {
        if (idx >= size)
        {
            if (autoResize)
            {
                CatDebugger.LogWarning("Warning: the pool do not have enough free item, would resize it.");
                // With size 8 and all items handed out, Resize(32) adds 24 new items, and data[8]
                // is returned next.
                Resize(size * 4);
            }
            else
            {
                CatDebugger.LogError("Error: the pool do not have enough free item.");
                return null;
            }
        }

        var itemObject = data[idx++];
        return itemObject;
    }

    public void Return(T _item)
    {
        // When nothing has been handed out, the return is logged and the item is not stored.
        if (idx <= 0)
        {
            CatDebugger.LogError("Error: the pool do not have used any item.");
            return;
        }

        data[--idx] = _item;
    }
}
