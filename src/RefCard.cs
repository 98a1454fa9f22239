/*
 * Holds card rows keyed by item ID that link a card to an actor, a star level and a shard item and
 * count, with a lookup that logs a missing ID and falls back to a default row.
 */
using LitJson;

/// <summary>
/// 卡牌数据 refcard.json
/// </summary>
public class RefCard : CatConfigDataBase<RefCard>
{
    [PrimaryKey]
    public int ItemID;
    public int ActorID;
    public int StarLv;
    public int CardShardID;
    public int CardShardCount;

    public static RefCard GetRefData(int _id)
    {
        RefCard refData = null;
        refData = CatConfigDataBase<RefCard>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefCard doesn't exist key : {0}", _id));
            refData = new RefCard();
        }

        return refData;
    }
}
