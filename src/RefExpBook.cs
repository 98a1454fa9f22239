/// <summary>
/// Experience book rows keyed by item id, giving the exp granted, diamond cost and buy level; a
/// missing id is logged and an empty row is returned.
/// </summary>
public class RefExpBook : CatConfigDataBase<RefExpBook>
{
    [PrimaryKey]
    public int    ItemID;
    public int    Exp;
    public int    CostDiamond;
    public int    BuyLevel;

    public static RefExpBook GetRefData(int _id)
    {
        RefExpBook k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefActor doesn't exist key : {0}", _id));
            k_ret = new RefExpBook();
        }

        return k_ret;
    }
}
