/*
 * While the static isOpen flag is set, draws a top-right column that shows StageMgr's current
 * scene. Its buttons ask the CatGame singleton to log in again, to enter the main city, or to
 * enter the stage whose id is typed in.
 */
using UnityEngine;

/// <summary>
/// Developer panel that shows the current stage and jumps to the login stage, the main city or a
/// dungeon by stage id.
/// </summary>
public class DebugStage : MonoBehaviour
{
    public static bool isOpen = false;

    /// <summary>
    /// Keeps the typed text between OnGUI calls; it starts empty, so Dungeon does nothing until a
    /// number is entered.
    /// </summary>
    private string stageId = string.Empty;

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
        GUI.Label(new Rect(posX, posY, width, height), "Stage: " + Singleton<StageMgr>.Instance.GameScene);
        posY += height;
        if (GUI.Button(new Rect(posX, posY, width, height), "Login"))
            SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
        posY += height;
        if (GUI.Button(new Rect(posX, posY, width, height), "MainCity"))
            SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage();
        posY += height;
        stageId = GUI.TextField(new Rect(posX, posY, width, height), stageId);
        posY += height;
        int id;
        // The click is tested first, so parsing only runs on a click; text that is not an integer,
        // such as "12a" or an empty field, makes the click do nothing.
        if (GUI.Button(new Rect(posX, posY, width, height), "Dungeon") && int.TryParse(stageId, out id))
            SingletonMonoBehaviour<CatGame>.Instance.EnterStage(id);
    }
}
