/*
 * Holds card shard rows that pair an item ID with an actor ID. It offers a key lookup that falls
 * back to a default row and a reverse map from actor ID to shard item ID. The reverse map is
 * filled from every row the first time it is queried.
 */
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 卡牌碎片数据 refcardshard.json
/// </summary>
public class RefCardShard : CatConfigDataBase<RefCardShard>
{
    [PrimaryKey]
    public int ItemID;
    public int ActorID;

       public static RefCardShard GetRefdata(int _id)
    {
        RefCardShard refData = new RefCardShard();
        refData = CatConfigDataBase<RefCardShard>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefCardShard doesn't exist key : {0}", _id));
            refData = new RefCardShard();
        }

        return refData;
    }
    /// <summary>
    /// Filled from every row on the first call to GetItemIdFromHeroId. While the table has no rows
    /// it stays empty and is rescanned on each call.
    /// </summary>
    [Ignore]
    static Dictionary<int, int> __hero_id_2_item_id = new Dictionary<int, int>();
    /// <summary>
    /// 获取伙伴ID对应的卡牌碎片ID
    /// </summary>
    /// <param name="_hero_id"></param>
    /// <returns></returns>
    public static int GetItemIdFromHeroId(int _hero_id)
    {
        if (__hero_id_2_item_id.Count == 0)
        {
            RefCardShard[] configs = CatConfigDataBase<RefCardShard>.GetAll();
            for (int i = 0; i < configs.Length; i++)
            {
                // Dictionary.Add throws ArgumentException if two rows share an ActorID.
                __hero_id_2_item_id.Add(configs[i].ActorID, configs[i].ItemID);
            }
        }

        // The indexer throws KeyNotFoundException for a hero ID that no shard row carries.
        return __hero_id_2_item_id[_hero_id];
    }
}
