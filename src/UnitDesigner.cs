/*
 * Editor component that holds one stage unit's UnitData and writes it to a DataService. It derives
 * stage-scoped IDs from the owning StageDesigner.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitDesigner : MonoBehaviour
{
    [HideInInspector]
    public int ActorId;
    [HideInInspector]
    public EActorType Actortype;
    [HideInInspector]
    public string ActorName;

    [HideInInspector]
    public int mapTriggerID;
    [HideInInspector]
    public float ScaleMultiple;

    [HideInInspector]
    public MonsterShowType ShowType;

    [HideInInspector]
    public EFighterType FighterType;
    [HideInInspector]
    public ActorMatType MaterialType;
    [HideInInspector]
    public int GroupId;
    [HideInInspector]
    public List<int> DropIds = new List<int>();

    [HideInInspector]
    public GameObject _pos;

    public StageDesigner stageDesigner;

    public UnitData data;

    /// <summary>
    /// Reset runs when the component is added or reset in the editor. It creates data only when
    /// none exists, so existing values are kept.
    /// </summary>
    void Reset()
    {
        if (data == null) 
        {
            data = new UnitData();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public int SaveData(DataService _ds)
    {
        data.Position = transform.position;
        data.EulerAngles = transform.eulerAngles;
        data.Scale = transform.localScale;

        // IDs are scoped by stage: the low four digits are kept and the stage Id is placed above
        // them. For example, stage 12 with unit Id 30005 gives 120005.
        data.Id = stageDesigner.stageData.Id*10000 + data.Id%10000;
        data.StageId = stageDesigner.stageData.Id;

        // A zero MapTriggerId stays 0; any other value gets the same stage prefix.
        if(data.MapTriggerId != 0)
            data.MapTriggerId = stageDesigner.stageData.Id*10000 + data.MapTriggerId%10000;
        
        // Makes sure the UnitData table exists before saving under data.Id.
        _ds.CreateTable<UnitData>();
        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
