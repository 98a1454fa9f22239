/*
 * Loads asset bundles from local files and reads assets out of them. Every path goes through
 * LoadAssetBundleFormLocal. It first asks UnLoadAssetBundle for a bundle already held under the
 * short URL. Otherwise it maps the URL to its zip-extension key in RefAssetVersionMgr, opens the
 * file named by that version entry and hands the bundle to UnLoadAssetBundle for later calls. The
 * coroutine variants wrap the same lookup and report through callbacks, and the asset loaders then
 * read assets by name or take the main asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  负责AssetBundle管理，从本地加载AssetBundle资源
/// </summary>
public class AssetBundleMgr : Singleton<AssetBundleMgr> {
    static readonly string UNITYFILE_EXT = ZipProxy.UNITYFILE_EXT;
    static readonly string ZIPFILE_EXT = ZipProxy.ZIPFILE_EXT;

    /// <summary>
    /// Returns null when the version table has no entry for the key or the file cannot be opened.
    /// Example: a short URL 'x/y' followed by the unity extension is looked up as 'x/y' followed by
    /// the zip extension.
    /// </summary>
    public static AssetBundle LoadAssetBundleFormLocal(string _shortUrl, bool _isAsync)
    {
        AssetBundle ab = UnLoadAssetBundle.Instance.GetLocalAssetBundle(_shortUrl, string.Empty, false, _isAsync);
        if (ab == null)
        {
            string zipFile = _shortUrl.Replace(UNITYFILE_EXT, ZIPFILE_EXT);

            RefAssetVersion verInfo = null;
            if (!RefAssetVersionMgr.Instance.assetVersions.TryGetValue(zipFile, out verInfo))
            {
                CatDebugger.LogError("LoadAssetBundleFormLocal: RefAssetVersionMgr not exist info for " + zipFile);
                return null;
            }
            
            // unityFile is only used by the warning below, which maps the key back to the unity
            // extension for the log.
            string unityFile = zipFile;
            if (zipFile.EndsWith(ZIPFILE_EXT))
            {
                unityFile = zipFile.Replace(ZIPFILE_EXT, UNITYFILE_EXT);
            }

            CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " LoadAssetBundleFormLocal : " + unityFile);

            // The file is opened from the version entry's load URL, not from the short URL;
            // _isAsync is only passed on to UnLoadAssetBundle.
            ab = AssetBundle.CreateFromFile(verInfo.GetLoadUrl());

            if (ab != null)
            {
                // Stored under the caller's short URL rather than the zip key, so the cache check
                // at the top finds it on the next call.
                UnLoadAssetBundle.Instance.saveLocalAssetBundle(_shortUrl,string.Empty, string.Empty, ab, _isAsync, false);
            }
        }
        return ab;
    }

    /// <summary>
    /// blockSize only selects the path. Zero or less yields one frame and completes with whatever
    /// the first lookup returned, possibly null. A positive value needs a version entry under
    /// shortUrl exactly as given, retries the file open and reports progress 1.0 with the entry's
    /// size before completing.
    /// </summary>
    public static IEnumerator CO_LoadAssetBundleFormLocal(string shortUrl, int blockSize, Action<float, long> processFunc = null, Action<AssetBundle> completeFunc = null)
    {
        AssetBundle ab = LoadAssetBundleFormLocal(shortUrl, true);
        if (blockSize <= 0)
		{
			yield return null;
		}
		else
		{
            RefAssetVersion verInfo = null;
            if (!RefAssetVersionMgr.Instance.assetVersions.TryGetValue(shortUrl, out verInfo))
            {
                CatDebugger.LogError("CO_LoadAssetBundleFormLocal: RefAssetVersionMgr not exist info for " + shortUrl);
                if (completeFunc != null)
                {
                    completeFunc(null);
                }
                yield break;
            }

            // When a block size is given, the bundle is opened from file only if the earlier
            // call did not return it.
            if (ab == null)
            {
                ab = AssetBundle.CreateFromFile(verInfo.GetLoadUrl());
                if (ab != null)
                {
                    UnLoadAssetBundle.Instance.saveLocalAssetBundle(shortUrl, string.Empty, string.Empty, ab, true, false);
                }
            }
            if (ab != null)
            {
                if (processFunc != null)
                {
                    processFunc(1.0f, verInfo.Size);
                }
                yield return null;
            }
		}
		
		if (completeFunc!=null) 
		{
            completeFunc(ab);
		}
    }

    /// <summary>
    /// Does nothing unless DebugAsset.CompressAsset_7z is set. A bundle already held is passed to
    /// completeFunc after one frame. Otherwise the key is switched to the zip extension, which the
    /// positive-blockSize path of CO_LoadAssetBundleFormLocal needs for its version lookup, and
    /// that coroutine is awaited.
    /// </summary>
    IEnumerator GetCachedAsync(string shortUrl, int blockSize = 0, Action<float, long> processFunc = null, Action<AssetBundle> completeFunc = null) 
	{
		if (DebugAsset.CompressAsset_7z)
		{
            AssetBundle ab = UnLoadAssetBundle.Instance.GetLocalAssetBundle(shortUrl, string.Empty, false, true);

			if (ab == null)
			{
				string assetBundleKey = shortUrl;
				if (!shortUrl.EndsWith(ZIPFILE_EXT))
				{
					assetBundleKey = shortUrl.Replace(UNITYFILE_EXT, ZIPFILE_EXT);
				}

				yield return CoDelegator.Coroutine(CO_LoadAssetBundleFormLocal(assetBundleKey, blockSize, processFunc, completeFunc));
			}
			else
			{
				yield return null;
				CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " GetCachedAsync1 none key: " + shortUrl);
				if (completeFunc!=null) 
				{
					completeFunc(ab);
				}
			}
		}			
	}

	/// <summary>
	/// A null name still opens and stores the bundle but returns null. An empty name returns the
	/// bundle's main asset, and any other name loads that asset as T. Failures return null and are
	/// logged only when _logError is true.
	/// </summary>
	public T LoadAsset<T>(string _shortUrl,string _name,bool _logError = true) where T : UnityEngine.Object
	{
        AssetBundle ab = LoadAssetBundleFormLocal(_shortUrl, false);
        if (null == ab)
		{
            return null;
        }
		T asset = null;
        if (_name == null)
        {
            return null;
        }
        else if (_name == string.Empty)
        {
            asset = ab.mainAsset as T;
            if (null == asset)
            {
                if(_logError)CatDebugger.LogError("Failed to load " + _name + " from " + _shortUrl);
            }
            return asset;
        }

        asset = ab.Load(_name, typeof(T)) as T;

		if (null == asset)
		{
			if(_logError)CatDebugger.LogError("Failed to load " + _name + " from " + _shortUrl);
		}
		return asset;
	}

	/// <summary>
	/// The body runs only when the iterator is stepped. Each completed run calls _onComplete once,
	/// with null for a missing bundle, an empty name or a failed load.
	/// </summary>
	public IEnumerator Co_LoadAsset<T>(Action<T> _onComplete,string _shortUrl,string _name,bool _logError = true) where T : UnityEngine.Object
    {
        AssetBundle ab = LoadAssetBundleFormLocal(_shortUrl, true);
        if (null == ab)
		{
            _onComplete(null);
            yield break;
        }
		T asset = null;
		// An empty name is reported and the callback receives null.
		if(_name == string.Empty)
		{
            CatDebugger.LogError("Co_LoadAsset Failed to load name = '' from " + _shortUrl);
            _onComplete(asset);
            yield break;
        }
		AssetBundleRequest request = ab.LoadAsync(_name, typeof(T));
		yield return request;
		asset = request.asset as T;
		if (null == asset)
		{
			if(_logError)CatDebugger.LogError("Co_LoadAsset Failed to load " + _name + " from " + _shortUrl);
		}
        _onComplete(asset);
	}

    /// <summary>
    /// Callers must check for a null request before yielding on it; the bundle itself is opened
    /// synchronously even though the asset load is asynchronous.
    /// </summary>
    public AssetBundleRequest LoadAssetAsync<T>(string _shortUrl,string _name,bool _logError = true) where T : UnityEngine.Object
	{
        
        AssetBundle ab = LoadAssetBundleFormLocal(_shortUrl,true);
        // A missing bundle returns null.
        if (null == ab)
        {
            return null;
        }
        return ab.LoadAsync(_name, typeof(T));
	}
}
