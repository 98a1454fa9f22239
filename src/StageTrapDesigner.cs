/*
 * Editor component that keeps a trap record in sync with its GameObject's name, position, rotation
 * and scale, and saves or deletes that record through DataService. Current and the step enum track
 * the trap being edited.
 */
using UnityEngine;
using System;

public class StageTrapDesigner : UnityEngine.MonoBehaviour
{
    [HideInInspector]
	public StageDesigner stageDesigner;

	[HideInInspector]
	public StageTrapData data;

	// 编辑陷阱部分 begin
	public static StageTrapDesigner Current;

    [HideInInspector]
    public EFighterType FighterType;

    [HideInInspector]
    public EditTrapStep editTraoStep;

    public enum EditTrapStep
    {
        Position,
        Direction,
        Finish,
    }

    [HideInInspector]
    public int trapId;

    // 编辑陷阱部分 end


	void Reset(){
		if (data == null) {
			data = new StageTrapData();
		}
	}
	
	public void UpdateData(){
        // Must run before data.trapId is overwritten, because the old id finds the tag:
        // "Spike#T#3" with trapId 7 becomes "Spike#T#7".
        this.gameObject.name = this.gameObject.name.Replace("#T#" + data.trapId.ToString(), "#T#" + trapId.ToString());
        data.Name = this.gameObject.name;
        data.trapId = trapId;
		data.FighterType = FighterType;
        data.Position = transform.position;
		data.Direction = transform.eulerAngles;
        data.scale = transform.localScale;
    }
	
	public int SaveData(DataService _ds){
		data.Position = transform.position;
		data.Direction = transform.eulerAngles;
        data.scale = transform.localScale;
        // Stage 4 with local id 12 gives 40012; the modulo keeps repeated saves stable.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;  //此场景下的第几个陷阱数据
		_ds.CreateTable<StageTrapData>();
		return _ds.Save(data, data.Id);
	}
	
	public int DeleteData(DataService _ds){
		return _ds.Delete(data);
	}
}
