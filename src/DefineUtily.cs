using UnityEngine;

/// <summary>
/// Questions about the platform the game runs on.
/// </summary>
public static class DefineUtily
{
    public static bool IsMobile()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
