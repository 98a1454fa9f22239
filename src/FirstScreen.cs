/*
 * Shows a splash prefab on the loading canvas. On close, it holds the calling thread until at
 * least a second has passed since the splash's component woke, then destroys the splash.
 */
using UnityEngine;

public class FirstScreen : MonoBehaviour
{
    private const int durationMS = 1000;
    private static GameObject firstScreen;
    private static int openTickcount;

    private void Awake()
    {
        // Set when the spawned splash's component wakes; CloseFirestScreen measures its wait from
        // this tick.
        openTickcount = System.Environment.TickCount;
    }
    private void Start()
    {

    }
    public static void OpenFirstScreen()
    {
        // Only one splash exists at a time; opening again while one is shown does nothing.
        if (firstScreen == null)
        {
            GameObject prefab = Resources.Load("Prefab/FirstScreen") as GameObject;
            firstScreen = Instantiate(prefab) as GameObject;
            UGUITool.AddMissingComponent<FirstScreen>(firstScreen);
            firstScreen.transform.SetParent(SingletonMonoBehaviour<UIRootOverLay>.Instance.loadingCanvas.transform);
            firstScreen.transform.localPosition = Vector3.zero;
            firstScreen.transform.localScale = Vector3.one;
            firstScreen.transform.SetAsLastSibling();
            CatDebugger.Log(TimeUtil.GetNowTimeString() + " FirstScreen Open");
        }
    }
    public static void CloseFirestScreen()
    {
        if (firstScreen != null)
        {
            int time;

            // Spins on TickCount: if the splash opened at tick 5000, close returns only once the
            // tick passes 6000.
            while (true)                                                 // 等待首屏图片倒计时结束
            {
                time = System.Environment.TickCount;

                if (time - openTickcount > durationMS)
                    break;
            }

            Destroy(firstScreen);
            CatDebugger.Log(TimeUtil.GetNowTimeString() + " FirstScreen Close");
            firstScreen = null;
        }
    }
}
