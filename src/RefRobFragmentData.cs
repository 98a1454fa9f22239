/*
 * Fragment compound config rows. GetRefData logs a miss and returns a new instance, GetEnumerator
 * walks every row, and GetDataIdforFragmentId tells whether a shard id belongs to this row's
 * requirement list.
 */
using System.Collections.Generic;

public class RefRobFragmentData : CatConfigDataBase<RefRobFragmentData>
{
    [PrimaryKey]
    public int id;
    public int compoundItem;
    public int quality;
    public int plunderPlayer;
    public int plunderNpc;
    public bool isBase;
    public List<int> requireShardId;

    public static RefRobFragmentData GetRefData(int _id)
    {
        RefRobFragmentData ret = null;
        ret = RefRobFragmentData.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefRobFragmentData doesn't exist key : {0}", _id));
            ret = new RefRobFragmentData();
        }
        return ret;
    }
    public static IEnumerator<RefRobFragmentData> GetEnumerator()
    {
        return RefRobFragmentData.GetEnumeratorT();
    }
    /// <summary>
    /// 获取合成碎片表Id
    /// </summary>
    /// <param name="_id">碎片表Id</param>
    /// <returns></returns>
    public int GetDataIdforFragmentId(int _id)
    {
        // Linear scan. For example, with requireShardId [501, 502, 503] and id 40, asking for 502
        // returns 40 and asking for 600 returns -1. A default instance has a null list and throws
        // here.
        for(int i = 0; i < this.requireShardId.Count; i++)
        {
            if (_id == this.requireShardId[i])
            {
                return this.id;
            }
        }

        return -1;
    }
}
