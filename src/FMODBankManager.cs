using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Loads the game's sound banks by name and plays its music events. A music name may carry a
/// parameter as "event@@parameter@@value": playing the same event again only changes the
/// parameter, so a track moves to its battle part without restarting.
/// </summary>
public class FMODBankManager
{
    private const string PARAMETER_SEPARATOR = "@@";

    private static FMODBankManager s_instance;

    private List<string> m_loadedBanks = new List<string>();
    // Banks loaded for one scene, unloaded together when the scene ends.
    private List<string> m_sceneBanks = new List<string>();
    // Event path to the music instance playing it.
    private Dictionary<string, EventInstance> m_playingBanks = new Dictionary<string, EventInstance>();
    private float m_faderLevel = 1.0f;

    public static FMODBankManager GetInstances()
    {
        if (s_instance == null)
        {
            s_instance = new FMODBankManager();
        }
        return s_instance;
    }

    public void LoadBank(string _bankName, bool _isSceneBank = false)
    {
        if (string.IsNullOrEmpty(_bankName) || m_loadedBanks.Contains(_bankName))
        {
            return;
        }
        RuntimeManager.LoadBank(FMODManager.GetInstances().GetBankLoadPath(_bankName));
        m_loadedBanks.Add(_bankName);
        if (_isSceneBank)
        {
            m_sceneBanks.Add(_bankName);
        }
    }

    /// <summary>
    /// With _all set the name is ignored: every bank is unloaded, or with _sceneBanksOnly those
    /// loaded for the scene.
    /// </summary>
    public void UnLoadBank(string _bankName, bool _all, bool _sceneBanksOnly)
    {
        List<string> names;
        if (_all)
        {
            names = new List<string>(_sceneBanksOnly ? m_sceneBanks : m_loadedBanks);
        }
        else
        {
            names = new List<string> { _bankName };
        }

        foreach (string name in names)
        {
            if (m_loadedBanks.Remove(name))
            {
                m_sceneBanks.Remove(name);
                RuntimeManager.UnloadBank(FMODManager.GetInstances().GetBankLoadPath(name));
            }
        }
    }

    public EventInstance GetBankEventInstance(string _eventPath)
    {
        if (string.IsNullOrEmpty(_eventPath))
        {
            return null;
        }
        return RuntimeManager.CreateInstance(_eventPath);
    }

    public void PlayOneShot(string _eventPath, Vector3 _position)
    {
        if (string.IsNullOrEmpty(_eventPath))
        {
            return;
        }
        RuntimeManager.PlayOneShot(_eventPath, _position);
    }

    /// <summary>
    /// A _parameterValue of 0 or more replaces the value carried in the name.
    /// </summary>
    public void PlayBank(string _eventName, bool _isStopAll = false, float _parameterValue = -1f)
    {
        if (string.IsNullOrEmpty(_eventName))
        {
            return;
        }
        string[] parts = _eventName.Split(new string[] { PARAMETER_SEPARATOR }, System.StringSplitOptions.None);
        string eventPath = parts[0];
        float value = _parameterValue;
        if (value < 0 && parts.Length > 2)
        {
            float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        if (_isStopAll)
        {
            StopBank(eventPath, true);
        }

        EventInstance instance;
        if (!m_playingBanks.TryGetValue(eventPath, out instance))
        {
            instance = RuntimeManager.CreateInstance(eventPath);
            instance.setVolume(m_faderLevel);
            instance.start();
            m_playingBanks.Add(eventPath, instance);
        }
        if (parts.Length > 1 && value >= 0)
        {
            instance.setParameterValue(parts[1], value);
        }
    }

    /// <summary>
    /// With _isStopAll set every music event stops except the one named, which keeps playing.
    /// </summary>
    public void StopBank(string _eventName, bool _isStopAll)
    {
        string eventPath = string.IsNullOrEmpty(_eventName) ? string.Empty : _eventName.Split(new string[] { PARAMETER_SEPARATOR }, System.StringSplitOptions.None)[0];
        List<string> paths = new List<string>(m_playingBanks.Keys);
        foreach (string path in paths)
        {
            if (_isStopAll ? path != eventPath : path == eventPath)
            {
                EventInstance instance = m_playingBanks[path];
                instance.stop(STOP_MODE.ALLOWFADEOUT);
                instance.release();
                m_playingBanks.Remove(path);
            }
        }
    }

    public bool IsPlaying(string _eventPath)
    {
        return m_playingBanks.ContainsKey(_eventPath);
    }

    public void SetFaderLevel(float _level)
    {
        m_faderLevel = _level;
        foreach (EventInstance instance in m_playingBanks.Values)
        {
            instance.setVolume(_level);
        }
    }

    public float GetFaderLevel()
    {
        return m_faderLevel;
    }
}
