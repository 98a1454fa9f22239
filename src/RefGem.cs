/// <summary>
/// Gem rows keyed by item id, with type, rank, mutex group, attribute, exp and next gem id; a
/// missing id is logged and an empty row with zero fields returned.
/// </summary>
public class RefGem : CatConfigDataBase<RefGem>
{
    [PrimaryKey]
    public int ItemID;
    public int GemType;
    public int Rank;
    public int MutexType;
    public int AttributeType;
    public int GemExp;
    public int NextGemID;
    public int LevelUpExp;

    public static RefGem GetRefData(int _id)
    {
        RefGem k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefGemStone doesn't exist key : {0}", _id));
            k_ret = new RefGem();
        }

        return k_ret;
    }
}
