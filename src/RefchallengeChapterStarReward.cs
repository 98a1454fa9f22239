/*
 * Holds chapter star rewards keyed by chapter number, with normal, elite and nightmare tiers. Each
 * tier is a parallel pair of item-id and count lists. A missing chapter is logged and replaced by
 * a blank instance with empty lists.
 */
using System.Collections.Generic;

public class RefchallengeChapterStarReward : CatConfigDataBase<RefchallengeChapterStarReward>
{
    [PrimaryKey]
    public int chapter;

    public List<int> normalReward = new List<int>();
    public List<int> normalRewardNum = new List<int>();

    public List<int> EliteReward = new List<int>();
    public List<int> EliteRewardNum = new List<int>();

    public List<int> nightmareReward = new List<int>();
    public List<int> nightmareRewardNum = new List<int>();

    public static RefchallengeChapterStarReward GetRefData(int _id)
    {
        int finalID = _id;
        RefchallengeChapterStarReward returnData = null;
        returnData = GetDataByKey(finalID);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefchallengeChapterStarReward doesn't exist key : {0}", finalID));
            returnData = new RefchallengeChapterStarReward();
        }
        return returnData;
    }
}
