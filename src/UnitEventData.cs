using UnityEngine;
using SQLite4Unity3d;

/// <summary>
/// Game Unit Event Data.
/// </summary>
public class UnitEventData : CatConfigDataBase<UnitEventData>
{
	/// <summary>
	/// The config Id
	/// </summary>
	[PrimaryKey]
	public int Id;
	/// <summary>
	/// The UnitID
	/// </summary>
    public int UnitID;
    /// <summary>
    /// Event量血比例
    /// </summary>
    public float HP;
    /// <summary>
    /// EventType
    /// </summary>
    public UnitEventType EventType;

    /// <summary>
    /// EventContent
    /// </summary>
    public string EventContent;

    public float DelayTime;
    /// <summary>
    /// eventOptionType
    /// </summary>
    public BossShowOptionType eventOptionType;

    public UnitEventData()
	{
	}

	/// <summary>
	/// Looks up a row by primary key through the base class.
	/// </summary>
	public static UnitEventData GetRefData(int _id)
	{
		return UnitEventData.GetDataByKey (_id);
	}
    /// <summary>
    /// Copies every field from the asset record. SoUnitEventData.Save is the reverse, so a new
    /// field has to be added to both.
    /// </summary>
    public void LoadFromSO(SoStageData.SoUnitEventData _data)
    {
        Id = _data.Id;
        UnitID = _data.UnitID;
        HP = _data.HP;
        EventType = _data.EventType;
        EventContent = _data.EventContent;
        DelayTime = _data.DelayTime;
        eventOptionType = _data.eventOptionType;
    }
}
