using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Values and files the game keeps on the device between runs: small settings through PlayerPrefs,
/// files under the persistent data folder.
/// </summary>
public static class LocalSave
{
    #region 键值

    public static bool HasKey(string _key)
    {
        return PlayerPrefs.HasKey(_key);
    }

    /// <summary>
    /// Kept as the int 1 or 0; a missing key reads false.
    /// </summary>
    public static bool GetBool(string _key)
    {
        return PlayerPrefs.GetInt(_key, 0) == 1;
    }

    public static void SetBool(string _key, bool _value)
    {
        PlayerPrefs.SetInt(_key, _value ? 1 : 0);
    }

    public static int GetInt(string _key)
    {
        return PlayerPrefs.GetInt(_key, 0);
    }

    public static void SetInt(string _key, int _value)
    {
        PlayerPrefs.SetInt(_key, _value);
    }

    public static float GetFloat(string _key, float _default = 0f)
    {
        return PlayerPrefs.GetFloat(_key, _default);
    }

    public static void SetFloat(string _key, float _value)
    {
        PlayerPrefs.SetFloat(_key, _value);
    }

    /// <summary>
    /// A missing key reads as the empty string, never null.
    /// </summary>
    public static string GetString(string _key)
    {
        return PlayerPrefs.GetString(_key, string.Empty);
    }

    public static void SetString(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
    }

    #endregion

    #region 文件

    /// <summary>
    /// The writable folder of the device, ending with '/', so a file name can be appended.
    /// </summary>
    public static string GetLocalPath()
    {
        return Application.persistentDataPath.Replace('\\', '/').TrimEnd('/') + "/";
    }

    /// <summary>
    /// Whether the file of that name exists in the writable folder.
    /// </summary>
    public static bool ExistFile(string _fileName)
    {
        return File.Exists(GetLocalPath() + _fileName);
    }

    /// <summary>
    /// Creates the folder when it is missing; false when it cannot be made.
    /// </summary>
    public static bool MakeSureDir(string _dir)
    {
        try
        {
            Directory.CreateDirectory(_dir);
            return true;
        }
        catch (Exception e)
        {
            CatDebugger.LogError(string.Format("创建目录{0}失败: {1}", _dir, e.Message));
            return false;
        }
    }

    /// <summary>
    /// Writes the bytes, replacing the file and creating its folder if needed.
    /// </summary>
    public static void SaveFile(string _path, byte[] _bytes)
    {
        try
        {
            string dir = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(_path, _bytes);
        }
        catch (Exception e)
        {
            CatDebugger.LogError(string.Format("保存文件{0}失败: {1}", _path, e.Message));
        }
    }

    /// <summary>
    /// The file's text, or the empty string when it does not exist.
    /// </summary>
    public static string readFile(string _path)
    {
        if (!File.Exists(_path))
        {
            return string.Empty;
        }
        return File.ReadAllText(_path);
    }

    /// <summary>
    /// Reads through WWW, for paths a plain file read cannot open (an Android package); the empty
    /// string on failure.
    /// </summary>
    public static string readFileByWWW(string _path)
    {
        string url = _path.Contains("://") ? _path : "file://" + _path;
        WWW www = new WWW(url);
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            return string.Empty;
        }
        return www.text;
    }

    public static void DeleteFile(string _path)
    {
        if (File.Exists(_path))
        {
            File.Delete(_path);
        }
    }

    /// <summary>
    /// Deletes everything under the folder, and the folder itself.
    /// </summary>
    public static void DeleteDir(string _dir)
    {
        if (Directory.Exists(_dir))
        {
            Directory.Delete(_dir, true);
        }
    }

    #endregion
}
