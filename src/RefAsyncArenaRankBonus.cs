/*
 * Holds one arena rank reward row keyed by BonusId, with static helpers over the whole table.
 * GetRefData fetches one row, GetCount reports the number of rows, and
 * GetAllRefAsyncArenaRankBonus copies every row into a new list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 竞技场排名奖励配置表
/// </summary>
public class RefAsyncArenaRankBonus : CatConfigDataBase<RefAsyncArenaRankBonus>
{
    [PrimaryKey]
    public int BonusId;
    public int RankTop;
    public int RankBotton;
    public List<int> BonusItemId;
    public List<int> BonusItemNum;
    public List<int> RankReal;
    /// <summary>
    /// 段位图标
    /// </summary>
    public string Icon;
    /// <summary>
    /// 段位名字
    /// </summary>
    public string GradeName;


    public RefAsyncArenaRankBonus() { }

    #region Static
    /// <summary>
    /// A missing id yields a new empty instance after the error log, so the result is never null.
    /// Such an instance has default fields: zero ints and null lists and strings.
    /// </summary>
    public static RefAsyncArenaRankBonus GetRefData(int id)
    {
        RefAsyncArenaRankBonus data = null;
        data = CatConfigDataBase<RefAsyncArenaRankBonus>.GetDataByKey(id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefAsyncArenaRankBonus doesn't exist key : {0}", id));
            data = new RefAsyncArenaRankBonus();
        }

        return data;

    }

    public static int GetCount()
    {
        return CatConfigDataBase<RefAsyncArenaRankBonus>.Count();
    }


    /// <summary>
    /// Each call builds a fresh list, so adding or removing items leaves the array from GetAll
    /// untouched. The list holds the same row references as that array.
    /// </summary>
    public static List<RefAsyncArenaRankBonus> GetAllRefAsyncArenaRankBonus()
    {
        List<RefAsyncArenaRankBonus> retList = new List<RefAsyncArenaRankBonus>();

        RefAsyncArenaRankBonus[] refList = CatConfigDataBase<RefAsyncArenaRankBonus>.GetAll();

        for (int i = 0; i < refList.Length; ++i)
        {
            retList.Add(refList[i]);
        }
        return retList;
    }

    #endregion
}
