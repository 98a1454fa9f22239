/*
 * Shop config rows keyed by shopId, with a description, a time list, a currency, a price list and
 * a refresh flag. GetRefData logs a miss and returns a new instance with null lists.
 */
using System.Collections.Generic;

public class RefShop : CatConfigDataBase<RefShop>
{
    [PrimaryKey]
    public int shopId;
    public string des;
    public List<int> time;
    public int currency;
    public List<int> price;
    public bool refreshable;

    public static RefShop GetRefData(int id)
    {
        RefShop ret = null;
        ret = RefShop.GetDataByKey(id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefShop doesn't exist key : {0}", id));
            ret = new RefShop();
        }

        return ret;
    }
}
