/// <summary>
/// Per-actor battle settings keyed by actorID: animation clip, movement speed, distance, range and
/// skill. GetRefData logs a miss and returns a new instance with zero numbers and a null clip name.
/// </summary>
public class RefRobBattleData : CatConfigDataBase<RefRobBattleData>
{
    [PrimaryKey]
    public int actorID;
    public string animClip;
    public int movementSpd;
    public int distence;
    public int Range;
    public int skillId;

    public static RefRobBattleData GetRefData(int _id)
    {
        RefRobBattleData ret = null;
        ret = RefRobBattleData.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefRobFragmentData doesn't exist key : {0}", _id));
            ret = new RefRobBattleData();
        }
        return ret;
    }

}
