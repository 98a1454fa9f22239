/*
 * Owns the SQLite DataService behind the CatConfigDataBase row types, together with the cache size
 * set for each type. Init is a coroutine: it opens the database, waits until the service reports
 * IsDone, registers the table mapping and cache size of each listed row type, and only then sets
 * Inited. DS is null until Init has run, so callers must wait for Init first. CloseDataService
 * closes the service and clears the sizes, so a later Init opens it again, and the other methods
 * pass queries, counts and commands to the connection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

public class CatConfigDataMgr : Singleton<CatConfigDataMgr>
{
    /// <summary>
    /// Database file used when Init gets an empty name.
    /// </summary>
    private const string configDataFileName = "CatConfigData.txt";

    private bool __inited = false;

    private DataService __ds = null;

    /// <summary>
    /// Cache size registered per row type by InitConfigData and read by CatConfigDataBase when it
    /// allocates its ring cache.
    /// </summary>
    private Dictionary<Type, int> CacheSizeDict = new Dictionary<Type, int>();

    /// <summary>
    /// Returns the registered size, or 8 for a type that was never registered.
    /// </summary>
    public int GetCacheSizeByType(Type _type)
    {
        int val;
        if (CacheSizeDict.TryGetValue(_type, out val))
        {
            return val;
        }
        return 8;
    }

    /// <summary>
    /// True from the end of Init until CloseDataService.
    /// </summary>
    public bool Inited
    {
        get
        {
            return __inited;
        }
    }

    public DataService DS
    {
        get
        {
            return __ds;
        }
    }

    //加载数据库
    private IEnumerator LoadDatabase(string _dbName)
    {
        // An empty name, which is Init's default, selects configDataFileName.
        if (_dbName == string.Empty)
        {
            _dbName = configDataFileName;
        }
        __ds = new DataService(_dbName, false);
        // DataService reports readiness through IsDone, so the coroutine yields each frame until
        // it is set.
        while (!__ds.IsDone)
        {
            yield return null;
        }
    }

	/// <summary>
	/// 根据  配置表类型， 设置_cacheSize , 主要用于交表查询缓存， 不设置也可以，程序会自动为缓存开辟空间，只不过可能会频繁分配内存  
    /// 批量查询使用 GetAll<T>() 之前设置也可以发挥 SqlDB 优越性
	/// </summary>
	/// <param name="_cacheSize"></param>
	/// <typeparam name="T"></typeparam>
	private void InitConfigData<T>(int _cacheSize) where T : ConfigDataBase, new()
    {
        // Registers the mapping and size once per type; a repeated call only logs the type name
        // and keeps the first size.
        if (!CacheSizeDict.ContainsKey(typeof(T)))
        {
            DS.GetMapping<T>();
            CacheSizeDict.Add(typeof(T), _cacheSize);
        }
        else
        {
            CatDebugger.Log(typeof(T).ToString());
        }
    }

    //初始化数据服务
    public IEnumerator Init(string _dbName="")
    {
        // Returns at once while the database is open; after CloseDataService the next call opens it again.
        if (Inited) //可重复加载
        {
            yield break;
        }

        // The mappings below need the open connection, so they run only after the load coroutine
        // finishes.
        yield return CoDelegator.Coroutine(LoadDatabase(_dbName));

         //数据库加载完成,首先确保数据结构
        InitConfigData<StageData>(1);
        // Each number is the count of cache slots for its row type: 256 UnitData rows are kept
        // before the oldest is overwritten.
        InitConfigData<UnitData>(256);
        InitConfigData<DoorData>(32);
        InitConfigData<TriggerData>(32);
        InitConfigData<TriggerEventData>(32);
        InitConfigData<RefActor>(128);
        InitConfigData<RefArtFont>(64);
        InitConfigData<RefAudio>(64);
        InitConfigData<RefBuffEffect>(64);
        InitConfigData<RefComboCount>(16);
        InitConfigData<RefMobaSkill>(64);
        InitConfigData<RefFootEffect>(64);
        InitConfigData<RefIcon>(64);
        InitConfigData<RefSkill>(64);
        InitConfigData<RefSkillEffect>(128);
        InitConfigData<RefSkillPhase>(128);
        InitConfigData<RefUniformItem>(128);


        // Set only after the database is open and every mapping is registered.
        __inited = true;
    }

    //同步 sqlite 数据库服务
    public void Query<T>(ref T _t, object _key) where T : ConfigDataBase, new()
    {
        DS.Query(ref _t, _key);
    }

    public void Execute(string _cmdSql, params object[] _args)
    {
        DS.Execute(_cmdSql, _args);
    }

    /// <summary>
    /// 针对 移动平台优化的调用接口
    /// </summary>
    public void CloseDataService()
    {
        // Does nothing unless the service is initialized and has finished opening. Afterwards Init
        // loads again, and cache sizes fall back to 8 until they are registered again.
        if (__inited && __ds != null && __ds.IsDone)
        {
            __ds.Close();
            __inited = false;
            CacheSizeDict.Clear();
        }
    }

    /// <summary>
    /// CreateFlags.None adds no implicit primary-key or index rules, so the mapping follows the
    /// type's attributes.
    /// </summary>
    public TableMapping GetTableMapping(Type _type)
    {
      return   DS.Connection.GetMapping(_type, CreateFlags.None);
    }
    public int Count<T>() where T : new()
    {
       return  DS.Connection.Table<T>().Count();
    }

    /// <summary>
    /// Runs SQLite's VACUUM, which rebuilds the database file, and returns what Execute reports.
    /// </summary>
    public int Vacuum()
    {
        return DS.Execute("VACUUM");
    }

    /// <summary>
    /// Counts first to size the array, then fills it from one enumeration of the same query.
    /// </summary>
    public T[] GetAll<T>() where T : ConfigDataBase, new()
    {
        TableQuery<T> query = DS.Connection.Table<T>();
        int count = query.Count();
        T[] result = new T[count];
        IEnumerator<T> enumerator = query.GetEnumerator();
        int index = 0;
        while (enumerator.MoveNext())
        {
            result[index] = enumerator.Current;
            index++;
        }
        return result;
    }

    /// <summary>
    /// Returns a live enumerator over the table; rows are read only as it advances.
    /// </summary>
    public IEnumerator<T> GetEnumerator<T>() where T : ConfigDataBase, new()
    {
        TableQuery<T> query = DS.Connection.Table<T>();
        return query.GetEnumerator();
    }
}
