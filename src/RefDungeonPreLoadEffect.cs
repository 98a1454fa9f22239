/*
 * Looks up dungeon preload-effect rows by key and builds a cached list of all rows. GetRefData
 * logs a key that yields null and returns an empty instance instead. GetRefDataList fills a static
 * list once from GetAll and returns that same list object on every later call.
 */
using System;
using System.Collections.Generic;

public class RefDungeonPreLoadEffect : CatConfigDataBase<RefDungeonPreLoadEffect>
{
    [PrimaryKey]
    public int ID;
    public string Name;
    public StageAdditiveAssetLoadType LoadType;
    
    public static RefDungeonPreLoadEffect GetRefData(int _id)
    {
        RefDungeonPreLoadEffect k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefDungeonPreLoadEffect doesn't exist key : {0}", _id));
            k_ret = new RefDungeonPreLoadEffect();
        }

        return k_ret;
    }

    /// <summary>
    /// Set on the first GetRefDataList call and not rebuilt here, so later calls return the list as
    /// it was first filled.
    /// </summary>
    private static List<RefDungeonPreLoadEffect> __preLoadEffectList = null;

    public static List<RefDungeonPreLoadEffect> GetRefDataList()
    {
        if (__preLoadEffectList != null)
            return __preLoadEffectList;
        __preLoadEffectList = new List<RefDungeonPreLoadEffect>();

        RefDungeonPreLoadEffect[] _tmpList = (RefDungeonPreLoadEffect[]) RefDungeonPreLoadEffect.GetAll();
        for (int i = 0;i<_tmpList.Length;++i)
        {
            // IndexOf skips rows already in the list, so a row repeated in the GetAll array is
            // added once; the scan makes the fill quadratic in the row count.
            if(__preLoadEffectList.IndexOf(_tmpList[i]) == -1)
                __preLoadEffectList.Add(_tmpList[i]);
        }

        return __preLoadEffectList;
    }
}
