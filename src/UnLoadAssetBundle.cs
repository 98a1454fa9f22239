/*
 * Caches loaded AssetBundles in static maps and unloads them on request. Dependency bundles are
 * keyed by bundle name, then asset name, then dependency name. Main bundles are keyed by bundle
 * name, then asset name. Standalone bundles go into a sync or an async map by name, and names with
 * the kept prefixes are also copied into a map that makes the standalone unload paths skip Unload.
 * UnLoadAllAssetBundle drives UnLoadSomeAssetBundle, which drives UnLoadOneAssetBundle, and each
 * leaves removal of the entry it is enumerating to its caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maps are static, so every instance shares them, and they hold their bundles until the unload
/// methods clear them.
/// </summary>
public class UnLoadAssetBundle : Singleton<UnLoadAssetBundle> {
	// 本地所有的main AssetBundle列表
	private static Dictionary<string, Dictionary<string, Dictionary<string, AssetBundle>>> mLocalDependenciesAssetBundleDic = new Dictionary<string, Dictionary<string, Dictionary<string, AssetBundle>>>();
	/// <summary>
	/// Bundle name to asset name to main AssetBundle, filled by saveLocalMainAssetBundle and read
	/// by GetLocalAssetBundle in dependency mode.
	/// </summary>
	private static Dictionary<string, Dictionary<string, AssetBundle>> mLocalDependenciesMainAssetBundleDic = new Dictionary<string, Dictionary<string, AssetBundle>>();
	private static Dictionary<string, AssetBundle> mLocalAllAssetBundleDic = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// A name can sit in both this map and the sync map; the unload methods then call Unload only
    /// once for it.
    /// </summary>
    private static Dictionary<string, AssetBundle> mLocalAsyncAllAssetBundleDic = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Entries are added only in saveLocalAssetBundle and are not removed or cleared anywhere here,
    /// so these bundles stay reachable through GetLocalAssetBundle after the other maps are
    /// cleared.
    /// </summary>
    private static Dictionary<string, AssetBundle> mLocalUnLoadAllAssetBundleDic = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// 得到本地AssetBundle
	/// </summary>
	public AssetBundle GetLocalAssetBundle(string _assetBundleName, string _assetName, bool _isDependencies, bool _isAsync = false) {
		// 最终需要的AssetBundle
		AssetBundle assetBundle = null;

		// 如果是加载依赖资源的
		if (_isDependencies) {
			// 如果依赖集合中包含该资源
			if (mLocalDependenciesMainAssetBundleDic.ContainsKey(_assetBundleName)) {
				// 得到依赖的AssetBundle
				Dictionary<string, AssetBundle> localDependenciesAssetBundle = mLocalDependenciesMainAssetBundleDic[_assetBundleName];

				// 如果依赖的AssetBundle中，包含该资源
				if (localDependenciesAssetBundle.ContainsKey(_assetName)) {
					// 则从指定的依赖中得到该资源
					assetBundle = localDependenciesAssetBundle[_assetName];
				}
			}
		}
		else {
			// Lookup order is sync map, then async map, then kept map; null is returned when none
			// has the name.
			if (mLocalAllAssetBundleDic.ContainsKey(_assetBundleName)) {
				// 加载单个AssetBundle
				assetBundle = mLocalAllAssetBundleDic[_assetBundleName];
			}
			else if (mLocalAsyncAllAssetBundleDic.ContainsKey(_assetBundleName)) {
				// 加载单个AssetBundle
				assetBundle = mLocalAsyncAllAssetBundleDic[_assetBundleName];
			}
            else if (mLocalUnLoadAllAssetBundleDic.ContainsKey(_assetBundleName))
            {
                // 找到AssetBundle
                assetBundle = mLocalUnLoadAllAssetBundleDic[_assetBundleName];
            }
        }

		// 返回AssetBundle
		return assetBundle;
	}

	/// <summary>
	/// 保存AssetBundle
	/// </summary>
	public void saveLocalAssetBundle(string _assetBundleName, string _assetName, string _dependenciesAssetName, AssetBundle _assetBundle, bool _isAsync = false, bool isDependencies = true) {
		// 是依赖资源的话
		if (isDependencies) {
			// 依赖的AssetBundle列表
			Dictionary<string, Dictionary<string, AssetBundle>> localDependenciesAssetBundle = null;

			// AssetBundle列表
			Dictionary<string, AssetBundle> localAssetBundle = null;

			// 如果依赖列表中已经包含服务，说明已经保存了
			if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName)) {
				localDependenciesAssetBundle = mLocalDependenciesAssetBundleDic[_assetBundleName];
				
				if (localDependenciesAssetBundle.ContainsKey(_assetName)) {
					localAssetBundle = localDependenciesAssetBundle[_assetName];
					// Dictionary.Add throws ArgumentException if this asset already lists the same
					// dependency name, so each dependency is saved once per asset until that asset
					// is unloaded.
					localAssetBundle.Add(_dependenciesAssetName, _assetBundle);
				}
				else {
					localAssetBundle = new Dictionary<string, AssetBundle>();
					localAssetBundle.Add(_dependenciesAssetName, _assetBundle);
					localDependenciesAssetBundle.Add(_assetName, localAssetBundle);
                }
			}
			else {
				// First save under this bundle name builds all three levels at once.
				localDependenciesAssetBundle = new Dictionary<string, Dictionary<string, AssetBundle>>();
				localAssetBundle = new Dictionary<string, AssetBundle>();

				localAssetBundle.Add(_dependenciesAssetName, _assetBundle);
				localDependenciesAssetBundle.Add(_assetName, localAssetBundle);
				mLocalDependenciesAssetBundleDic.Add(_assetBundleName, localDependenciesAssetBundle);
			}
		}
		else {
            // Add throws if the name is already in the chosen map; saving once sync and once async
            // puts it in both maps.
            if (_isAsync)
            {
                mLocalAsyncAllAssetBundleDic.Add(_assetBundleName, _assetBundle);
            }
            else {
				mLocalAllAssetBundleDic.Add(_assetBundleName, _assetBundle);
            }

            // With the last argument false this is true only for the kept prefixes, so those
            // bundles are also recorded in the kept map. Saving the name again replaces the entry there.
            if (IsUnLoadAssetBundle(_assetBundleName, string.Empty, string.Empty, false))
            {
                mLocalUnLoadAllAssetBundleDic[_assetBundleName] = _assetBundle;
            }
        }
	}

	/// <summary>
	/// 保存main的AssetBundle
	/// </summary>
	public void saveLocalMainAssetBundle(string _assetBundleName, string _assetName, AssetBundle _assetBundle) {
		Dictionary<string, AssetBundle> localAssetBundle = null;

		if (mLocalDependenciesMainAssetBundleDic.ContainsKey(_assetBundleName)) {
			localAssetBundle = mLocalDependenciesMainAssetBundleDic[_assetBundleName];
			if (localAssetBundle.ContainsKey(_assetName)) {
				// Unlike the dependency save, this overwrites an existing entry instead of
				// throwing.
				localAssetBundle[_assetName] = _assetBundle;
			}
			else {
				localAssetBundle.Add(_assetName, _assetBundle);
			}
		}
		else {
			localAssetBundle = new Dictionary<string, AssetBundle>();
			localAssetBundle.Add(_assetName, _assetBundle);
			mLocalDependenciesMainAssetBundleDic.Add(_assetBundleName, localAssetBundle);
		}
	}

	/// <summary>
	/// 卸载掉一个AssetBundle
	/// </summary>
	public void UnLoadOneAssetBundle(string _assetBundleName, string _assetName, bool _isDependencies, bool _isRemoveOne = true, bool _unloadAllLoadedObjects = false) {
		// 如果是卸载依赖资源的
		if (_isDependencies) {
			// 如果依赖集合中包含该资源
			if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName)) {
				// 得到依赖的AssetBundle
				Dictionary<string, Dictionary<string, AssetBundle>> localDependenciesAssetBundle = mLocalDependenciesAssetBundleDic[_assetBundleName];
				
				// 如果依赖的AssetBundle中，包含该资源
				if (localDependenciesAssetBundle.ContainsKey(_assetName)) {
					// 得到卸载指定文件
					Dictionary<string, AssetBundle> assetBundle = localDependenciesAssetBundle[_assetName];

                    // 进行卸载AssetBundle
                    foreach (KeyValuePair<string, AssetBundle> kvp in assetBundle) {
                        // Unload runs only when IsUnLoadAssetBundle returns true. That happens
                        // when no other asset entry of this bundle also lists this dependency.
                        if (!IsUnLoadAssetBundle(_assetBundleName, _assetName, kvp.Key, true))
                        {
                            // 已经从unload列表里面删除了，就不必再次unload
                        }
                        else
                        { 
                            kvp.Value.Unload(_unloadAllLoadedObjects);
                        }
                    }
                    // Clearing but keeping the entry matters when UnLoadSomeAssetBundle passes
                    // _isRemoveOne false. If assets A and B both list dependency D, D is skipped
                    // while A is processed because B still lists it. It is unloaded when B is
                    // processed, since A's map is now empty.
                    assetBundle.Clear();
					
					// 删除资源
					if (_isRemoveOne) {
						// UnLoadSomeAssetBundle passes false here because removing keys during its
						// foreach over this map would throw InvalidOperationException.
						localDependenciesAssetBundle.Remove(_assetName);
					}
				}
			}

			// 如果依赖集合中包含该资源
			if (mLocalDependenciesMainAssetBundleDic.ContainsKey(_assetBundleName) && mLocalDependenciesMainAssetBundleDic[_assetBundleName].ContainsKey(_assetName)) {
				// The main entry is only dropped from the map; no Unload is called on it.
				mLocalDependenciesMainAssetBundleDic[_assetBundleName].Remove(_assetName);
			}
		}
		else {
            // True means no Unload is needed, either because the name is kept or because it was
            // already unloaded from the sync map. Example: a name in both maps that isn't kept is
            // unloaded from the sync map, and its async entry is only removed.
            bool isUnload = false;
            if (mLocalUnLoadAllAssetBundleDic.ContainsKey(_assetBundleName))
            {
                isUnload = true;
            }

            if (mLocalAllAssetBundleDic.ContainsKey(_assetBundleName)) {
                // 卸载掉AB
                if (isUnload)
                {
                    mLocalAllAssetBundleDic.Remove(_assetBundleName);
                }
                else
                {
                    mLocalAllAssetBundleDic[_assetBundleName].Unload(_unloadAllLoadedObjects);
                    isUnload = true;

                    // 删除AB
                    mLocalAllAssetBundleDic.Remove(_assetBundleName);
                }
			}
			if (mLocalAsyncAllAssetBundleDic.ContainsKey(_assetBundleName)) {
                // 卸载掉AB
                if (isUnload)
                {
                    mLocalAsyncAllAssetBundleDic.Remove(_assetBundleName);
                }
                else
                {
                    mLocalAsyncAllAssetBundleDic[_assetBundleName].Unload(_unloadAllLoadedObjects);
                    isUnload = true;

                    // 删除AB
                    mLocalAsyncAllAssetBundleDic.Remove(_assetBundleName);
                }
			}
		}
	}

	/// <summary>
	/// 卸载掉Dependencies的AssetBundle
	/// </summary>
	public void UnLoadSomeAssetBundle(string _assetBundleName, bool _isDependencies, bool _isRemoveSame = true, bool _unloadAllLoadedObjects = false) {
		if (_isDependencies) {
			// 如果依赖集合中包含该资源
			if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName)) {
				// 得到依赖的AssetBundle
				Dictionary<string, Dictionary<string, AssetBundle>> localDependenciesAssetBundle = mLocalDependenciesAssetBundleDic[_assetBundleName];
				
				// 进行卸载AssetBundle
				foreach (KeyValuePair<string, Dictionary<string, AssetBundle>> kvp in localDependenciesAssetBundle) {
					// False leaves each asset key in place while it is being enumerated; the whole
					// map is cleared after the loop instead.
					UnLoadOneAssetBundle(_assetBundleName, kvp.Key, _isDependencies, false, _unloadAllLoadedObjects);
				}
				localDependenciesAssetBundle.Clear();

				// 需要清掉
				if (_isRemoveSame) {
					mLocalDependenciesAssetBundleDic.Remove(_assetBundleName);
				}
			}
		}
		else {
			// 卸载单个AB
			UnLoadOneAssetBundle(_assetBundleName, string.Empty, _isDependencies, false, _unloadAllLoadedObjects);
		}
	}

	/// <summary> 
	/// 卸载掉所有的AssetBundle
	/// </summary>
	public void UnLoadAllAssetBundle(bool _unloadAllLoadedObjects, bool _unloadAssetObject = false, bool _needGc = true) {
		// 进行卸载AssetBundle
		foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, AssetBundle>>> kvp in mLocalDependenciesAssetBundleDic) {
			// False for _isRemoveSame leaves the outer map unchanged during this foreach; it is
			// cleared right after the loop.
			UnLoadSomeAssetBundle(kvp.Key, true, false, _unloadAllLoadedObjects);
		}
		mLocalDependenciesAssetBundleDic.Clear();
		// Main bundles are dropped from the map without Unload calls.
		mLocalDependenciesMainAssetBundleDic.Clear();

		// 进行卸载单个AssetBundle
		foreach (KeyValuePair<string, AssetBundle> kvp in mLocalAllAssetBundleDic) {
            // Kept bundles skip Unload, but their sync and async entries are still cleared below
            // while the kept map holds on to them.
            if (!mLocalUnLoadAllAssetBundleDic.ContainsKey(kvp.Key))
            { 
                kvp.Value.Unload(_unloadAllLoadedObjects);
            }

            // 防止，同步异步同时Load一个AssetBundle
			if (mLocalAsyncAllAssetBundleDic.ContainsKey(kvp.Key)) {
                // This is a different dictionary from the one being enumerated, so removal is
                // allowed. It stops the next loop from unloading the same name a second time.
                mLocalAsyncAllAssetBundleDic.Remove(kvp.Key);
            }
		}

		// 进行卸载单个AssetBundle
		foreach (KeyValuePair<string, AssetBundle> kvp in mLocalAsyncAllAssetBundleDic) {
            if (!mLocalUnLoadAllAssetBundleDic.ContainsKey(kvp.Key))
            { 
                kvp.Value.Unload(_unloadAllLoadedObjects);
            }
		}

		// 清掉列表数据
		mLocalAllAssetBundleDic.Clear();
        mLocalAsyncAllAssetBundleDic.Clear();

        // 是否释放资源
        if (_unloadAssetObject)
        {
            ClearLocalAssetBundleMgrCache();
        }
        UIWindowController.Instance.ClearAssetObject();
        // Frees assets that nothing references anymore once the bundles and cached objects above
        // are released; GC.Collect then forces a managed collection when _needGc is true.
        Resources.UnloadUnusedAssets();

        // 是否触发GC
        if (_needGc)
        {
            GC.Collect();
        }
    }

	/// <summary>
	/// 卸载掉所有资源
	/// </summary>
	public void ClearLocalAssetBundleMgrCache() {
		LocalAssetMgr.Instance.ClearCacheDic();
	}

	/// <summary>
	/// 是否需要进行卸载AssetBundle
	/// </summary>
	private bool IsUnLoadAssetBundle(string _assetBundleName, string _assetName, string _assetBundleDependenciesName, bool _isDependencies) {
		// In dependency mode, true means the dependency may be unloaded. In standalone mode, true
		// means the name has a kept prefix, which saveLocalAssetBundle uses to fill the kept map.
		bool isUnLoad = true;
		if (_isDependencies) {
			// 如果依赖集合中包含该资源
			if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName)) {
				// 得到依赖的AssetBundle
				Dictionary<string, Dictionary<string, AssetBundle>> localDependenciesAssetBundle = mLocalDependenciesAssetBundleDic[_assetBundleName];
				
				// 如果依赖的AssetBundle中，包含该资源
				foreach (KeyValuePair<string, Dictionary<string, AssetBundle>> kvp in localDependenciesAssetBundle) {
					// 而且也同时是，依赖
					if (kvp.Key == _assetName) {
					}
					else {
                        // The caller's own entry is skipped, so only another entry that lists the
                        // dependency makes the result false.
                        if (kvp.Value.ContainsKey(_assetBundleDependenciesName)) {
                            isUnLoad = false;
                            break;
                        }
                    }
				}
			}
		}
		else {
			// Example: a name such as ui/main returns true, while a name with none of the four
			// prefixes returns false. StartsWith here is case-sensitive.
			if (!_assetBundleName.StartsWith("shared") && !_assetBundleName.StartsWith("ui/") && !_assetBundleName.StartsWith("refdata") && !_assetBundleName.StartsWith("loadingScenes")) {
				isUnLoad = false;
                return isUnLoad;
            }
		}
		
		return isUnLoad;
	}

	/// <summary>
	/// 得到某一个具体的AssetBundle
	/// </summary>
	public AssetBundle GetOneAssetBundle(string _assetBundleName, string _assetName, string _assetBundleDependenciesName) {
		if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName)) {
			// 得到依赖的AssetBundle
			Dictionary<string, Dictionary<string, AssetBundle>> localDependenciesAssetBundle = mLocalDependenciesAssetBundleDic[_assetBundleName];
			
			// 如果依赖的AssetBundle中，包含该资源
			foreach (KeyValuePair<string, Dictionary<string, AssetBundle>> kvp in localDependenciesAssetBundle) {
                // Returns the dependency from the first asset entry that lists it, in the
                // dictionary's enumeration order.
                if (kvp.Value.ContainsKey(_assetBundleDependenciesName))
                {
                    return kvp.Value[_assetBundleDependenciesName];
                }
			}
		}

		// Reached when the bundle name isn't recorded or no asset entry lists the dependency name.
		return null;
	}
}
