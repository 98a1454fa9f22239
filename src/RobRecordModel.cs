/*
 * Holds one robbery made against the player. The constructor copies it once from a network
 * RobbedRecord, and afterwards it is read only through getter properties, so its values never
 * change after construction.
 */
using NetClient;

/// <summary>
/// 被抢夺记录：谁来抢、抢的哪个碎片、是否抢到、什么时候
/// </summary>
public class RobRecordModel
{
    //抢夺者名字
    private string name;
    //抢夺者等级
    private int level;
    //抢夺者头像
    private string icon;
    //被抢的碎片
    private int fragmentId;
    //是否被抢走
    private bool robSuccess;
    //时间
    private int time;

    public RobRecordModel(RobbedRecord _record)
    {
        name = _record._name;
        level = _record._level;
        // Stores the head icon key looked up in the actor table by the record's icon id, not the
        // raw id.
        icon = RefActor.GetRefData(_record._icon).HeadIcon;
        fragmentId = _record._shard_id;
        robSuccess = _record._rob_success;
        time = (int)_record._ts;
    }

    public string GetName
    {
        get { return name; }
    }

    public int GetLevel
    {
        get { return level; }
    }

    public string GetIcon
    {
        get { return icon; }
    }

    public int GetFragmentId
    {
        get { return fragmentId; }
    }

    public bool GetRobSuccess
    {
        get { return robSuccess; }
    }

    public int GetTime
    {
        get { return time; }
    }
}
