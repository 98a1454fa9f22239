/// <summary>
/// Holds one trigger event, with its type, content string and PreTime string, keyed by Id. It is
/// filled from the table or from an asset through LoadFromSO. GetRefData returns null on a missing
/// id.
/// </summary>
public class TriggerEventData : CatConfigDataBase<TriggerEventData>
{
    [PrimaryKey]
    public int Id;

    public TriggerEventType EventType;

    public string EventContent;

    public string PreTime;

    public static TriggerEventData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    public void LoadFromSO(SoStageData.SoTriggerEventData _data)
    {
        Id = _data.Id;
        EventType = _data.EventType;
        EventContent = _data.EventContent;
        PreTime = _data.PreTime;
    }
}
