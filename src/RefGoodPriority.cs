/// <summary>
/// Priority rows keyed by id, each giving an Order value; a missing id is logged and an empty row
/// with Order 0 is returned.
/// </summary>
public class RefGoodPriority : CatConfigDataBase<RefGoodPriority>
{
    [PrimaryKey]
    public int Id;
    public int Order;

    public static RefGoodPriority GetRefData(int _id)
    {
        RefGoodPriority k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefGoodPriority doesn't exist key : {0}", _id));
            k_ret = new RefGoodPriority();
        }

        return k_ret;
    }
}
