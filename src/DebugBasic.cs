/*
 * Shows an on-screen frame-rate readout and a runtime info panel. Update counts frames. Once a
 * second, UpdateFPS divides that count by the real time elapsed since its previous run, then
 * resets the counter. Each OnGUI pass resets the shared cursor `posX`/`posY` to (10,10). It draws
 * the FPS line when ShowFPS is set, which moves `posY` down 36 px, and then the info rows when
 * `isOpen` is set, so the two never overlap.
 */
using UnityEngine;

public class DebugBasic : MonoBehaviour
{
    public static bool isOpen = false;
    public static bool ShowFPS = false;
    public static bool HideLifeBarAndHeadUpNum = false;
    protected int frames = 0;
    protected float fps = 0;
    /// <summary>
    /// Starts at 0, so the first UpdateFPS sample measures from startup.
    /// </summary>
    protected float lastInterval;
    private int posX = 10;
    private int posY = 10;
    private int width = 200;
    private int height = 20;

    public void OnGUI()
    {
        posX = 10;
        posY = 10;

        if (ShowFPS)
            Show_Fps();
        if (isOpen)
            Show_Open();
    }

    private void Start()
    {
        // Scheduled by method name, first at 0 s and then every 1 s. Renaming UpdateFPS without
        // changing this string stops the updates.
        InvokeRepeating("UpdateFPS", 0, 1);
    }

    private void Update()
    {
        frames++;
    }

    private void UpdateFPS()
    {
        float timeNow = Time.realtimeSinceStartup;
        // Uses real time, so time scale does not affect it. Example: 58 frames over 1.02 s gives
        // 56.86, shown as "56.9" by the "f1" format.
        fps = (float)frames / (timeNow - lastInterval);
        frames = 0;
        lastInterval = timeNow;
    }

    private void Show_Fps()
    {
        GUIStyle fontStyle = new GUIStyle();
        if (ShowFPS)
        {
            fontStyle.normal.textColor = Color.yellow;
            fontStyle.fontSize = 24;
            GUI.Label(new Rect(posX, posY, 60, height), string.Format("FPS:"), fontStyle);
            fontStyle.normal.textColor = Color.red;
            GUI.Label(new Rect(posX + 60, posY, 200, height), string.Format("{0}", fps.ToString("f1")), fontStyle);
            posY += 36;
        }

    }

    private void Show_Open()
    {
        GUIStyle fontStyle = new GUIStyle();

        posX = 10;
        fontStyle.normal.textColor = Color.yellow;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Mouse:{0}", Input.mousePosition), fontStyle);
        Vector3 tmpPtGround = new Vector3(-1f, -1f, -1f);
        // Any exception from the camera or the raycast is swallowed. tmpPtGround then stays
        // (-1,-1,-1), as it also does when there is no camera or no ground hit.
        try
        {
            if (null != OrbitFollowCameraCtrl.Instance)
            {
                Ray ray = OrbitFollowCameraCtrl.Instance.cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, Layer.GroundMask))
                    tmpPtGround = hit.point;
            }
        }
        catch
        {
        }
        posX = posX + width;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Ground:{0}", tmpPtGround), fontStyle);

        posX = 10;
        posY += 20;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("GameVersion:{0}", Config.GetConfig().version), fontStyle);

        posX += 200;
        // Integer division truncates toward zero: 1.5 MiB (1572864 bytes) divided by 1048576 shows
        // as 1M.
        int B2M = 1024 * 1024;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Mem:(TA:{0}M| TR:{1}M| TUR:{2}M| MH:{3}|MU:{4})",
             Profiler.GetTotalAllocatedMemory() / B2M,
             Profiler.GetTotalReservedMemory() / B2M,
             Profiler.GetTotalUnusedReservedMemory() / B2M,
             Profiler.GetMonoHeapSize() / B2M,
             Profiler.GetMonoUsedSize() / B2M), fontStyle);

        posX = 10;
        posY += 20;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Platform:({0}|{1})", Unity.GetPlatFormName(), Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType().ToString()), fontStyle);
        posX += 220;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("NetType:({0})", Unity.GetNetTypeName()), fontStyle);
        posX += 100;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("Resolution:({0})", UICameraAdjustor.GetResolution()), fontStyle);
        posX += 120;
        // Left empty unless local assets are on, so the label reads "HD_AB:(x|)" in that case.
        string tmpResourceInfo = DebugAsset.Load_LocalAsset ? "useLocal" : string.Empty;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("HD_AB:({0}|{1})", UICameraAdjustor.IsHD(), tmpResourceInfo), fontStyle);

        posX = 10;
        posY += 20;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("client build time:({0})", Config.GetConfig().ClientTime), fontStyle);


        posX = 10;
        posY += 20;
        GUI.Label(new Rect(posX, posY, width, height), string.Format("AssetBundleUrl:({0})", DebugAsset.Asset_Url), fontStyle);
    }
}
