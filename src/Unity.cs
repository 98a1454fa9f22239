using UnityEngine;

/// <summary>
/// Shortcuts over the engine: vector component setters, level loading, legacy animation speed and
/// the platform and network names.
/// </summary>
public static class Unity
{
    #region Vector3

    public static Vector3 SetX(this Vector3 _v, float _x)
    {
        _v.x = _x;
        return _v;
    }

    public static Vector3 SetY(this Vector3 _v, float _y)
    {
        _v.y = _y;
        return _v;
    }

    public static Vector3 SetZ(this Vector3 _v, float _z)
    {
        _v.z = _z;
        return _v;
    }

    #endregion

    /// <summary>
    /// Loads the scene, replacing the current one unless _additive.
    /// </summary>
    public static void LoadLevel(string _sceneName, bool _additive)
    {
        if (_additive)
        {
            Application.LoadLevelAdditive(_sceneName);
        }
        else
        {
            Application.LoadLevel(_sceneName);
        }
    }

    public static T GetComponent<T>(GameObject _go) where T : Component
    {
        return _go != null ? _go.GetComponent<T>() : null;
    }

    #region Animation

    /// <summary>
    /// The state the legacy animation is playing, or its default clip's state when none plays.
    /// </summary>
    public static AnimationState GetPlayingAnimation(Animation _anim)
    {
        AnimationState first = null;
        foreach (AnimationState state in _anim)
        {
            if (_anim.IsPlaying(state.name))
            {
                return state;
            }
            if (first == null || (_anim.clip != null && state.clip == _anim.clip))
            {
                first = state;
            }
        }
        return first;
    }

    public static void ChangeAnimationSpeed(Animation _anim, float _speed)
    {
        foreach (AnimationState state in _anim)
        {
            state.speed = _speed;
        }
    }

    #endregion

    #region 平台与网络

    /// <summary>
    /// The folder name of the platform's asset bundles.
    /// </summary>
    public static string GetPlatFormName()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            default:
                return "pc";
        }
    }

    /// <summary>
    /// Whether the connection is good enough for large downloads: Wi-Fi or cable, not mobile data.
    /// </summary>
    public static bool IsWellNetwork()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static string GetNetTypeName()
    {
        return Application.internetReachability.ToString();
    }

    #endregion
}
