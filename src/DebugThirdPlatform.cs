/*
 * While the static isOpen flag is set, draws a wider read-only panel, 270 pixels placed 300 from
 * the right edge. It shows the access type from the ThirdPlatformConfig singleton and the server
 * type, name, IP and port from its static members.
 */
using UnityEngine;

/// <summary>
/// Developer panel that shows the platform the build talks to and the server of this login.
/// </summary>
public class DebugThirdPlatform : MonoBehaviour
{
    public static bool isOpen = false;

    public void OnGUI()
    {
        if (!isOpen)
            return;
        int posX = Screen.width - 300;
        int posY = 10;
        int width = 270;
        int height = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(posX, posY, width, height), "Close"))
            isOpen = false;
        posY += height;
        GUI.Label(new Rect(posX, posY, width, height), "Access: " + Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType());
        posY += height;
        GUI.Label(new Rect(posX, posY, width, height), "PHPServerType: " + ThirdPlatformConfig.PHPServerType);
        posY += height;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Server: {0} {1}:{2}", ThirdPlatformConfig.ServerName, ThirdPlatformConfig.ServerIP, ThirdPlatformConfig.ServerPoint));
    }
}
