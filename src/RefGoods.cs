/// <summary>
/// Goods rows keyed by id, holding a purchase description and showStore value; a miss is logged and
/// an empty row with null buyDes returned.
/// </summary>
public class RefGoods : CatConfigDataBase<RefGoods>
{
    [PrimaryKey]
    public int id;
    public string buyDes;
	public int showStore;

    public static RefGoods GetRefData(int id)
    {
        RefGoods k_ret = null;
        k_ret = GetDataByKey(id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefGoods doesn't exist key : {0}", id));
            k_ret = new RefGoods();
        }

        return k_ret;
    }
}
