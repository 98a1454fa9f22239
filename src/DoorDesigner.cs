/*
 * Saves and deletes a door's placement in a DataService table, taking position, rotation and scale
 * from the transform.
 */
using UnityEngine;

public class DoorDesigner : MonoBehaviour
{
    public StageDesigner stageDesigner;
    public DoorData data;

    void Reset()
    {
    }

    void Awake()
    {
        if (data == null)
        {
            data = new DoorData();
        }
    }

    void Start()
    {
    }


    void Update()
    {

    }

    public int SaveData(DataService _ds)
    {
        _ds.CreateTable<DoorData>();
        data.Position = this.transform.position;
        data.EulerAngles = this.transform.eulerAngles;
        data.Scale = this.transform.localScale;
        // The stage id fills the upper digits and the last four digits are kept. Stage 12 with Id
        // 5 gives 120005, and saving again keeps 120005.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        data.StageId = stageDesigner.stageData.Id;
        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
