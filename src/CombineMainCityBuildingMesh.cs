/*
 * Merges the main-city building meshes to cut the number of draws. Buildings are registered first.
 * initBuildingData then creates a prefab instance for each building at its current level.
 * CombineBuildingMesh takes the children of every instance whose building is not upgrading, groups
 * children that use the same set of material names, and bakes each group into one new mesh object
 * parented under the AirShipController. The source renderers are disabled, and unCombineMesh turns
 * them back on and destroys the merged objects. ClearCombineInfo empties all lists and maps before
 * the cycle is run again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineMainCityBuildingMesh : Singleton<CombineMainCityBuildingMesh>
{

    /// <summary>
    /// Source renderers hidden by the last merge, which unCombineMesh re-enables.
    /// </summary>
    private List<MeshRenderer> mCombineMeshRendererList = new List<MeshRenderer>();
    private List<GameObject> mCombineNewGameObjectList = new List<GameObject>();
    private List<BuildingBase> mBuildingBaseList = new List<BuildingBase>();
    /// <summary>
    /// Prefab instances keyed by their index in mBuildingBaseList.
    /// </summary>
    private Dictionary<int, GameObject> mAllPrefaberGODic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Instances of buildings that are not upgrading, keyed by building name; these are the only
    /// ones merged.
    /// </summary>
    private Dictionary<string, GameObject> mPrefaberGODic = new Dictionary<string, GameObject>();


    public bool isCombineBuildingMesh()
    {
        //关闭Mesh合并功能
        return false;
    }

    public void AddBuildingBase(BuildingBase _buildingBase)
    {
        if (!mBuildingBaseList.Contains(_buildingBase))
        {
            mBuildingBaseList.Add(_buildingBase);
        }
    }

    /// <summary>
    /// Matches by config name and removes only the first match, along with its merge entry.
    /// </summary>
    public void DeleteBuildingBase(string _buildingName)
    {
        for (int i = 0; i < mBuildingBaseList.Count; i++)
        {
            if (mBuildingBaseList[i].buildingInfo.Name == _buildingName)
            {
                mBuildingBaseList.RemoveAt(i);
                if (mPrefaberGODic.ContainsKey(_buildingName))
                {
                    mPrefaberGODic.Remove(_buildingName);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Registers the building in the same way as AddBuildingBase, ignoring duplicates.
    /// </summary>
    public void AddNewBuildingBase(BuildingBase _buildingBase, GameObject _go)
    {
        if (!mBuildingBaseList.Contains(_buildingBase))
        {
            mBuildingBaseList.Add(_buildingBase);
        }
    }

    public List<BuildingBase> GetBuildingBaseList()
    {
        // Returns the live list, so callers that change it change this singleton's state.
        return mBuildingBaseList;
    }

    public Dictionary<int, GameObject> GetCombineGameObject()
    {
        return mAllPrefaberGODic;
    }

    public void ClearCombineInfo()
    {
        mCombineMeshRendererList.Clear();
        mCombineNewGameObjectList.Clear();
        mBuildingBaseList.Clear();
        mAllPrefaberGODic.Clear();
        mPrefaberGODic.Clear();
    }

    /// <summary>
    /// Dictionary.Add throws on an existing key. A second run needs ClearCombineInfo first, and two
    /// combinable buildings with the same name would collide.
    /// </summary>
    public void initBuildingData()
    {
        for (int i = 0; i < mBuildingBaseList.Count; i++)
        {
            GameObject tempGo = GetPrefaberGameObject(mBuildingBaseList[i]);
            // Null only when the current stage is not the main stage.
            if (tempGo == null)
            {
                continue;
            }
            if (isCombineMesh(mBuildingBaseList[i]))
            {
                mPrefaberGODic.Add(mBuildingBaseList[i].buildingInfo.Name, tempGo);
            }
            // Upgrading buildings still get an instance here; they are only left out of merging.
            mAllPrefaberGODic.Add(i, tempGo);
        }
    }

    public void CombineBuildingMesh()
    {
        List<GameObject> goList = new List<GameObject>();
        // Each direct child of an instance is one unit to group. Entries that are null or
        // destroyed are skipped.
        foreach (GameObject go in mPrefaberGODic.Values)
        {
            if (go == null)
            {
                continue;
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                goList.Add(go.transform.GetChild(i).gameObject);
            }
        }

        combineMesh(goList);
    }

    public GameObject GetPrefaberGameObject(BuildingBase _buildingBiz)
    {
        // Returns null outside the main stage.
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (stage == null)
        {
            return null;
        }
        BuildingType buildingType = (BuildingType)_buildingBiz.buildingData.buildingId;
        int level = _buildingBiz.buildingData.level.Value;
        int key = CatMathUtil.GetBuildingRankKey(buildingType, level);
        RefNormalBuildingRank refData = RefNormalBuildingRank.GetRefData(key);
        GameObject prefab = null;
        GameObject buildingGameObject = null;
        prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(refData.PrefabName);
        // If the prefab for this level is missing, the row at key - 1 is tried, which the code
        // treats as the previous level.
        if (prefab == null && level > 0)
            prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(RefNormalBuildingRank.GetRefData(key - 1).PrefabName);
        if (prefab != null)
        {
            buildingGameObject = Object.Instantiate(prefab) as GameObject;
        }
        else{
            CatDebugger.Log(string.Format("{0} {1}级资源无法获得，请联系<color=yellow>{2}</color>检查配置表和资源!", buildingType, level, "小白"));
            // An empty object is returned so the caller still gets something it can place.
            buildingGameObject = new GameObject();
        } 
        return buildingGameObject;
    }

    public bool isCombineMesh(BuildingBase _buildingBase)
    {
        bool isCombine = true;

        // An upgrading building is left out so it keeps its own renderers.
        if (_buildingBase.buildingData.isUpgrading.Value)
        {
            isCombine = false;
        }

        return isCombine;
    }

    private void combineMesh(List<GameObject> goList)
    {
        Dictionary<int, List<MeshRenderer>> tmpMeshRendererDic = new Dictionary<int, List<MeshRenderer>>();
        Dictionary<int, List<string>> materialNameDic = new Dictionary<int, List<string>>();

        for (int i = 0; i < goList.Count; i++)
        {
            List<MeshRenderer> tmpMeshRendererList = new List<MeshRenderer>();
            List<string> materialNameList = new List<string>();
            // Every shared material name of every renderer in the unit is recorded, duplicates
            // included.
            tmpMeshRendererList.AddRange(goList[i].GetComponentsInChildren<MeshRenderer>());
            for (int k = 0; k < tmpMeshRendererList.Count; k++)
            {
                for (int j = 0; j < tmpMeshRendererList[k].sharedMaterials.Length; j++)
                {
                    materialNameList.Add(tmpMeshRendererList[k].sharedMaterials[j].name);
                }
            }
            tmpMeshRendererDic.Add(i, tmpMeshRendererList);
            materialNameDic.Add(i, materialNameList);
        }

        Dictionary<int, List<int>> combineIndexDic = new Dictionary<int, List<int>>();
        List<int> allCombineIndex = new List<int>();

        // Greedy grouping. Each unit not yet grouped collects the later units whose material-name
        // lists have the same length and contain each other's names. For example, [A,B] matches
        // [B,A] but not [A,C]. A unit with no match is left unmerged.
        for (int i = 0; i < materialNameDic.Count; i++)
        {
            if (allCombineIndex.Contains(i))
            {
                continue;
            }
            List<string> materialNames = materialNameDic[i];
            bool isCanCombine = true;
            List<int> combineList = new List<int>();
            for (int j = i + 1; j < materialNameDic.Count; j++)
            {
                List<string> otherMaterialNames = materialNameDic[j];
                if (materialNames.Count == otherMaterialNames.Count)
                {
                    for (int k = 0; k < materialNames.Count; k++)
                    {
                        // The check runs both ways, one index per side, and stops at the first
                        // mismatch.
                        if (!otherMaterialNames.Contains(materialNames[k]) || !materialNames.Contains(otherMaterialNames[k]))
                        {
                            isCanCombine = false;
                            break;
                        }
                    }
                    if (isCanCombine)
                    {
                        combineList.Add(j);
                    }
                    else
                    {
                        // Restores the flag so the next candidate j starts as combinable.
                        isCanCombine = true;
                    }
                }
            }
            if (combineList.Count > 0)
            {
                combineIndexDic.Add(i, combineList);
                // Marks the leader and its members so none of them start a group later.
                allCombineIndex.Add(i);
                allCombineIndex.AddRange(combineList);
            }
        }

        // The lists are cleared here, so only the latest merge is remembered for unCombineMesh.
        mCombineMeshRendererList.Clear();
        mCombineNewGameObjectList.Clear();
        foreach (var kvp in combineIndexDic)
        {
            List<GameObject> combineGo = new List<GameObject>();
            combineGo.Add(goList[kvp.Key]);

            for (int i = 0; i < kvp.Value.Count; i++)
            {
                combineGo.Add(goList[kvp.Value[i]]);
            }

            List<MeshFilter> meshFilterList = new List<MeshFilter>();
            List<MeshRenderer> meshRendererList = new List<MeshRenderer>();

            for (int z = 0; z < combineGo.Count; z++)
            {
                meshFilterList.AddRange(combineGo[z].GetComponentsInChildren<MeshFilter>());
                meshRendererList.AddRange(combineGo[z].GetComponentsInChildren<MeshRenderer>());
            }
            // A group with no mesh filters produces no object.
            if (meshFilterList.Count < 1)
            {
                continue;
            }

            // Vertices are baked into world space via localToWorldMatrix.
            CombineInstance[] combine = new CombineInstance[meshFilterList.Count];
            for (int i = 0; i < meshFilterList.Count; i++)
            {
                combine[i].mesh = meshFilterList[i].sharedMesh;
                combine[i].transform = meshFilterList[i].transform.localToWorldMatrix;
            }
            for (int j = 0; j < meshRendererList.Count; j++)
            {
                // The originals are hidden rather than destroyed, so unCombineMesh can show them
                // again.
                meshRendererList[j].enabled = false;
            }
            mCombineMeshRendererList.AddRange(meshRendererList);
            // The new object stays at the world origin with identity transform. SetParent keeps
            // its world position by default, which matches the world-space vertices.
            GameObject newMeshGo = new GameObject();
            MeshFilter meshFilter = newMeshGo.AddComponent<MeshFilter>();
            MeshRenderer meshRenderer = newMeshGo.AddComponent<MeshRenderer>();
            meshFilter.mesh = new Mesh();
            // The combined mesh keeps one submesh per source mesh, each drawn with the material of
            // the renderer it came from.
            meshFilter.mesh.CombineMeshes(combine, false);
            Material[] subMaterials = new Material[combine.Length];
            for (int i = 0; i < combine.Length; i++)
            {
                MeshRenderer sourceRenderer = meshFilterList[i].GetComponent<MeshRenderer>();
                subMaterials[i] = sourceRenderer != null ? sourceRenderer.sharedMaterial : null;
            }
            meshRenderer.sharedMaterials = subMaterials;
            newMeshGo.SetActive(true);
            newMeshGo.transform.SetParent(SingletonMonoBehaviour<AirShipController>.Instance.transform);
            mCombineNewGameObjectList.Add(newMeshGo);
        }
    }

    public void unCombineMesh()
    {
        for (int i = 0; i < mCombineMeshRendererList.Count; i++)
        {
            // Unity's bool check skips renderers that were destroyed in the meantime.
            if (mCombineMeshRendererList[i])
            {
                mCombineMeshRendererList[i].enabled = true;
            }
        }
        for (int i = 0; i < mCombineNewGameObjectList.Count; i++)
        {
            if (mCombineNewGameObjectList[i])
            {
                // The lists are not cleared here; the next combineMesh or ClearCombineInfo clears
                // them.
                MonoBehaviour.DestroyImmediate(mCombineNewGameObjectList[i]);
            }
        }
    }

}
