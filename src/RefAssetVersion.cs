/*
 * Holds one row of the asset version table: relative path, version, priority, size and checksum,
 * plus the fetch URL, local load path, versioned path, local 7z path and install flag that
 * RefAssetVersionMgr fills in after parsing. Enable and NeedPreload classify an entry by its path
 * prefix and extension, and both depend on the DebugAsset.CompressAsset_7z setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RefAssetVersion : CatConfigDataBase<RefAssetVersion> 

{
    public string Path;
    public int Version;
    public int Priority;
    public int Size;
    public string Crc;


    /// <summary>
    /// Fetch location: the package install path for installed entries or the remote CDN base for
    /// remote ones, joined with the versioned path.
    /// </summary>
    private string url;
    public string GetUrl()
    {
        return url;
    }
    public void SetUrl(string url)
    {
        this.url = url;
    }


    /// <summary>
    /// Local load path; for installed .unity3d and .bank entries it equals the fetch URL, otherwise
    /// it sits under LocalSave.GetLocalPath() with .7z swapped for .unity3d, or for .bank under
    /// audio/.
    /// </summary>
    private string loadURL;
    public string GetLoadUrl()
    {
        return loadURL;
    }
    public void SetLoadUrl(string url)
    {
        loadURL = url;
    }
    private string versionPath;
    public string VersionPath
    {
        get
        {
            return versionPath;
        }
        set
        {
            versionPath = value;
        }
    }
	/// <summary>
	/// Set only for .7z entries (by ReAdd only when Version is above 0); empty otherwise.
	/// </summary>
	private string sevenZIPUrl = string.Empty;
	public string SevenZIPUrl
	{
		get
		{
			return sevenZIPUrl;
		}
		set
		{
			sevenZIPUrl = value;
		}
	}
    private bool fromInstal = false;

    public bool IsFromInstal()
    {
        return fromInstal;
    }
    public void SetFromInstal(bool fromInstal)
    {
        this.fromInstal = fromInstal;
    }
    public override string GetFirstKeyName()
    {
        return "Path";
    }

    public override void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        base.LoadByLine(_value, _line);
        Path = GetString("Path");
        Version = GetInt("Version");
        Priority = GetInt("Priority");
        Size = GetInt("Size");
        Crc = GetString("Crc");
    }


    public bool Enable()
    {
        // With 7z compression on only archive paths pass this check, with it off only Unity bundle
        // paths.
        if (DebugAsset.CompressAsset_7z)
        {
            if (!Path.EndsWith(ZipProxy.ZIPFILE_EXT))
            {
                return false;
            }
        }
        else
        {
            if (!Path.EndsWith(ZipProxy.UNITYFILE_EXT))
            {
                return false;
            }
        }
        if (Path.StartsWith("ui/ui_"))
        {
            string skipname = "ui/ui_";
            return Path.StartsWith(skipname);
        }

        return true;
    }

    public bool NeedPreload()
    {
        // "level/" does not match "levels/", so "levels/a.unity3d" returns true even with 7z on,
        // while "effect/b.unity3d" and "audio/c.bank" return false.
        if (Path.StartsWith("level/") || Path.StartsWith("mobbattleactor/") || Path.StartsWith("actormats/") || Path.StartsWith("effect/"))
        {
            return false;
        }
        if (Path.StartsWith("levels/"))
        {
            return true;
        }
        if (Path.StartsWith("audio/"))
        {
            return false;
        }
        if (DebugAsset.CompressAsset_7z)
        {
            return false;
        }
        return true;
    }
}
