/*
 * An on-screen panel for typing command text and keeping a running transcript of it. OnGUI draws
 * nothing until the static isOpen flag is set. Show_Open then stacks, near the right edge, a Close
 * button, a scrolling view of recordString, a command field bound to cheatString, and Send and
 * Clear buttons. Both the Send button and the Return key go through SendCheatMessage, which
 * prefixes the text and appends it to the transcript.
 */
using UnityEngine;
using NetClient;

public class DebugCheat : MonoBehaviour
{
    /// <summary>
    /// 当前debug功能窗口是否打开
    /// </summary>
    public static bool isOpen = false;

    private string cheatString = string.Empty;
    private string recordString = string.Empty;

    Vector2 scrollValue = Vector2.zero;
    int boxHeight = 300;

    /// <summary>
    /// Time.time of the last Return-key send. Another Return send needs more than 0.3 seconds to
    /// have passed, since OnGUI can run several times per frame.
    /// </summary>
    float lastEnter;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    #region ui
    void OnGUI()
    {
        if (!isOpen)
            return;

        Show_Open();
    }

    void Update()
    {
    }

    void Show_Open()
    {
        int beginX = Screen.width - 150;
        int beginY = 10;
        int defaultWidth = 100;
        int defaultHeight = 40 * Screen.height / 640;

        if (GUI.Button(new Rect(beginX, beginY, defaultWidth, defaultHeight), "Close"))
        {
            isOpen = false;
        }

        beginY += defaultHeight;

        GUILayout.BeginHorizontal();
        GUILayout.Space(beginX - defaultWidth * 2);
        GUILayout.BeginVertical();
        GUILayout.Space(beginY);
        // The box starts twice defaultWidth left of beginX and is 300 wide, so its right edge
        // lines up with the buttons at beginX + 100. Its height boxHeight is then added to beginY,
        // which puts the command row just below it.
        scrollValue = GUILayout.BeginScrollView(scrollValue, false, true, GUILayout.Width(defaultWidth + defaultWidth * 2), GUILayout.Height(boxHeight));
        GUILayout.TextArea(recordString);
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        beginY += boxHeight;

        GUI.Label(new Rect(beginX - 150, beginY, defaultWidth, defaultHeight), "命令:");
        cheatString = GUI.TextField(new Rect(beginX - defaultWidth, beginY, defaultWidth * 2, defaultHeight), cheatString);
        beginY += defaultHeight;

        if (GUI.Button(new Rect(beginX, beginY, defaultWidth, defaultHeight), "Send"))
        {
            SendCheatMessage(cheatString);
        }
        beginY += defaultHeight;

        if (GUI.Button(new Rect(beginX, beginY, defaultWidth, defaultHeight), "Clear"))
        {
            recordString = string.Empty;
        }

        if (Time.time - lastEnter > 0.3f && Event.current.keyCode == KeyCode.Return)
        {
            lastEnter = Time.time;
            SendCheatMessage(cheatString);
        }
    }
    #endregion

    #region net
    void GetCheatResult(Proto _msg)
    {
    }

    void SendCheatMessage(string _cheat)
    {
        // Only the transcript gets the prefixed copy; cheatString keeps the raw text the user
        // typed.
        _cheat = _cheat.Insert(0, "from client:\n");
        recordString += _cheat + "\n";
    }
    #endregion
}
