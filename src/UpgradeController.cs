/*
 * Switches a renderer to an upgrade material and drives its _Progress shader value from a
 * building's upgrade timer. StartUpgrade must come first: it stores the BuildingData, sets the
 * mesh Y bounds and the starting progress. LateUpdate then recomputes progress each frame while
 * the remaining time is positive. StopUpgrade restores the normal material and ends the updates.
 */
using UnityEngine;

public class UpgradeController : MonoBehaviour {
    public Material NormalMaterial;
    public Material UpgradeMaterial;
    private float interval = 1f/10;
    [Range(0,1)]
    public float upgradeProgress = 0;
    private float timer = 0;
    private bool isUpgrading = false;
    private BuildingData bData;

    public void StartUpgrade(BuildingData _bData)
    {
        bData = _bData;
        isUpgrading = true;
        timer = 0;
        renderer.material = UpgradeMaterial;
        renderer.material.SetFloat("_MeshBoundsYmin", renderer.bounds.min.y);
        renderer.material.SetFloat("_MeshBoundsYmax", renderer.bounds.max.y);
        // Progress is the elapsed fraction: a total of 100 with 25 remaining gives 0.75.
        upgradeProgress = (float)(bData.upGradeTotalTime - bData.upGradeRemainTime.Value) / (float)bData.upGradeTotalTime;
        renderer.material.SetFloat("_Progress", upgradeProgress);
    }

    public void StopUpgrade()
    {
        bData = null;
        isUpgrading = false;
        renderer.material = NormalMaterial;
    }

    void LateUpdate()
    {
        if (!isUpgrading)
        {
            return;
        }
        // Once the remaining time reaches zero, progress keeps its last value until StopUpgrade.
        if(bData != null && bData.upGradeRemainTime.Value > 0) { 
            upgradeProgress = (float)(bData.upGradeTotalTime - bData.upGradeRemainTime.Value) / (float)bData.upGradeTotalTime;
            renderer.material.SetFloat("_Progress", upgradeProgress);
        }
    }

}
