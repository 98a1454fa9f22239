/*
 * A debug panel for playing a sound by name. The SoundName field feeds the Play button, which asks
 * the SoundManager singleton to play that name as music with true as the second argument. Rows
 * stack downward from the right edge, one defaultHeight apart.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DebugLang : MonoBehaviour
{
    public static bool isOpen = false;

    private string soundName = string.Empty;
    private string effectName = string.Empty;

    #region ui
    public void OnGUI()
    {

        if (!isOpen)
            return;

        Show_Open();

    }

    private void Show_Open()
    {
        int defaultX = Screen.width - 150;
        int defaultY = 10;
        int defaultWidth = 100;
        // Row height scales with screen height against 640 using integer division. For example, a
        // 1080-pixel screen gives 40 * 1080 / 640 = 67.
        int defaultHeight = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Close"))
        {

            isOpen = false;
        }
        defaultY += defaultHeight;
        defaultY += defaultHeight;

        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Create Sound"))
        {
        }

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX, defaultY, defaultWidth * 1, defaultHeight), "SoundName: ");
        defaultY += defaultHeight;

        // Fields sit 40 pixels right of their labels' x position, so they extend past the Play
        // button's right edge.
        soundName = GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth * 1, defaultHeight), soundName);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX, defaultY, defaultWidth * 1, defaultHeight), "effectName: ");
        defaultY += defaultHeight;

        effectName = GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth * 1, defaultHeight), effectName);

        defaultY += defaultHeight;
        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Play"))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(soundName, true);
        }
    }
    #endregion
}
