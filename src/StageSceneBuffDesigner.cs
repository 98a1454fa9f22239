/*
 * Editor component that copies its transform position into a buff record and saves or deletes it
 * through DataService.
 */
using UnityEngine;

public class StageSceneBuffDesigner : MonoBehaviour
{
    public StageDesigner stageDesigner;

    public int Id;

    [HideInInspector]
    public StageSceneBuffData data;

    void Reset()
    {
        if (data == null)
        {
            data = new StageSceneBuffData();
        }
    }

    public void UpdateData()
    {
        data.Id = Id;
        data.Position = transform.position;
    }

    public int SaveData(DataService _ds)
    {
        data.Position = transform.position;
        // Stage 12 with local id 5 saves as 120005; saving again keeps 120005, since 120005 %
        // 10000 is 5.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;  //此场景下的第几个buff数据
        _ds.CreateTable<StageSceneBuffData>();
        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
