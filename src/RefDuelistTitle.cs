/*
 * Holds duelist rank rows keyed by the score that reaches them. It offers a logged lookup by exact
 * score, an enumerator, an early-stopping Foreach and a copy of all rows.
 */
using System;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 决斗赛段位 refduelisttitle.json
/// </summary>
public class RefDuelistTitle : CatConfigDataBase<RefDuelistTitle>
{
    // public field
    [PrimaryKey]
    public int Score;                       // 积分
    public string TitleIcon;                // 段位图标
    public string TitleName;                // 段位称号
    public int PreStar;                     // 前置星数
    public int DuelistCoinReward;           // 决斗币的赛季结算奖励
    public int DiamondReward;               // 钻石的赛季结算奖励
    public int DailyRewardCoin;             // 每日行动力奖励
    public int AttrAddition1Num;            // 属性加成1数量(百分比)
    public int AttrAddition2Num;            // 属性加成2数量(万分比)

    /// <summary>
    /// 通过积分获取表格中的数据
    /// </summary>
    public static RefDuelistTitle GetRefdata(int _socre)
    {
        RefDuelistTitle refData = null;
        // Only an exact score key matches. A score that falls between two rows is logged as
        // missing and gets a default row.
        refData = CatConfigDataBase<RefDuelistTitle>.GetDataByKey(_socre);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefDuelistTitle doesn't exist key : {0}", _socre));
            refData = new RefDuelistTitle();
        }

        return refData;
    }
    public static System.Collections.Generic.IEnumerator<RefDuelistTitle> GetEnumerator()
    {
        return CatConfigDataBase<RefDuelistTitle>.GetEnumeratorT();
    }
    /// <summary>
    /// The callback runs on each row in enumerator order, and returning true stops the walk after
    /// that row.
    /// </summary>
    public static void Foreach(Func<RefDuelistTitle,bool> callBack)
    {
        IEnumerator<RefDuelistTitle> enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (callBack(enumerator.Current)) break;
        }
   }
    public static List<RefDuelistTitle> GetAllRefDuelistTitle()
    {
        // Returns a new list on each call, so callers may reorder it without touching the table.
        List<RefDuelistTitle> all = new List<RefDuelistTitle>();
        RefDuelistTitle[] refData = CatConfigDataBase<RefDuelistTitle>.GetAll();
        for (int i = 0; i < refData.Length; ++i)
        {
            all.Add(refData[i]);
        }
        return all;
    }
}
