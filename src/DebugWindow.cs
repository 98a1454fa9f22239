/*
 * Draws a top-right panel of three toggles while the static isOpen flag is set. Each static
 * property reads and writes a boolean in LocalSave under a key equal to its own name, so a choice
 * outlives the panel and other code can read it through these properties.
 */
using UnityEngine;

/// <summary>
/// Developer panel for the screen: forces the HD or normal art and the 9:16 layout; the switches
/// are kept in LocalSave.
/// </summary>
public class DebugWindow : MonoBehaviour
{
    public static bool isOpen = false;

    public static bool Force_HD
    {
        get { return LocalSave.GetBool("Force_HD"); }
        set { LocalSave.SetBool("Force_HD", value); }
    }

    public static bool Force_ND
    {
        get { return LocalSave.GetBool("Force_ND"); }
        set { LocalSave.SetBool("Force_ND", value); }
    }

    public static bool ForceRes_9_16
    {
        get { return LocalSave.GetBool("ForceRes_9_16"); }
        set { LocalSave.SetBool("ForceRes_9_16", value); }
    }

    public void OnGUI()
    {
        if (!isOpen)
            return;
        int posX = Screen.width - 150;
        int posY = 10;
        int width = 120;
        int height = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(posX, posY, width, height), "Close"))
            isOpen = false;
        posY += height;
        // The setter runs on every OnGUI call, whether or not the toggle changed, so
        // LocalSave.SetBool is called on each GUI event while the panel is open.
        Force_HD = GUI.Toggle(new Rect(posX, posY, width, height), Force_HD, "Force_HD");
        posY += height;
        Force_ND = GUI.Toggle(new Rect(posX, posY, width, height), Force_ND, "Force_ND");
        posY += height;
        ForceRes_9_16 = GUI.Toggle(new Rect(posX, posY, width, height), ForceRes_9_16, "ForceRes_9_16");
    }
}
