/*
 * Holds purchase-order rows keyed by buyOrder. GetRefData logs an error and returns null on a
 * missing key. The enumerator walks every row in the base table's order.
 */
using System.Collections.Generic;

public class RefVipCost : CatConfigDataBase<RefVipCost>
{
    [PrimaryKey]
    public int buyOrder;
    public int CustomPassBuyTime;
    

    public static RefVipCost GetRefData(int id)
    {
        RefVipCost returnData = null;
        returnData = GetDataByKey(id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefVipCost doesn't exist key : {0}", id));
            returnData = null;
        }
        return returnData;
    }

    public static new IEnumerator<RefVipCost> GetEnumerator()
    {
        return GetEnumeratorT();
    }
}
