/*
 * Runs the game's startup in a singleton MonoBehaviour's Awake. It builds the overlay UI root and
 * shows the first screen, then instantiates four prefabs from Resources under Game/, each renamed
 * to its prefab name. Finally it stops the screen from sleeping and sets isInited.
 */
using UnityEngine;

public class Launch : SingletonMonoBehaviour<Launch>
{
    /// <summary>
    /// Becomes true only at the very end of Awake, after all four prefabs exist.
    /// </summary>
    public static bool isInited = false;
    protected override void Awake()
    {
        base.Awake();
        CatDebugger.Log("" + TimeUtil.GetNowTimeString() + " Launch Awake Begin ......");
        UGUITool.CreateUIRootOverLay();
        FirstScreen.OpenFirstScreen();

        Object obj;
        string name = "GameDebug";
        obj = Instantiate(Resources.Load("Game/" + name));
        obj.name = name;
        name = "GameSound";
        obj = Instantiate(Resources.Load("Game/" + name));
        obj.name = name;
        name = "GameBase";
        obj = Instantiate(Resources.Load("Game/" + name));
        obj.name = name;

        name = "CatGame";
        obj = Instantiate(Resources.Load("Game/" + name));
        obj.name = name;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        isInited = true;
        CatDebugger.LogWarning("" + TimeUtil.GetNowTimeString() + " Launch Awake End !!!");
    }
}
