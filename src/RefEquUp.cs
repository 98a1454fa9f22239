/*
 * Equipment upgrade table keyed by upgrade level, giving the percentage coefficient used for stat
 * growth plus gold costs and returned gold.
 */
using System;

public class RefEquUp : CatConfigDataBase<RefEquUp>
{
    [PrimaryKey]
    public int   UpgradeLevel; //装备等级
    public float UpgradeCoefficient;//升级百分比
    public int   UpgradeCostGold;//升级消耗金币
    public int returnGold;//回收金币

    /// <summary>
    /// On a miss with _errorLog true it logs and returns an empty row; with _errorLog false it
    /// returns null, so callers passing false must check for null.
    /// </summary>
    public static RefEquUp GetEquUpInfo(int _id, bool _errorLog = true)
    {
        RefEquUp k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            if (_errorLog)
            {
                CatDebugger.LogError(string.Format("no  refEquUp  id -> {0}", _id));
                k_ret = new RefEquUp();
            }
        }

        return k_ret;
    }

    /// <summary>
    /// Treats the row count as the highest level, so it equals the top key only when keys run 1..N
    /// without gaps.
    /// </summary>
    public static int GetMaxUpLevel()
    {
        return CatConfigDataBase<RefEquUp>.Count();
    }
}
