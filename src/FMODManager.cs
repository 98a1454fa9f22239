using System.Collections.Generic;
using System.IO;

/// <summary>
/// Knows, for each sound bank of the asset version list, the versioned file and where it is loaded
/// from, so banks asked for by name load the copy that the version check brought in.
/// </summary>
public class FMODManager
{
    private static FMODManager s_instance;

    // Bank name, as "music" for "audio/music.7z", to its versioned file name and to its load path.
    private Dictionary<string, string> m_bankFileNames = new Dictionary<string, string>();
    private Dictionary<string, string> m_bankLoadPaths = new Dictionary<string, string>();
    private bool m_isLoadBankOK = false;

    public static FMODManager GetInstances()
    {
        if (s_instance == null)
        {
            s_instance = new FMODManager();
        }
        return s_instance;
    }

    public void setIsLoadBankOK(bool _isOK)
    {
        m_isLoadBankOK = _isOK;
    }

    public void clearBankFileName()
    {
        m_bankFileNames.Clear();
        m_bankLoadPaths.Clear();
    }

    /// <summary>
    /// Version 3 of "audio/music.7z" is the file "music_ver3.bank"; version 0 keeps the plain name.
    /// </summary>
    public void SetBankFileName(string _path, int _version)
    {
        string bankName = BankName(_path);
        m_bankFileNames[bankName] = _version > 0 ? bankName + "_ver" + _version + ".bank" : bankName + ".bank";
    }

    public void SetBankLoadPath(string _path, string _loadUrl)
    {
        m_bankLoadPaths[BankName(_path)] = _loadUrl;
    }

    /// <summary>
    /// The load path the version list gave, else the versioned file name, else the name as asked.
    /// </summary>
    public string GetBankLoadPath(string _bankName)
    {
        string bankName = BankName(_bankName);
        string path;
        if (m_bankLoadPaths.TryGetValue(bankName, out path) && !string.IsNullOrEmpty(path))
        {
            return path;
        }
        if (m_bankFileNames.TryGetValue(bankName, out path))
        {
            return path;
        }
        return _bankName;
    }

    private static string BankName(string _path)
    {
        return Path.GetFileNameWithoutExtension(_path);
    }
}
