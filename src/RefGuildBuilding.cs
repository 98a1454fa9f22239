/*
 * Guild building placement rows keyed by id, using Unity Vector3 values for the stand point and
 * building position plus prefab, child object and effect names.
 */
using UnityEngine;

public class RefGuildBuilding : CatConfigDataBase<RefGuildBuilding>
{
    [PrimaryKey]
    public int    id          ;
    public Vector3  standPos    ;//主城角色挂件站点
    public float  buildRespondRange;//触发建造的范围    
    public string prefabName  ;
    public string ChildGoName ;
    public Vector3  buildingPos ;
    public string buildName   ;
    public string Effect ;

    public static RefGuildBuilding GetRefData(int id)
    {
        RefGuildBuilding k_ret = null;
        k_ret = GetDataByKey(id);

        if (k_ret == null)
        {
            // Logs through Unity's Debug.LogError and returns null on a miss, with no empty
            // fallback.
            Debug.LogError(string.Format("RefGuildBuilding doesn't exist key : {0}", id));
        }

        return k_ret;
    }
}
