/*
 * Holds rank display and reward data per boss, keyed directly by bossId. A missing boss is logged
 * and replaced by a blank instance. Its list fields are empty rather than null because of their
 * initializers.
 */
using System.Collections.Generic;

public class RefbossRankBaseInfo : CatConfigDataBase<RefbossRankBaseInfo>
{
    [PrimaryKey]
    public int bossId;
    public string rankName;
    public string rankDes;
    public List<int> BossBonusIds = new List<int>();
    public int baseRankRewardScore;
    public List<int> baseRankReward = new List<int>();
    public List<int> quanlity = new List<int>();

    public static RefbossRankBaseInfo GetRefData(int _bossId)
    {
        int finalID = _bossId;
        RefbossRankBaseInfo returnData = null;
        returnData = GetDataByKey(finalID);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefbossRankBaseInfo doesn't exist key : {0}", finalID));
            returnData = new RefbossRankBaseInfo();
        }
        return returnData;
    }
}
