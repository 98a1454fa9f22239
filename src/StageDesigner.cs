using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor object holding one stage's layout while it is designed; SoStageData.Save copies it, and
/// the element designers number their rows from stageData.Id.
/// </summary>
public class StageDesigner : MonoBehaviour
{
    public StageData stageData;

    public List<DoorDesigner> doorList = new List<DoorDesigner>();

    public List<UnitData> unitDataList = new List<UnitData>();

    public List<TriggerData> triggerDataList = new List<TriggerData>();

    public List<StageTrapData> trapDataList = new List<StageTrapData>();

    public List<StageSceneBuffData> SceneBuffDataList = new List<StageSceneBuffData>();
}
