/*
 * Builds the table of asset entries the game loads from. WaitInit clears
 * AssetVersionMgr.sIsProcessOK, parses the install-package version table through InitInstal when
 * enabled, then starts InitRemoteVersionInfo, which merges remote entries through ReAdd and sets
 * the flag that ends the wait. assetVersions maps table keys to the entry in effect,
 * assetVersionsIncludeVer maps load file names to entries, and priorityVersions groups entries by
 * Priority; RefreshAssetVersionByPriority rebuilds that grouping and the FMOD bank registrations
 * after each load. DoRefreshLocalSaveAssetBundle deletes unreferenced local bundles on a worker
 * thread, and FilterToPriority and GetPriorityList read the priority groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Threading;

public class RefAssetVersionMgr : Singleton<RefAssetVersionMgr>
{
    /// <summary>
    /// Highest Priority in assetVersions, recomputed from 0 by RefreshAssetVersionByPriority; it
    /// stays 0 when the table is empty or no priority exceeds 0.
    /// </summary>
    public int MaxPriority = 0;
    
    /// <summary>
    /// Table key to the entry in effect; a remote entry replaces an installed one only with a
    /// higher Version.
    /// </summary>
    public Dictionary<string, RefAssetVersion> assetVersions = new Dictionary<string, RefAssetVersion>();
    /// <summary>
    /// Keyed by the file name of each entry's load path, e.g. "a_ver3.unity3d";
    /// RefreshLocalSaveAssetBundle2 keeps only local files named here.
    /// </summary>
    public Dictionary<string, RefAssetVersion> assetVersionsIncludeVer = new Dictionary<string, RefAssetVersion>();

    /// <summary>
    /// Entries parsed from the install package; InitByInstal copies them into assetVersions before
    /// each merge.
    /// </summary>
    public Dictionary<string, RefAssetVersion> instalAssetVersions = new Dictionary<string, RefAssetVersion>();

    /// <summary>
    /// Priority to (Path to entry), covering every entry in assetVersions.
    /// </summary>
    public Dictionary<int, Dictionary<string, RefAssetVersion>> priorityVersions = new Dictionary<int, Dictionary<string, RefAssetVersion>>(); 



    /// <summary>
    /// Captured by DoRefreshLocalSaveAssetBundle before the worker thread starts;
    /// RefreshLocalSaveAssetBundle2 returns early while it is empty.
    /// </summary>
    static string rootPath = string.Empty;

    /// <summary>
    /// 获取远程Assetbundle的基础地址
    /// </summary>
    /// <returns></returns>
    public static string GetRemoteBasePath()
    {
         return Singleton<AssetVersionMgr>.Instance.GetRemoteAssetsDownloadCDNURL();
    }

    public static string GetInstallAssetPath()
    {
        string strFullPath = string.Empty;
        {
            // Points into the assets folder of the application package under dataPath, ending in
            // "!/assets/InstallAssetBundle/<platform>/".
            strFullPath = string.Format("jar:file://{0}!/assets", UnityEngine.Application.dataPath);
            strFullPath += "/InstallAssetBundle/" + Unity.GetPlatFormName() + "/";
        }
        return strFullPath;
    }

    /// <summary>
    /// Callers must drive this coroutine until it ends. It only finishes once sIsProcessOK is set
    /// by InitRemoteVersionInfo, which also runs when the install file fails to load.
    /// </summary>
    public IEnumerator WaitInit(bool force = false)
    { 
        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " RefAssetVersionMgr WaitInit");

        // Cleared first so the wait loop below ends only when this run's InitRemoteVersionInfo
        // sets it, not on a flag left by an earlier run.
        AssetVersionMgr.sIsProcessOK = false;
        
        if (DebugAsset.Use_InstalAsset)
        {
            string localData = GetInstallAssetPath() + "assetversion.txt";
            
            // A null read is logged and instalAssetVersions keeps its previous contents; the
            // remote step still runs.
            string fileInfo = LocalSave.readFileByWWW(localData);
            
            if (fileInfo == null)
            {
                CatDebugger.LogError("加载本地文件失败 assetversion.txt");
            }
            else
            {
                InitInstal(fileInfo);
            }

        }else
        {
            CatDebugger.LogWarning("Not Use_InstalAsset");
        }
        // Started through CoDelegator; this coroutine then yields one frame at a time until the
        // flag is set.
        CoDelegator.Coroutine(InitRemoteVersionInfo());

        while (!AssetVersionMgr.sIsProcessOK)
        {
            yield return null;
        }
        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " RefAssetVersionMgr WaitInit Inited");
    }


    /// <summary>
    /// 开始解析远程资料信息
    /// </summary>
    /// <returns></returns>
    IEnumerator InitRemoteVersionInfo()
    {
        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " InitRemoteVersionInfo Start");
        // With downloads off the flag is set at once and assetVersions keeps whatever InitInstal
        // built.
        if (!DebugAsset.Use_DownloadAsset)
        {
            CatDebugger.LogWarning("Not Use_DownloadAsset");
            AssetVersionMgr.sIsProcessOK = true;
            yield break;
        }

        // ReAdd runs synchronously, so the flag below is set only after the merge and priority
        // rebuild finish.
        ReAdd();


        AssetVersionMgr.sIsProcessOK = true;
    }

    void InitInstal(string assetInfo)
    {
        CatDebugger.LogWarning("RefAssetVersionMgr InitInstal");

        // Empty text is handled like a failed read: every dictionary is left untouched.
        if(assetInfo==null || string.Empty.Equals(assetInfo))
        {
            CatDebugger.LogError("RefAssetVersionMgr Init Failed");
            return;
        }

        instalAssetVersions.Clear();

        Dictionary<string, Dictionary<string, string>> table = D2TableMgr.LoadTableByText("RefAssetVersion", assetInfo, 2, 3);

        BaseRefDataMgr<RefDataMgr>.LoadByTable(instalAssetVersions, table);

        string url = GetInstallAssetPath();

        foreach (string key in instalAssetVersions.Keys)
        {
            RefAssetVersion value = instalAssetVersions[key];

            if (value == null)
            {
                continue;
            }

            string path = value.Path;

            // For a Path such as "ui/a.unity3d" with Version 3, path becomes "ui/a_ver3.unity3d".
            // With Version 0 or another extension, path stays the unversioned Path.
            string extension = value.Path.Substring(value.Path.LastIndexOf("."));
            if (extension == ".unity3d" || extension == ".7z" || extension == ".bank" || extension == ".ini")
            {
                if (value.Version > 0)
                {
                    path = value.Path.Substring(0, value.Path.LastIndexOf(".")) + "_ver" 
                        + value.Version + extension;
                }
            }

            value.VersionPath = path;


            // Bundles and banks load straight from the package path; archives and .ini files load
            // from local storage, e.g. "audio/m_ver2.7z" is fetched from the package but loaded as
            // "<local>audio/m_ver2.bank".
            if (extension == ".unity3d" || extension == ".bank")
            {
                value.SetLoadUrl(url + path);
                value.SetUrl(url + path);

                value.SetFromInstal(true);
            }
            else
            {
                string loadPath = LocalSave.GetLocalPath();
                if (path.StartsWith("audio/"))
                {
                    loadPath += path.Replace(".7z", ".bank");
                }
                else
                {
                    loadPath += path.Replace(".7z", ".unity3d");
                }

                value.SetLoadUrl(loadPath);
                value.SetUrl(url + path);

                if (extension == ".7z")
                {
                    // Local target for the archive itself, e.g. "<local>ui/a_ver3.7z", separate
                    // from the swapped load path.
                    value.SevenZIPUrl = LocalSave.GetLocalPath() + path;
                }

                value.SetFromInstal(true);
            }
        }



        // InitByInstal must fill assetVersions before RefreshAssetVersionByPriority groups it.
        InitByInstal();
        RefreshAssetVersionByPriority();
    }

    /// <summary>
    /// Add throws if two entries share a load-url file name.
    /// </summary>
    void InitByInstal()
    {
        MaxPriority = 0;
        assetVersions.Clear();
        assetVersionsIncludeVer.Clear();

        foreach (String key in instalAssetVersions.Keys)
        {
            RefAssetVersion value = instalAssetVersions[key];
            // Keys come from one dictionary, so this Add cannot hit a duplicate key.
            assetVersions.Add(key, value);

            string fileName = Path.GetFileName(value.GetLoadUrl());
            assetVersionsIncludeVer.Add(fileName, value);
        }
    }



    void ReAdd()
    {
        // Install entries are restored first, so each merge starts from the package baseline
        // rather than the previous merge.
        Dictionary<string, RefAssetVersion> temp = AssetVersionMgr.sRemoteAssetVersionTxtDic;

        InitByInstal();

        string url = GetRemoteBasePath();

        foreach (String key in temp.Keys)
        {
            RefAssetVersion value = temp[key];

            if (value == null)
            {
                continue;
            }

            // As in InitInstal, Version 0 entries fall back to the unversioned Path for both URLs.
            string extension = value.Path.Substring(value.Path.LastIndexOf("."));
            
            // Defaults used for Version 0 or other extensions: fetch the unversioned Path from the
            // CDN base and load it from local storage under the same Path.
            string fileUrl = url + value.Path;

            string localUrl = LocalSave.GetLocalPath() + value.Path;

            string path = string.Empty;

            if (extension == ".unity3d" || extension == ".7z" || extension == ".bank" || extension == ".ini")
            {
                if (value.Version > 0)
                {
                    // For Path "audio/m.7z" at Version 2: fetch CDN base + "audio/m_ver2.7z", load
                    // "<local>audio/m_ver2.bank", archive "<local>audio/m_ver2.7z".
                    path = value.Path.Substring(0, value.Path.LastIndexOf(".")) + "_ver" + value.Version + extension;
                    fileUrl = url + path;
                    value.VersionPath = path;
                    if (path.StartsWith("audio/"))
                    {
                        localUrl = LocalSave.GetLocalPath() + path.Replace(".7z", ".bank");
                    }
                    else
                    {
                        localUrl = LocalSave.GetLocalPath() + path.Replace(".7z", ".unity3d");
                    }

                    if (extension == ".7z")
                    {
                        value.SevenZIPUrl = LocalSave.GetLocalPath() + path;
                    }
                }
            }

            value.SetUrl(fileUrl);
            value.SetLoadUrl(localUrl);

            RefAssetVersion outv = null;

            // A remote entry wins only with a strictly higher Version; on a tie or lower version
            // the installed entry and its paths stay. The new file name is added before the old
            // one is removed, so Add throws if that name is already present.
            if (assetVersions.TryGetValue(key, out outv))
            {
                if (value.Version > outv.Version)
                {
                    assetVersions[key] = value;

                    string fileName = Path.GetFileName(value.GetLoadUrl());
                    assetVersionsIncludeVer.Add(fileName, value);

                    string oldFileName = Path.GetFileName(outv.GetLoadUrl());
                    assetVersionsIncludeVer.Remove(oldFileName);
                }
            }
            else
            {
                // Keys only in the remote table are added; this Add throws if another entry
                // already uses the same load file name.
                assetVersions.Add(key, value);

                string fileName = Path.GetFileName(value.GetLoadUrl());
                assetVersionsIncludeVer.Add(fileName, value);
            }
        }

        RefreshAssetVersionByPriority();

        CatDebugger.Log(string.Format("RefAssetVersionMgr, cnt: {0}, maxPriority: {1}", assetVersions.Count, MaxPriority));
    }


    void RefreshAssetVersionByPriority()
    {
        MaxPriority = 0;

        priorityVersions.Clear();
        // Bank registrations are cleared first so they match the rebuilt entry set.
        FMODManager.GetInstances().clearBankFileName();

        foreach (RefAssetVersion value in assetVersions.Values)
        {
            Dictionary<string, RefAssetVersion> outv = null;
            if (!priorityVersions.TryGetValue(value.Priority, out outv))
            {
                outv = new Dictionary<string, RefAssetVersion>();
                priorityVersions.Add(value.Priority, outv);
            }
            // Add throws if two entries in assetVersions share a Path within one priority.
            outv.Add(value.Path, value);

            if (value.Priority > MaxPriority)
            {
                MaxPriority = value.Priority;
            }

            // Each audio/ entry registers its version and load path with FMODManager, e.g.
            // audio/m.bank at Version 2 with its local or package load path.
            if (value.Path.StartsWith("audio/"))
            {
                FMODManager.GetInstances().SetBankFileName(value.Path, value.Version);
                FMODManager.GetInstances().SetBankLoadPath(value.Path, value.GetLoadUrl());
            }
        }
    }

    /// <summary>
    /// 废弃
    /// </summary>
    [System.Obsolete("废弃")]
    public void refreshLocalSaveAssetBundle()
    {
        // For each entry, deletes other files in its load folder whose name matches up to the last
        // underscore, e.g. keeping a_ver3.unity3d and deleting a_ver2.unity3d; for level_,
        // effect_, mobbattleactor_ and actormats_ names it deletes every file in the folder and
        // stops scanning it.
        foreach (RefAssetVersion value in this.assetVersions.Values)
        {
            string typeName = value.Path.Substring(value.Path.LastIndexOf("."));
            string fileInfo = Path.GetDirectoryName(value.GetLoadUrl());

            if (typeName == ".unity3d" || typeName == ".7z" || typeName == ".bank" || typeName == ".ini")
            {
                if (Directory.Exists(fileInfo))
                {
                    string tFileName = Path.GetFileName(value.GetLoadUrl());

                    string[] fi = Directory.GetFiles(fileInfo);

                    foreach (string name in fi)
                    {
                        string postfix = name.Substring(name.LastIndexOf("."));
                        if (postfix == ".unity3d" || postfix == ".7z" || postfix == ".bank" || postfix == ".ini")
                        {
                            if(name.LastIndexOf("_") > 0 && tFileName.LastIndexOf("_") > 0)
                            {
                                string realName = Path.GetFileName(name).Substring(0, Path.GetFileName(name).LastIndexOf("_"));
                                if (tFileName != Path.GetFileName(name) && tFileName.Substring(0, tFileName.LastIndexOf("_")) == realName)
                                {
                                    if (File.Exists(name))
                                    {
                                        if (tFileName.StartsWith("level_") || tFileName.StartsWith("effect_") || tFileName.StartsWith("mobbattleactor_") || tFileName.StartsWith("actormats_"))
                                        {
                                            //删除匹配文件所有存在的版本
                                            foreach (string file in fi)
                                            {
                                                LocalSave.DeleteFile(file);
                                            }
                                            break;
                                        }
                                        File.Delete(name);
                                    }
                                }
                            }
                           
                        }
                    }
                    
                }
            }
        }
    }

    public void DoRefreshLocalSaveAssetBundle()
    {
        rootPath = LocalSave.GetLocalPath();
        // The scan runs on a new thread and reads rootPath and assetVersionsIncludeVer without
        // locking, so those must not change until it ends.
        Thread t = new Thread(RefreshLocalSaveAssetBundle2);
        t.Start();
    }

    public void RefreshLocalSaveAssetBundle2()
    {
        if (string.IsNullOrEmpty(rootPath))
        {
            Debug.LogError("rootPath is error!");
            return;
        }

        IList<FileInfo> fileList = GetFiles(rootPath);

        for (int i = 0; i < fileList.Count; i++)
        {
            FileInfo fileInfo = fileList[i];

            // Config, server, debug and version-table files are skipped whatever else their names
            // hold.
            if (fileInfo.Name.Contains("CatConfigData") 
                || fileInfo.Name.Contains("test.server")
                || fileInfo.Name.Contains("mivito.server")
                || fileInfo.Name.Contains("external.server")
                || fileInfo.Name.Contains("debug")
                || fileInfo.Name.Contains("assetversion"))
            {
                continue;
            }

            // Only .unity3d and .ini files whose name is no entry's load file name are deleted;
            // a_ver2.unity3d goes once the entry points at a_ver3.unity3d. .7z and .bank files
            // stay, and a failed delete is swallowed so the scan goes on.
            if (!assetVersionsIncludeVer.ContainsKey(fileInfo.Name))
            {
                try
                {
                    if (fileInfo.Extension.Equals(".unity3d") || fileInfo.Extension.Equals(".ini"))
                    {
                        CatDebugger.Log("删除无用资源文件" + fileInfo.Name);

                        fileInfo.Delete();
                    }
                }
                catch { }
            }

        }
    }

    /// <summary>
    /// Adds every subdirectory depth-first; a subdirectory that cannot be listed stays in the list
    /// but its subtree is skipped, while a failure at strPath itself propagates.
    /// </summary>
    static void GetDirectorys(string strPath, ref List<string> lstDirect)
    {
        DirectoryInfo root = new DirectoryInfo(strPath);
        DirectoryInfo[] dirs = root.GetDirectories();
        foreach (var item in dirs)
        {
            try
            {
                lstDirect.Add(item.FullName);
                GetDirectorys(item.FullName, ref lstDirect);
            }
            catch { }
        }
    }

    /// <summary>
    /// Lists files of strPath and every collected subdirectory; a folder whose files cannot be read
    /// is skipped.
    /// </summary>
    static IList<FileInfo> GetFiles(string strPath)
    {
        List<FileInfo> lstFiles = new List<FileInfo>();
        List<string> lstStrFile = new List<string>();
        lstStrFile.Add(strPath);
        DirectoryInfo root = null;
        GetDirectorys(strPath, ref lstStrFile);
        foreach (string dir in lstStrFile)
        {
            try
            {
                root = new DirectoryInfo(dir);
                lstFiles.AddRange(root.GetFiles());
            }
            catch { }
        }

        return lstFiles;
    }

    //获取该级以前的所有级别的资源
    public List<RefAssetVersion> FilterToPriority(int cur)
    {
        List<RefAssetVersion> list = new List<RefAssetVersion>();
       
        // Groups start at 1, so priority 0 or below is never returned; cur 3 gathers groups 1, 2
        // and 3 in order, skipping absent ones, and cur below 1 yields an empty list.
        for (int i = 1; i <= cur; i++)
        {
            Dictionary<string, RefAssetVersion> versions = null;
            if (priorityVersions.TryGetValue(i, out versions))
            {
                list.AddRange(versions.Values);
            }
        }

        return list;
    }

    //获取该级所有的资源
    public List<RefAssetVersion> GetPriorityList(int cur)
    {
        List<RefAssetVersion> list = new List<RefAssetVersion>();

        Dictionary<string, RefAssetVersion> versions = null;
        // An absent priority yields an empty list, not null.
        if (priorityVersions.TryGetValue(cur, out versions))
        {
            list.AddRange(versions.Values);
        }

        return list;
    }

}
