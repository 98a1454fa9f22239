/*
 * Lazily gets the WaitingmatchWin: it asks the window controller for an existing window, opens one
 * synchronously if none is found, and caches the result so that StopWaitingmatch can end the match
 * animation.
 */
using UnityEngine;

public class WaitingmatchWinProxy : Singleton<WaitingmatchWinProxy> {
    private WaitingmatchWin mainWin;
    public WaitingmatchWin MainWin {
        get {
            if (mainWin == null) {
                mainWin = Singleton<UIWindowController>.Instance.GetWindow<WaitingmatchWin>("WaitingmatchWin");
                if (mainWin == null) {
                    // The "as" cast yields null if the opened window is not a WaitingmatchWin.
                    mainWin = Singleton<UIWindowController>.Instance.OpenWindowSync("WaitingmatchWin") as WaitingmatchWin;
                }
            }
            return mainWin;
        }
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void StopWaitingmatch() {
        MainWin.EndMatching();
    }
}
