/*
 * Keeps an in-memory log capped at 102400 characters and provides a debug panel that shows it and
 * switches logging flags. AddLog and AddLogOrig are static, so any code can append whether or not
 * the panel is open, and the panel's scroll view reads the same static recordString. UseLog
 * forwards to the useLog flags of CatDebugger and Debugger. The Render_ and IsShowRedPointLog
 * switches persist through LocalSave keys named after each property. ShowRedPointLog checks
 * IsShowRedPointLog before passing its text to CatDebugger.Log.
 */
using UnityEngine;

using System.Diagnostics;

public class DebugLog : MonoBehaviour
{
    /// <summary>
    /// The maximum number of characters kept in recordString. When it is exceeded, the oldest text
    /// is cut from the front.
    /// </summary>
    const int LogTextLimitSize = 102400;
    public static bool isOpen = false;

    Vector2 scrollValue = Vector2.zero;

    static string recordString = string.Empty;

    /// <summary>
    /// 添加日志
    /// </summary>
    /// <param name="msg"></param>
    public static void AddLog(string msg)
    {
        // Appends CR LF so each entry ends its own line in the text area.
        AddLogOrig(msg + "\r\n");
    }

    /// <summary>
    /// 添加日志
    /// </summary>
    /// <param name="msg"></param>
    public static void AddLogOrig(string msg)
    {
        recordString += msg;
        if (recordString.Length > LogTextLimitSize)
        {
            // Keeps only the newest LogTextLimitSize characters. At 102410 characters,
            // Substring(10, 102400) drops the oldest 10. A single message longer than the limit is
            // cut down to its last 102400 characters.
            recordString = recordString.Substring(recordString.Length - LogTextLimitSize, LogTextLimitSize);
        }
    }

    /// <summary>
    /// 是否打印log
    /// </summary>
    public static bool UseLog
    {
        // Only CatDebugger's flag is read back; the setter writes both flags.
        get { return CatDebugger.useLog; }
        set
        {
            CatDebugger.useLog = value;
            Debugger.useLog = value;
        }
    }

    /// <summary>
    /// 是否打印Log
    /// </summary>
    public static bool Render_Debug
    {
        get
        {
            return LocalSave.GetBool("Render_Debug");
        }
        set
        {
            LocalSave.SetBool("Render_Debug", value);
        }
    }

    /// <summary>
    /// 是否打印警告
    /// </summary>
    public static bool Render_Warning
    {
        get
        {
            return LocalSave.GetBool("Render_Warning");
        }
        set
        {
            LocalSave.SetBool("Render_Warning", value);
        }
    }

    /// <summary>
    /// 是否打印错误
    /// </summary>
    public static bool Render_Error
    {
        get
        {
            return LocalSave.GetBool("Render_Error");
        }
        set
        {
            LocalSave.SetBool("Render_Error", value);
        }
    }

    /// <summary>
    /// 是否打印泡泡Log
    /// </summary>
    public static bool IsShowRedPointLog
    {
        get
        {
            return LocalSave.GetBool("IsShowRedPointLog");
        }
        set
        {
            LocalSave.SetBool("IsShowRedPointLog", value);
        }
    }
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
        int defaultHeight = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Close"))
        {

            isOpen = false;
        }
        defaultY += defaultHeight;
        defaultY += defaultHeight;
        UseLog = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), UseLog, "Use Log");
        defaultY += defaultHeight;
        Render_Debug = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), Render_Debug, "Log");
        defaultY += defaultHeight;
        Render_Warning = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), Render_Warning, "Warning");
        defaultY += defaultHeight;
        Render_Error = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), Render_Error, "Error");
        defaultY += defaultHeight;
        IsShowRedPointLog = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), IsShowRedPointLog, "IsShowRedPointLog");

        defaultY += defaultHeight;

        GUILayout.BeginHorizontal();
        // The space puts the 400-wide box (width defaultWidth * 4) 300 pixels left of defaultX, so
        // its right edge lines up with the right edge of the toggles.
        GUILayout.Space(defaultX - defaultWidth * 3);
        GUILayout.BeginVertical();
        // Vertical space equal to the running y places the box just below the last toggle row.
        GUILayout.Space(defaultY);

        scrollValue = GUILayout.BeginScrollView(scrollValue, false, true, GUILayout.Width(defaultWidth + defaultWidth * 3), GUILayout.Height(200));
        GUILayout.TextArea(recordString);

        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// 显示泡泡的Log
    /// </summary>
    /// <param name="_content"></param>
    public static void ShowRedPointLog(string _content)
    {
        // When the switch is off, the text is dropped: nothing is logged and the in-memory log is
        // not touched.
        if (IsShowRedPointLog)
        {
            CatDebugger.Log(_content);
        }
    }
    #endregion
}
