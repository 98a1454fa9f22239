/*
 * Loads asset bundles together with the dependencies listed in per-category tables, and loads
 * scenes after their bundles. Each of the three categories (effect, level, actormats) has a
 * dictionary from bundle name to an ordered list of versioned bundle names, parsed lazily from an
 * ini file found through RefAssetVersionMgr. GetAssetBundle walks such a list, reusing bundles
 * UnLoadAssetBundle already holds and opening the rest from their version entries' files. Asset
 * loads go through GetAssetBundle, and scene loads go through LoadSceneAssetBundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
///  负责AssetBundle管理，按配置表中的依赖关系加载AssetBundle资源和场景
/// </summary>
public class LoadAssetBundle : Singleton<LoadAssetBundle>
{
	public static string EFFECT_ASSETBUNDLE_NAME = "effect";
	public static string LEVELS_ASSETBUNDLE_NAME = "level";    
	public static string ACTOR_MATS_ASSETBUNDLE_NAME = "actormats";    

	public static string SHARED_ASSETBUNDLE_NAME = "shared.unity3d";
	
	/// <summary>
	/// key: loadassetbundlename values:assetbundledependencies
	/// </summary>
	public Dictionary<string, List<string>> mEffect_LoadSomeAssetBundleDic = new Dictionary<string, List<string>>();   //存储资源配置之间的关系，用来保证资源加载可靠性。	
	public Dictionary<string, List<string>> mLevels_LoadSomeAssetBundleDic = new Dictionary<string, List<string>>();   //存储资源配置之间的关系，用来保证资源加载可靠性。
    public Dictionary<string, List<string>> mActorMats_LoadSomeAssetBundleDic = new Dictionary<string, List<string>>();   //存储资源配置之间的关系，用来保证资源加载可靠性。
    

    /// <summary>
    /// Table paths are the category name plus a fixed ini name, e.g.
    /// 'effect/effect_loadSomeAssetBundle.ini', and serve as keys into the version table.
    /// </summary>
    string mEffect_LoadSomeAssetBundle_ShortPath = EFFECT_ASSETBUNDLE_NAME + "/" + "effect_loadSomeAssetBundle.ini";
    string mLevels_LoadSomeAssetBundle_ShortPath = LEVELS_ASSETBUNDLE_NAME + "/" + "level_loadSomeAssetBundle.ini";
    string mActorMats_LoadSomeAssetBundle_ShortPath = ACTOR_MATS_ASSETBUNDLE_NAME + "/" + "actormats_loadSomeAssetBundle.ini";

	#region 通过AssetBundle加载资源

    /// <summary>
    /// 根据ini配置文件初始化加载资源字典
    /// </summary>
	public void InitLoadAssetBundleDic(ref Dictionary<string, List<string>> _dic, string _shortPath)
    {
        string fileContent = null;
        RefAssetVersion verInfo = null;
        // Without a version entry the dictionary is left untouched, so an empty category
        // dictionary triggers another parse attempt on its next use.
        if (!RefAssetVersionMgr.Instance.assetVersions.TryGetValue(_shortPath, out verInfo))
        {
            CatDebugger.LogError("RefAssetVersionMgr not exist info for " + _shortPath);
            return;
        }

        string localFilePath = verInfo.GetLoadUrl();

        if (_dic == null)
            _dic = new Dictionary<string, List<string>>();

        if (localFilePath == null || localFilePath.Length < 1)
        {
            CatDebugger.LogError("加载本地加载资源配置表失败，原因 filePath==null");
            return;
        }
        // The file is read directly first, and through WWW only if that gives nothing.
        fileContent = LocalSave.readFile(localFilePath); //本地读取file
        

        if (fileContent == null || fileContent.Length < 1)
        {
            fileContent = LocalSave.readFileByWWW(localFilePath); //安卓手机中data目录读取有问题，需要使用www
            if (fileContent == null || fileContent.Length < 1)
            {
                CatDebugger.LogError("加载本地加载资源配置表失败，原因 fileContent == null");
                return;
            }
        }
       

        // Entries are split on '@_dps_num_@', a key from its dependencies on '@_dps_key_@' and
        // dependencies on '@_dps_info_@', with empty pieces dropped. Example:
        // 'a@_dps_key_@x_ver1@_dps_info_@a_ver2@_dps_num_@b' gives a → [x_ver1, a_ver2] and b →
        // [].
        string[] line = fileContent.Split(new string[] { "@_dps_num_@" }, StringSplitOptions.RemoveEmptyEntries);
        for (int j = 0; j < line.Length; j++)
        {
            string singleLine = line[j];
            string[] values = singleLine.Split(new string[]{"@_dps_key_@"},StringSplitOptions.RemoveEmptyEntries);

            
            // An entry without dependencies maps to an empty list. Add throws on a repeated key,
            // which stops parsing and leaves the earlier entries in place.
            if (values.Length < 2 || values[1] == string.Empty)
            {
                List<string> keyDependencies = new List<string>();                
                _dic.Add(values[0], keyDependencies);      
            }
            else
            {
                string[] dependenciesAB = values[1].Split(new string[]{"@_dps_info_@"},StringSplitOptions.RemoveEmptyEntries);
                List<string> keyDependencies = new List<string>(dependenciesAB);                
                _dic.Add(values[0], keyDependencies);                
            }
        }
    }

    /// <summary>
    ///  根据ab的_shortUrl参数，返回配置表中的加载资源字典
    /// </summary>
    Dictionary< string, List<string> > GetLoadSomeAssetBundleDic(string _shortUrl)
    {
        Dictionary< string, List<string> > dic = null;

        // Only the three category names are recognised, and any other value returns null. Each
        // table is parsed on first use, and again on later calls while it stays empty.
        string abName = _shortUrl;
        if(abName == EFFECT_ASSETBUNDLE_NAME)
        {
            if (mEffect_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mEffect_LoadSomeAssetBundleDic, mEffect_LoadSomeAssetBundle_ShortPath);
            }
            dic = mEffect_LoadSomeAssetBundleDic;
        }
        else if (abName == LEVELS_ASSETBUNDLE_NAME)
        {
            if (mLevels_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mLevels_LoadSomeAssetBundleDic, mLevels_LoadSomeAssetBundle_ShortPath);
            }
            dic = mLevels_LoadSomeAssetBundleDic;
        }
        else if (abName == ACTOR_MATS_ASSETBUNDLE_NAME)
        {
            if (mActorMats_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mActorMats_LoadSomeAssetBundleDic, mActorMats_LoadSomeAssetBundle_ShortPath);
            }
            dic = mActorMats_LoadSomeAssetBundleDic;
        }
        return dic;
    }

    /// <summary>
    ///  根据配置表中的依赖关系加载并返回_name对应的AssetBundle
    /// </summary>
    UnityEngine.AssetBundle GetAssetBundle(string _shortUrl,string _name)
    {
        // _shortUrl must be one of the three category names because dic is dereferenced below;
        // _name is both the table key and the bundle name.
        string abName = _name;

        Dictionary< string, List<string> > dic = GetLoadSomeAssetBundleDic(_shortUrl);

        string dirName = _shortUrl;

        // A bundle already held for this directory and name is returned without touching the
        // table.
        UnityEngine.AssetBundle ab = UnLoadAssetBundle.Instance.GetLocalAssetBundle(dirName, abName, true, false);
        if (ab != null)
            return ab;
        
        List<string> strList = null;

        if (dic.ContainsKey(abName))
        {
            strList = dic[abName];
        }            
        else
        {
            // A name missing from the table falls through with no entries, so the result is
            // whatever the final lookup finds.
            CatDebugger.LogError(string.Format("----------assetbundle:{0}加载失败，原因：加载配置表里面没有该项！", abName));
            strList = new List<string>();
        }

        int loopTime = 0;

        // List order matters. Each entry is loaded in turn and the last one is registered as the
        // main bundle for this name, so the table must list dependencies first and the bundle
        // itself last.
        foreach (string str in strList)
        {
            loopTime++;
            string key = string.Empty;

            // The key is the entry up to its last '_ver', taken only when that occurs past index
            // 1: 'tree_ver3' gives 'tree', while 'a_ver2' or a name without '_ver' gives an empty
            // key.
            if (str.LastIndexOf("_ver") > 1)
            {
                key = str.Substring(0, str.LastIndexOf("_ver"));
            }

            // A bundle already held under this key is reused; on the last entry it is still
            // registered as main.
            ab = UnLoadAssetBundle.Instance.GetOneAssetBundle(dirName, abName, key);
            
            if (ab != null)
            {
                if (loopTime == strList.Count)
                {
                    UnLoadAssetBundle.Instance.saveLocalMainAssetBundle(dirName,abName, ab);
                }
            }
            else
            {
                StringBuilder tempssb = new StringBuilder();
                tempssb.Append(dirName);
                tempssb.Append("/");
                tempssb.Append(key);

                // The version table is tried with '.unity3d' first and then '.7z' for 'dir/key'.
                // If neither exists, the whole load returns null, while dependencies opened in
                // earlier iterations stay registered.
                RefAssetVersion verInfo = null;
                RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.unity3d", tempssb.ToString()), out verInfo);
                if (verInfo == null)
                {
                    RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.7z", tempssb.ToString()), out verInfo);
                    
                    if (verInfo == null)
                    {
                        CatDebugger.LogError(string.Format("-----RefAssetVersionMgr.Instance.assetVersions.TryGetValue AssetBundle is Null name={0}",tempssb.ToString()));
                        return null;
                    }
                }

                string uri = verInfo.GetLoadUrl();
                string fileUrl = verInfo.GetLoadUrl();

                // Opened bundles are saved with their key so later lookups reuse them; a failed
                // open logs the load URL and the loop goes on.
                ab = UnityEngine.AssetBundle.CreateFromFile(fileUrl);
                if (ab != null)
                {
                    //在byte[]中不事先加载mainAsset是无法加载资源的
                    if (loopTime == strList.Count)
                    {
                        UnLoadAssetBundle.Instance.saveLocalMainAssetBundle(dirName,abName, ab);
                    }                    
                    UnLoadAssetBundle.Instance.saveLocalAssetBundle(dirName,abName, key, ab, false,true);
                }
                else
                {
                    CatDebugger.LogError(uri);
                }            
            }
        }

        // The result comes from the same lookup as at the start, so it is whatever the loop
        // registered for this directory and name, or null.
        return UnLoadAssetBundle.Instance.GetLocalAssetBundle(dirName, abName, true, false); 
    }

    /// <summary>
    /// 加载场景assetbundle,这些assetbundle里面存放的是Unity3D闭包，Unity3D会自动分析该依赖，不用特别配置
    /// </summary>
    void LoadSceneAssetBundle(string _levelName)
    {
		// Nothing is loaded when DebugAsset.Load_LocalAsset is set.
		if(DebugAsset.Load_LocalAsset)
			return;
        
        string abName = _levelName;

        // Scenes always use the level table. Unlike GetAssetBundle, nothing is registered as a
        // main bundle; the scene's bundles only have to be open before the level loads.
        Dictionary<string, List<string>> dic = GetLoadSomeAssetBundleDic(LEVELS_ASSETBUNDLE_NAME);

        // A level missing from the table is logged and its bundles are skipped.
        List<string> strList = null;
        if (!dic.TryGetValue(abName, out strList))
        {
            CatDebugger.LogError(string.Format("----------level:{0}加载失败，原因：加载配置表里面没有该项！", abName));
            return;
        }

        int loopTime = 0;

        foreach (string str in strList)
        {
            loopTime++;
            string key = string.Empty;

            // Same key rule as GetAssetBundle: 'forest_ver2' gives 'forest'.
            if (str.LastIndexOf("_ver") > 1)
            {
                key = str.Substring(0, str.LastIndexOf("_ver"));
            }

            UnityEngine.AssetBundle ab = UnLoadAssetBundle.Instance.GetOneAssetBundle(LEVELS_ASSETBUNDLE_NAME, abName, key);
            // A bundle already held needs no work.
            if (ab != null)
            {
            }
            else
            {
                StringBuilder tempssb = new StringBuilder();
                tempssb.Append(LEVELS_ASSETBUNDLE_NAME);
                tempssb.Append("/");
                tempssb.Append(key);

                RefAssetVersion verInfo = null;
                // A dependency with no version entry under '.unity3d' or '.7z' stops the loop and
                // leaves later entries unloaded; a file that fails to open is logged and skipped.
                RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.unity3d", tempssb.ToString()), out verInfo);
                if (verInfo == null)
                {
                    RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.7z", tempssb.ToString()), out verInfo);

                    if (verInfo == null)
                    {
                        CatDebugger.LogError(string.Format("-----RefAssetVersionMgr.Instance.assetVersions.TryGetValue AssetBundle is Null name={0}", tempssb.ToString()));
                        return;
                    }
                }

                string uri = verInfo.GetLoadUrl(); //uri+path/fileName

                uri =  verInfo.GetLoadUrl();
                string fileUrl = verInfo.GetLoadUrl();

                ab = UnityEngine.AssetBundle.CreateFromFile(fileUrl);
                
                if (ab != null)
                {
                    UnLoadAssetBundle.Instance.saveLocalAssetBundle(LEVELS_ASSETBUNDLE_NAME, abName, key, ab, false,true);
                }
                else
                {
                    CatDebugger.LogError(string.Format("-----CreateFormFile AssetBundle is Null name={0}", str));
                }
            }
        }
    }

    /// <summary>
    /// Goes through GetAssetBundle, so dependencies are loaded first. A missing bundle or asset
    /// returns null, and a missing asset is logged only when _logError is true.
    /// </summary>
    T LoadAssetForDependencies<T>(string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        UnityEngine.AssetBundle ab = GetAssetBundle(_shortUrl, _name);
        if (null == ab) 
        {
            CatDebugger.LogError(string.Format(" LoadAset {0}  name={1}  ab == null", _shortUrl,_name));
            return null; 
        }
        T asset = null;

        asset = ab.Load(_name, typeof(T)) as T;

        if (null == asset)
        {
            if (_logError)
            {
                CatDebugger.LogError(string.Format(" Failed to load {0}  name={1}  ab == null", _shortUrl, _name));
            }
        }

        return asset;
    }

    /// <summary>
    /// Opens the bundle and its dependencies synchronously when the iterator first steps, then
    /// waits on the asynchronous asset load; _onComplete receives null for a missing bundle or
    /// asset.
    /// </summary>
    IEnumerator Co_LoadAssetForDependencies<T>(Action<T> _onComplete, string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {

        UnityEngine.AssetBundle ab = GetAssetBundle(_shortUrl, _name);
        if (null == ab)
        {
            _onComplete(null);
            yield break;
        }
        T asset = null;
        if(_name == string.Empty)
        {
            CatDebugger.LogError("Co_LoadAsset Failed to load name = '' from " + _shortUrl);
            _onComplete(asset);
        }
        UnityEngine.AssetBundleRequest co = ab.LoadAsync(_name, typeof(T));

        yield return co;

        asset = co.asset as T;
        if (null == asset)
        {
            if(_logError)CatDebugger.LogError("Co_LoadAsset Failed to load " + _name + " from " + _shortUrl);
        }

        _onComplete(asset);
    }

	/// <summary>
	/// The level's bundles are opened before the scene load is requested. Only the asynchronous
	/// modes return an AsyncOperation; the synchronous ones return null.
	/// </summary>
	public UnityEngine.AsyncOperation LoadLevel(string _levelName,bool _additive = false,bool _async = false)
	{
        LoadSceneAssetBundle(_levelName);

		if(_async == true) 
		{
			if(_additive)
			{
				return Application.LoadLevelAdditiveAsync(_levelName);
			}
			else 
			{
				return Application.LoadLevelAsync(_levelName);					
			}
		}
		else
		{
			if(_additive)
			{
				Application.LoadLevelAdditive(_levelName);
			}
			else 
			{
				Application.LoadLevel(_levelName);					
			}
			return null;
		}
	}

    public T LoadAsset<T>(string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        return LoadAssetForDependencies<T>(_shortUrl, _name, _logError);
    }

    public IEnumerator Co_LoadAsset<T>(Action<T> _onComplete, string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        // Returns the inner iterator unstarted, so nothing is loaded until the caller runs it as a
        // coroutine.
        return Co_LoadAssetForDependencies<T>(_onComplete,_shortUrl, _name, _logError);
    }

	/// <summary>
	/// In order to preload the shader we call the Shader.WarmupAllShaders function when we load the first level. 
	/// We´re using a tiny bundle which includes all the shaders used by scene. 
	/// Calling this function early is very similar to the "Always Included Shaders" section in the Graphics settings, 
	/// but in addition it makes Unity load all the Shader Resources immediately instead of gradually with every material.
	/// </summary>
	public void LoadAllSharedAssets()
	{
		// Both steps are timed in milliseconds with Environment.TickCount.
		int t = System.Environment.TickCount;

		// A null name makes LoadAsset open and store the shared bundle and then return null
		// without loading an asset, so the return value is discarded.
		Singleton<AssetBundleMgr>.Instance.LoadAsset<UnityEngine.Object>("shared.unity3d", null);
		
		CatDebugger.Log("-------------LoadAsset Shaders :" + (System.Environment.TickCount - t) + "ms");

		t = System.Environment.TickCount;
		// Runs after the shared bundle has been opened by the call above.
		Shader.WarmupAllShaders();
		CatDebugger.Log("-------------WarmupAllShaders :" + (System.Environment.TickCount - t) + "ms");
	}

    #endregion
}
