/*
 * Dungeon stage driven by NetBattleMgr, which replaces the base per-frame update. Loading brings
 * in navigation and ground-material data, then runs the base load, NetBattleMgr preloading, a
 * server-time request and skill setup, in that order. The victory sequence hides the UI camera,
 * waits two configured delays around the victory message, and then restores the camera. Destroying
 * the stage clears NetBattleMgr before the base cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PF;

public class MultiDungeonStage : DungeonStage
{
    protected override void Update()
    {
        Singleton<NetBattleMgr>.Instance.DoFrameUpdate();
    }

    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // The navigation data name is guideDataName when it is non-empty and sceneName otherwise.
        // Missing data only logs a warning, and loading continues.
        PathFinderData navData = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(stageData.guideDataName == null || stageData.guideDataName.Length == 0 ? stageData.sceneName : stageData.guideDataName);
        if (navData != null)
        {
            Singleton<PathFinder>.Instance.Load_ScriptableObject(navData);
        }
        else
        {
            CatDebugger.LogWarning("寻路数据不存在！");
        }

        _material_graph = UGUITool.AddMissingComponent<MaterialGraph>(transform);
        MaterialData materialData = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(stageData.sceneName + "_material");
        if (materialData != null)
        {
            _material_graph.LoadSTO(materialData);
            materialData = null;
        }
        else
        {
            CatDebugger.LogWarning("地表材质数据不存在！");
        }
        Singleton<BulletObjectManager>.Instance.Initialize();
        // The base load runs after the bullet manager is initialized and before NetBattleMgr's
        // preload.
        yield return CoDelegator.Coroutine(base.DoLogicLoad(onProgress));
        yield return CoDelegator.Coroutine(Singleton<NetBattleMgr>.Instance.PreLoad(onProgress));
        yield return CoDelegator.Coroutine(Singleton<NetBattleMgr>.Instance.FSGetServerTime());
        Singleton<MobaSkillManager>.Instance.Init();
    }

    public void ProcessVictoryShow(System.Action _callBack)
    {
        StartCoroutine(CO_VictoryShow(_callBack));
    }

    IEnumerator CO_VictoryShow(System.Action _callBack)
    {
        CameraManager.ShutUICamera();

        // Both delays come from RefGeneral. _callBack runs only after the UI camera is back on,
        // and a null callback is skipped.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory"));
        MsgSender.SendMsg(SendType.Victory);

        yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI"));
        CameraManager.OpenUICamera();

        if (_callBack != null)
        {
            _callBack();
        }
    }

    protected override void OnDestroy()
    {
        Singleton<NetBattleMgr>.Instance.Clear();
        base.OnDestroy();
    }
}
