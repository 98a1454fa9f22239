/// <summary>
/// Shard rows keyed by item id, giving the target equipment id, shards needed and gold and diamond
/// costs; GetRefdata logs a missing id and returns an empty row.
/// </summary>
public class RefEquipShard : CatConfigDataBase<RefEquipShard>
{
    [PrimaryKey]
    public int   ItemID;
    public int   EquipID;
    public int   ShardCount;
    public int   CostGold;
    public int   CostDiamond;

    public static RefEquipShard GetRefdata(int _id)
    {
        // This instance is overwritten by the lookup at once; on a miss the fallback created in
        // the null branch is what gets returned.
        RefEquipShard k_ret = new RefEquipShard();
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefEquipShard doesn't exist key : {0}", _id));
            k_ret = new RefEquipShard();
        }

        return k_ret;
    }



}
