/*
 * Indexes the scene's EnvironmentArea components by ID, keeps the default area apart, and
 * reapplies its camera values whenever a hero comes on stage.
 */
using System.Collections.Generic;

/// <summary>
/// 管理多个不同区域的功能组件，主要有环境变化(镜头跟随角度与距离、淡出)等
/// </summary>
public class EnvironmentMgr : Singleton<EnvironmentMgr>
{
    //默认的状态
    public EnvironmentArea originalEnvArea;

    // 是否初始化过
    public bool inited = false;

    public Dictionary<int, EnvironmentArea> allEnvArea = new Dictionary<int, EnvironmentArea>();

    public void Init()
    {
        allEnvArea.Clear();
        GetAllData();

        MsgSender.RegisterMsg(SendType.HeroComeOnTheStage, OnPlayerCreate);

        inited = true;
    }

    void GetAllData()
    {
        var all = UnityEngine.GameObject.FindObjectsOfType<EnvironmentArea>();
        for (var i = 0; i < all.Length; ++i )
        {
            // 找出原本的区域
            if (all[i].areaData.IsOriginal)
            {
                // IDs are the scan position plus one and overwrite any inspector value, so the
                // numbering skips the default area's slot; e.g. with the default at index 0, the
                // others get 2, 3 and so on. If several areas are marked original, the last one
                // found wins.
                originalEnvArea = all[i];
            }
            else
            {
                // 将其他区域记录在cache中
                all[i].ID = i + 1;
                allEnvArea.Add(all[i].ID, all[i]);
            }
        }

        if (originalEnvArea == null)
        {
            CatDebugger.LogWarning("该场景中缺少默认environmentArea");
        }
    }

    void OnPlayerCreate(params object[] _objs)
    {
        if (originalEnvArea == null)
        {
            return;
        }
        originalEnvArea.ApplyDataDirectly(originalEnvArea.areaData);
    }
}
