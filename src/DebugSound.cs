/*
 * Draws a small immediate-mode panel near the top right while the static isOpen flag is set. It
 * shows the music and effect volumes of the SoundManager singleton to two decimals, and its
 * buttons set both volumes to 0 or both to 1.
 */
using UnityEngine;

/// <summary>
/// Developer panel that shows the music and effect volumes and mutes or restores them.
/// </summary>
public class DebugSound : MonoBehaviour
{
    public static bool isOpen = false;

    public void OnGUI()
    {
        if (!isOpen)
            return;
        int posX = Screen.width - 150;
        int posY = 10;
        int width = 120;
        // Row height scales with screen height against 640 pixels. A 1280-high screen gives 40 *
        // 1280 / 640 = 80, and the integer division drops any fraction.
        int height = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(posX, posY, width, height), "Close"))
            isOpen = false;
        SoundManager sound = SingletonMonoBehaviour<SoundManager>.Instance;
        posY += height;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Music {0:0.00} SFX {1:0.00}", sound.GetMusicVolumn(), sound.GetSoundEffectVolumn()));
        posY += height;
        if (GUI.Button(new Rect(posX, posY, width, height), "Mute"))
        {
            sound.SetMusicVolumn(0f);
            sound.SetSoundEffectVolumn(0f);
        }
        posY += height;
        if (GUI.Button(new Rect(posX, posY, width, height), "Full"))
        {
            sound.SetMusicVolumn(1f);
            sound.SetSoundEffectVolumn(1f);
        }
    }
}
