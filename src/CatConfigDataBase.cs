/*
 * Base for row types stored in the SQLite config database. It gives each row type a small
 * fixed-size ring cache of rows, looked up by integer primary key. GetDataByKey checks a
 * key-to-slot index, queries CatConfigDataMgr on a miss and writes the row into the next slot,
 * evicting whatever key was there, while GetAll replaces the cache with every row of the table.
 * The cache fields are static in a generic class, so each row type T has its own cache and index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//分页数据
public class CatConfigDataBase<T> : ConfigDataBase where T : ConfigDataBase, new()
{
    /// <summary>
    /// Primary key as read by the Key getter; it is -1 until read.
    /// </summary>
    private int _key = -1;

    /// <summary>
    /// Table mapping of T, fetched on the first Key access; while it is null, the key has not been
    /// read yet.
    /// </summary>
    private SQLite4Unity3d.TableMapping map;


    /// <summary>
    /// Ring-cache slots. They are allocated on the first lookup with the size CatConfigDataMgr
    /// gives for T (8 when none was set), or replaced by GetAll with one slot per row.
    /// </summary>
    private static T[] cache;

    /// <summary>
    /// Maps a cached key to its slot. A hit is still checked against the slot's own key, because
    /// the slot may have been reused.
    /// </summary>
    private static SortedList<int, int> cacheIndexList = new SortedList<int, int>();

    /// <summary>
    /// Next slot to overwrite.
    /// </summary>
    private static int cacheIndex = 0;

    private static bool cacheIsAll = false;


    /// <summary>
    /// Primary-key value that marks a row as not found; Reset writes it into the key column.
    /// </summary>
    private static int notExistKey = -1;

    /// <summary>
    /// Reads the int primary key through the table mapping on first access and returns the stored
    /// value after that. A non-int primary key is logged and -1 is returned.
    /// </summary>
    public override int Key
    {
        get
        {
            if (map == null)
            {
                map = Singleton<CatConfigDataMgr>.Instance.GetTableMapping(typeof(T));
                if (map != null && map.PK != null && map.PK.ColumnType == typeof(int))
                {
                    _key = (int)map.PK.GetValue(this);
                }
                else
                {
                    CatDebugger.LogError("sqlite 配置表不支持字符串做主键");
                }
            }
            return _key;
        }
    }

    /// <summary>
    /// Writes the not-found marker into an int primary key column. String and other key types are
    /// only logged, and a warning is logged on every call.
    /// </summary>
    public override void Reset()
    {
        var mapping = Singleton<CatConfigDataMgr>.Instance.GetTableMapping(typeof(T));
        if (mapping != null && mapping.PK != null)
        {
            if (mapping.PK.ColumnType == typeof(int))
            {
                mapping.PK.SetValue(this, notExistKey);
            }
            else if (mapping.PK.ColumnType == typeof(string))
            {
                CatDebugger.LogError("sqlite 配置表不支持字符串做主键");
            }
            else
            {
                CatDebugger.LogError(string.Format("配置表{0} 主键类型为{1} 无法支持", mapping.TableName, mapping.PK.ColumnType));
            }
        }
        CatDebugger.LogWarning(string.Format("配置表{0} 缓存用尽，是否考虑扩大缓存容量?", mapping.TableName));
    }

    /// <summary>
    /// With a cache of 8, the first eight distinct keys fill slots 0 to 7 and cacheIndex wraps to
    /// 0, so the ninth key evicts the first and removes it from the index. A key the database does
    /// not hold is logged, and its row is returned without being cached.
    /// </summary>
    protected static T GetDataByKey(int _key)
    {

        if (cache == null)
        {
            int cacheSize = Singleton<CatConfigDataMgr>.Instance.GetCacheSizeByType(typeof(T));
            cache = new T[cacheSize];
        }

        int index;
        if (cacheIndexList.ContainsKey(_key))
        {
            index = cacheIndexList[_key];
            if (index < cache.Length)
            {
                if (cache[index] != null && cache[index].Key == _key)
                {
                    return cache[index];
                }
            }
            cacheIndexList.Remove(_key);
        }

        T val = new T();

        Singleton<CatConfigDataMgr>.Instance.Query<T>(ref val, _key);

        if (val.Key == notExistKey)
        {
            CatDebugger.LogError(string.Format("{0} doesn't exist key : {1}", typeof(T).FullName, _key));
            return val;
        }

        int cacheIndexPos = cacheIndex++;
        index = cacheIndexPos;

        if (cacheIndex > cache.Length - 1)
        {
            cacheIndex = 0;
        }


        if (cache[index] != null)
        {
            int oldKey = cache[index].Key;
            if (cacheIndexList.ContainsKey(oldKey))
            {
                cacheIndexList.Remove(oldKey);
            }
        }
        cache[index] = val;

        if (cacheIndexList.ContainsKey(_key))
        {
            cacheIndexList[_key] = index;
        }
        else {
            cacheIndexList.Add(_key, index);
        }
        return cache[index];
    }

    protected static int Count()
    {
       return  Singleton<CatConfigDataMgr>.Instance.Count<T>();
    }

    /// <summary>
    /// Reloads the whole table unless the cache already holds all rows and its length still equals
    /// the row count, so each call runs a count query. Afterwards the next cache miss overwrites
    /// the last slot.
    /// </summary>
    protected static T[] GetAll() {
        if (!cacheIsAll || cache == null || cache.Length != Count())
        {
            cache = Singleton<CatConfigDataMgr>.Instance.GetAll<T>();
            cacheIsAll = true;
            cacheIndex = cache.Length - 1;
            cacheIndexList.Clear();
            for (int i = 0; i < cache.Length - 1; i++)
            {
                cacheIndexList.Add(cache[i].Key, i);
            }
            return cache;
        }
        return cache;
    }

    /// <summary>
    /// Streams rows from the database without touching the cache.
    /// </summary>
    protected static IEnumerator<T> GetEnumeratorT()
    {
        return Singleton<CatConfigDataMgr>.Instance.GetEnumerator<T>();
    }
}
