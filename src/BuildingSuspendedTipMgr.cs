/*
 * Creates building bubbles from prefabs and tracks them in a static list so they can all be
 * destroyed at once. The prefab name depends on the bubble type, and station rewards take theirs
 * from the building's reference data. The new object is named from the type and the building type,
 * registered, and initialized with a zero offset. DestroyAllBubble skips entries that are already
 * destroyed and then clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingSuspendedTipMgr : MonoBehaviour {

    private static List<BuildingSuspendedTipCtrl> buildingBubbleList = new List<BuildingSuspendedTipCtrl>();

    public static BuildingSuspendedTipCtrl RequireBuildingSuspendedTip(BuildingController _buildingCtrl, int _buildingId, BuildingBubble _type)
    {
        BuildingSuspendedTipCtrl ctr = null;
        GameObject go = null;
        string prefabName = string.Empty;
        
        RefBuildingInfo refData = RefBuildingInfo.GetRefData(_buildingId);
        // Any type without a case leaves prefabName empty.
        switch (_type)
        {
            case BuildingBubble.UnLock: prefabName = "BuildingUnLockTipCtrl"; break;
            case BuildingBubble.StationReward: prefabName = refData.StationBubblePrefab; break;
            case BuildingBubble.Mail: prefabName = "BuildingMailTipCtrl"; break;
            case BuildingBubble.LuckDraw: prefabName = "BuildingLuckDrawTipCtrl"; break;
            case BuildingBubble.Activity:prefabName = "BuildingStationTipCtrl";break;
        }
        go = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(prefabName,false,true)) as GameObject;
        go.name = StringUtil.StringBuild(_type, "_", _buildingCtrl.buildingType);
        ctr = go.GetComponent<BuildingSuspendedTipCtrl>();
        buildingBubbleList.Add(ctr);
        ctr.Init(_type, _buildingId, _buildingCtrl, new Vector3(0.0f, 0.0f, 0.0f));
        return ctr;
    }

    public static void DestroyAllBubble()
    {
        for (int i = buildingBubbleList.Count - 1; i >= 0; i--)
        {
            if (buildingBubbleList[i] != null)
            {
                Destroy(buildingBubbleList[i].gameObject);
            }
        }
        buildingBubbleList.Clear();
    }
}
