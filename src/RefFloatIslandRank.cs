/*
 * Floating island rank rows, stored under keys equal to the rank number plus 12000. GetRefData
 * adds that offset, and the counting and collecting helpers walk every row through GetEnumerator,
 * keeping rows whose key is at most level + 12000. The results are cumulative totals of traps,
 * monster cards, global skills and card slots unlocked up to a rank.
 */
using System;
using System.Collections.Generic;

public class RefFloatIslandRank : CatConfigDataBase<RefFloatIslandRank>
{
    [PrimaryKey]
    public int    Id;
    public string BattleSceneName;
    public string EditMapPrefabName;
    public int    StrongholdCount;
    public int    StrongholdLevel;
    public int    TrapTileCount;
    public int    TrapLevelLimit;
    public List<int>   CardUnLockList;
    public List<int>   CardLocationUnLock;
    public List<int>   TrapUnLockList;
    public float  CampHp;
    public List<int>   GlobalSkillUnLockList;
    public int cardCostLimit;
    public int trapCostLimit;

    public static RefFloatIslandRank GetRefData(int id)
    {
        RefFloatIslandRank k_ret = null;
        // Rank 5 maps to key 12005; the error message prints the rank, not the key.
        int k_id = 12000 + id;
        k_ret = GetDataByKey(k_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefFloatIslandRank doesn't exist key : {0}", id));
            k_ret = new RefFloatIslandRank();
        }

        return k_ret;
    }

    public static int CountUnLockedTrap(int _level)
    {
        int n = 0;
        
        IEnumerator<RefFloatIslandRank> ir = GetEnumerator();
        while (ir.MoveNext())
        {
            // Rank 3 keeps keys up to 12003. Example: TrapUnLockList sizes 2, 1 and 3 for ranks 1
            // to 3 give 6.
            if (ir.Current.Key <= _level + 12000)
            {
                n += ir.Current.TrapUnLockList.Count;
            }
        }

        return n;
    }

    public static int CountUnLockedMonsterCard(int _level)
    {
        int n = 0;

        IEnumerator<RefFloatIslandRank> ir = GetEnumerator();
        while (ir.MoveNext())
        {
            if (ir.Current.Key <= _level + 12000)
            {
                n += ir.Current.CardUnLockList.Count;
            }
        }

        return n;
    }

    public static int CountUnLockGlobalSkill(int _level)
    {
        int n = 0;

        IEnumerator<RefFloatIslandRank> ir = GetEnumerator();
        while (ir.MoveNext())
        {
            if (ir.Current.Key <= _level + 12000)
            {
                n += ir.Current.GlobalSkillUnLockList.Count;
            }
        }

        return n;
    }


    public static List<int> GetAllUnLockedCardLocaltion(int _level)
    {
        List<int> list = new List<int>();
        IEnumerator<RefFloatIslandRank> ir = GetEnumerator();
        while (ir.MoveNext())
        {
            if (ir.Current.Key <= _level + 12000)
            {
                // Lists are concatenated as they are, so a slot id listed by several rows appears
                // more than once.
                list.AddRange(ir.Current.CardLocationUnLock);
            }
        }

        return list;
    }
    public static int GetCardLocaltionUnLockLevel(int _index)
    {
        int level = 0;
        IEnumerator<RefFloatIslandRank> ir = GetEnumerator();
        while (ir.MoveNext())
        {
            // The first row in enumeration order that lists the slot decides the result; Id %
            // 12000 strips the offset, so 12007 gives 7. When no row lists the slot, 0 is
            // returned.
            if(ir.Current.CardLocationUnLock.Contains(_index))
            {
                level = ir.Current.Id % 12000;
                break;
            }
        }
        return level;
    }


	/// <summary>
	/// Exposes the base-class enumerator used by the helpers above.
	/// </summary>
	public static IEnumerator<RefFloatIslandRank> GetEnumerator()
	{
		return GetEnumeratorT();
	}
}
