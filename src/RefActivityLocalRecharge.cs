/*
 * Config row for a local recharge gift: the shown price, parallel item ID and count lists, the
 * gift name and the hero display.
 */
using System.Collections.Generic;

/// <summary>
/// 本地充值活动引表
/// </summary>
public class RefActivityLocalRecharge : CatConfigDataBase<RefActivityLocalRecharge>
{
    [PrimaryKey]
    public int Id;

    public float PriceShow;
    public List<int> ItemList;
    public List<int> ItemNum;
    public string GiftName;
    public string HeroShow;

    public static RefActivityLocalRecharge GetRefData(int _id)
    {
        RefActivityLocalRecharge rechargeData = null;
        rechargeData = CatConfigDataBase<RefActivityLocalRecharge>.GetDataByKey(_id);

        // A missing key logs an error, but the null is still returned, so callers must check it.
        if (rechargeData == null)
        {
            CatDebugger.LogError(string.Format("RefActivityLocalRecharge doesn't exist key : {0}", _id));
        }

        return rechargeData;
    }
}
