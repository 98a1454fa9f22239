/*
 * Holds star-count reward thresholds keyed by stars, with nextStar naming the following threshold.
 * A missing key yields a logged blank instance. Count hides the base member and exposes the row
 * count.
 */
using System;
using System.Collections.Generic;

public class RefchallengeStarReward : CatConfigDataBase<RefchallengeStarReward>
{
    [PrimaryKey]
    public int stars;
    public int nextStar;
    public List<int> reward = new List<int>();
    public List<int> quanlity = new List<int>();

    public static RefchallengeStarReward GetRefData(int _stars)
    {
        int finalID = _stars;
        RefchallengeStarReward returnData = null;
        returnData = GetDataByKey(finalID);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefchallengeStarReward doesn't exist key : {0}", finalID));
            returnData = new RefchallengeStarReward();
        }
        return returnData;
    }

    public static new int Count
    {
        // The explicit base type is needed because the new property hides the inherited Count
        // name.
        get { return CatConfigDataBase<RefchallengeStarReward>.Count(); }
    }
}
