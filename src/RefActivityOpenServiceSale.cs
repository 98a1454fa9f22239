using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 运营活动配表
/// </summary>
public class RefActivityOpenServiceSale : CatConfigDataBase<RefActivityOpenServiceSale>
{
    /// <summary>
    /// id
    /// </summary>
    [PrimaryKey]
    public int id;
    /// <summary>
    /// 物品价值
    /// </summary>
    public int originalPrice;
    /// <summary>
    /// 物品售价
    /// </summary>
    public int salePrice;
    /// <summary>
    /// 限购次数
    /// </summary>
    public int limitBuyTime;
    /// <summary>
    /// 物品id
    /// </summary>
    public List<int> activityItem = new List<int>();
    /// <summary>
    /// 物品数量
    /// </summary>
    public List<int> itemNum = new List<int>();

    /// <summary>
    /// 构造函数
    /// </summary>
    public RefActivityOpenServiceSale()
    {
    }

    /// <summary>
    /// Looks up a sale row by id. On a missing key it logs an error and returns null. activityItem
    /// and itemNum are read as parallel lists.
    /// </summary>
    public static RefActivityOpenServiceSale GetRefData(int id)
    {

        RefActivityOpenServiceSale data = null;
        data = CatConfigDataBase<RefActivityOpenServiceSale>.GetDataByKey(id);

        if (data == null)
        {
            Debug.LogError(string.Format("RefActivityOpenServiceSale doesn't exist key : {0}", id));
        }

        return data;
    }
}
