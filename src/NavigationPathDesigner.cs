/*
 * Saves one navigation path point to a DataService. SaveData puts the stage id above the last four
 * digits of the id (stage 3, id 7 gives 30007), copies the position and writes the row; DeleteData
 * removes it.
 */
using UnityEngine;

public class NavigationPathDesigner : MonoBehaviour
{
    public NavigationPathData data;
    public StageDesigner stageDesigner;

    void Reset()
    {
        if (data == null)
        {
            data = new NavigationPathData();
        }
    }
    public int SaveData(DataService _ds)
    {
        //StageId 移到最后
        data.id = stageDesigner.stageData.Id * 10000 + data.id % 10000;
        data.position = transform.position;
        _ds.CreateTable<NavigationPathData>();
        return _ds.Save(data, data.id);
    }
    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
