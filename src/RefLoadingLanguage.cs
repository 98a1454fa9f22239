/*
 * Loading-screen text rows keyed by string id, read from RefDataMgr.Instance.loadingLanguage
 * either directly or through an actor id; misses log and return a blank row. The random section
 * builds a cached row list and a shuffled index array on the first call. Each later call advances
 * a counter and reshuffles when the counter runs past the end of the array.
 */
using System.Collections.Generic;

public class RefLoadingLanguage : CatConfigDataBase<RefLoadingLanguage>
{

    [PrimaryKey]
    public string Id;
    public int ActorId;
    public string LanguageKeys;

    public static RefLoadingLanguage GetLoadingLanguage(string id)
    {
        RefLoadingLanguage data = null;
        if (RefDataMgr.Instance.loadingLanguage.TryGetValue(id, out data))
        {
            return data;
        }
        if (data == null)
        {
            CatDebugger.LogError(string.Format("找不到LoadingLanguage key = {0} 的内容", id));
            data = new RefLoadingLanguage();
        }
        return data;
    }

    public static RefLoadingLanguage GetRefDataByActorId(int _actorId)
    {
        RefLoadingLanguage data = null;
        // The key is built from the prefix Loading_ and the actor id, so actor 1001 looks up
        // Loading_1001.
        string id = StringUtil.StringBuild("Loading_", _actorId);
        if (RefDataMgr.Instance.loadingLanguage.TryGetValue(id, out data))
        {
            return data;
        }
        if (data == null)
        {
            CatDebugger.LogError(string.Format("找不到LoadingLanguage key = {0} 的内容", id));
            data = new RefLoadingLanguage();
        }
        return data;
    }


    #region random

    /// <summary>
    /// Built once from the dictionary and never refreshed. mShuffle holds indices into this list.
    /// </summary>
    private static List<RefLoadingLanguage> mLoadingList;
    private static int[] mShuffle;
    /// <summary>
    /// Starts high, but the first call reshuffles regardless, because mShuffle is still null.
    /// </summary>
    private static int mWinIndex = 9999;   //计数器

    private static List<RefLoadingLanguage> GetLoadingLanguageList()
    {
        if (mLoadingList != null)
        {
            return mLoadingList;
        }
        mLoadingList = new List<RefLoadingLanguage>();
        foreach (var info in RefDataMgr.Instance.loadingLanguage)
        {
            mLoadingList.Add(info.Value);
        }
        return mLoadingList;
    }

    /// <summary>
    /// Reading mLoadingList here relies on Shuffle having filled it; the null mShuffle on the first
    /// call makes sure Shuffle runs first.
    /// </summary>
    public static RefLoadingLanguage GetNextShowLoadingBg()
    {
        mWinIndex++;
        if (mShuffle == null || mWinIndex >= mShuffle.Length)
        {
            Shuffle();
            mWinIndex = 0;
        }
        int info = mShuffle[mWinIndex];
        return mLoadingList[info];
    }

    private static void Shuffle()
    {
        List<RefLoadingLanguage> list = GetLoadingLanguageList();
        List<int> tempIndexes = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            tempIndexes.Add(i);
        }
        // Shuffles the indices 0..Count-1 rather than the rows themselves, so the order of the
        // cached list stays fixed.
        mShuffle = CatMathUtil.ReturnShuffleValue(tempIndexes.ToArray());
    }

    #endregion
}
