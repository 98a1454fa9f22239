/*
 * Opens a SQLite configuration database, either directly from the project's
 * ExternalResources/refdata folder or by loading a TextAsset through LocalAssetMgr and copying its
 * bytes to persistentDataPath, then wraps the connection with query, write, transaction and schema
 * helpers. In the asset path, loading finishes in a callback, so IsDone must be true before any
 * other member is used. Close releases the connection and deletes the cached copy.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.IO;

/// <summary>
/// 此类管理全局配置表相关
/// </summary>
public class DataService {

	/// <summary>
	/// Stays null until opened by the constructor (pack mode) or by LoadDataAssetCallBack.
	/// </summary>
	private SQLiteConnection _connection;

	private bool dataBaseIsDone;

	private string databaseName;

	/// <summary>
	/// Remains empty in pack mode, so Close then deletes no file.
	/// </summary>
	private string dbCachePath = string.Empty;

	public DataService(string _databaseName , bool _isPack = false){
		databaseName = _databaseName;

		// Pack mode opens the file read-write in place and is ready at once.
		if (_isPack)
		{
			string databasePath = string.Format(@"{0}/ExternalResources/refdata/{1}",Application.dataPath,_databaseName);
			_connection = new SQLiteConnection (databasePath, SQLiteOpenFlags.ReadWrite,false);
			dataBaseIsDone = true;
		}
		else
		{
			dataBaseIsDone = false;
            string dataAssetName = Path.GetFileNameWithoutExtension(_databaseName);
			Singleton<LocalAssetMgr>.Instance.Load_RefData(dataAssetName, LoadDataAssetCallBack);
		}
	}

	public SQLiteConnection Connection
    {
        get { return _connection; }
    }

	public bool IsDone
	{
		get { return dataBaseIsDone; }
	}

	private void LoadDataAssetCallBack(TextAsset asset)
    {
        // On a failed load IsDone stays false and _connection stays null.
        if (asset == null)
        {
            CatDebugger.LogError("无法加载配置数据库!");
            return;
        }

		dbCachePath = string.Format("{0}/{1}",Application.persistentDataPath,databaseName);
		// An old copy is removed so the new asset bytes fully replace it.
		if(File.Exists(dbCachePath))
		{
			File.Delete(dbCachePath);
		}

		File.WriteAllBytes(dbCachePath,asset.bytes);

		// The cached copy is opened read-only.
		_connection = new SQLiteConnection(dbCachePath, SQLiteOpenFlags.ReadOnly,false);
		dataBaseIsDone = true;

    }

    public void Query<T>(ref T _obj, object _key)
    {
        // Types implementing IDirectSQLiteData use QueryByPK2, which takes no ref; others are
        // filled through QueryByPk by reference.
        if (_obj is IDirectSQLiteData)
        {
			_connection.QueryByPK2(_obj, _key);
        }
        else
        {
            _connection.QueryByPk(ref _obj, _key);
        }
    }

    public int Execute(string _cmdSql, params object[] _args)
    {
        return _connection.Execute(_cmdSql, _args);
    }

    public void Close()
    {
        _connection.Close();


		if(dbCachePath != string.Empty && File.Exists(dbCachePath))
		{
			File.Delete(dbCachePath);
		}
    }

    public int Insert(object _obj)
    {
        return _connection.Insert(_obj);
    }

    public int Update(object _obj)
    {
        return _connection.Update(_obj);
    }

    public int Delete(object _obj)
    {
        return _connection.Delete(_obj);
    }

    public int Delete<T>(object _obj)
    {
        return _connection.Delete<T>(_obj);
    }

    /// <summary>
    /// Inserts the record if none exists with the given key, otherwise updates it.
    /// </summary>
    public int Save(object _obj, object _key)
    {
        // The mapping comes from the object's runtime type, and the key lookup decides the action:
        // a null result inserts, anything else updates.
        TableMapping _dbTable = _connection.GetMapping(_obj.GetType());
        object _record = _connection.Find(_key, _dbTable);
        if (_record == null)
        {
            return _connection.Insert(_obj);
        }
        else
        {
            return _connection.Update(_obj);
        }
    }

    public T Find<T>(int _key) where T : ConfigDataBase, new()
    {
        TableMapping _dbTable = _connection.GetMapping(typeof(T));
        object _record = _connection.Find(_key, _dbTable);
        // Returns null when no row matches the key.
        return _record as T;
    }

    public TableMapping GetMapping<T>() where T : ConfigDataBase ,new()
    {
        return _connection.GetMapping(typeof(T));
    }

    public void BeginTransaction()
    {
        _connection.BeginTransaction();
    }

    public void Commit()
    {
        _connection.Commit();
    }

    public int Vacuum()
    {
        return this.Execute("VACUUM");
    }

    public void DropTable<T>()
    {
        _connection.DropTable<T>();
    }

    public void CreateTable<T>()
    {
        _connection.CreateTable<T>();
    }

    public int GetMaxKey<T>()
    {
        TableMapping _dbTable = _connection.GetMapping(typeof(T));
        if (_dbTable != null)
        {
			SQLiteCommand _cmd = _connection.CreateCommand(_dbTable.GetMaxKeySql);
            int _result = _cmd.ExecuteScalar<int>();
            return _result;
        }
        // A value of -1 means no table mapping was found for T.
        return -1;
    }
}
