/*
 * Draws an IMGUI column near the right screen edge while the static isOpen flag is set. It shows a
 * Close button, the current quality level, and one button per level that applies that level.
 */
using UnityEngine;

/// <summary>
/// Developer panel that switches the graphics quality level.
/// </summary>
public class DebugQuality : MonoBehaviour
{
    public static bool isOpen = false;

    public void OnGUI()
    {
        if (!isOpen)
            return;
        int posX = Screen.width - 150;
        int posY = 10;
        int width = 120;
        // Button height scales with screen height, giving 40 pixels on a 640-pixel-tall screen.
        int height = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(posX, posY, width, height), "Close"))
            isOpen = false;
        posY += height;
        GUI.Label(new Rect(posX, posY, width, height), "Quality: " + Singleton<CatQualitySetting>.Instance.GetQualityLevel());
        foreach (QualityLevel level in new[] { QualityLevel.Low, QualityLevel.Med, QualityLevel.High })
        {
            posY += height;
            if (GUI.Button(new Rect(posX, posY, width, height), level.ToString()))
                Singleton<CatQualitySetting>.Instance.SetQualityLevel(level);
        }
    }
}
