/*
 * Maps each dungeon type to the team slot numbers it uses. A static dictionary of byte arrays is
 * built lazily on the first Get call. Get finds the array for the dungeon type and indexes it with
 * the team type's integer value. AsyncBattle is the one entry with two slots, giving
 * Line4_AsyncBattle_Old at index 0 and Line9_AsyncBattle_New at index 1. Every other type has a
 * single slot, so only index 0 is in range for them.
 */
using System.Collections.Generic;

public static class DungeonTeamIds
{
    static bool b_init = false;
    static Dictionary<EDungeonType, byte[]> d_dungeonTeamsDic = new Dictionary<EDungeonType, byte[]>();
    /// <summary>
    /// 获取指定战斗类型,指定队伍类型的Id
    /// </summary>
    /// <param name="_dungeonType"></param>
    /// <param name="_dungeonTeamType"></param>
    /// <returns></returns>
    public static byte Get(EDungeonType _dungeonType, EDungeonTeamType _dungeonTeamType)
    {
        // The table is filled on first use rather than in a static initializer.
        if (!b_init) init();

        byte[] arr = null;
        if (!d_dungeonTeamsDic.TryGetValue(_dungeonType, out arr))
        {
            CatDebugger.LogError("DungeonTeamIds err 1");
        }

        int index = (int)_dungeonTeamType;
        if (arr.Length - 1 < index)
        {
            CatDebugger.LogError("DungeonTeamIds err 2");
        }

        return arr[index];
    }

    static void init()
    {
        d_dungeonTeamsDic.Add(EDungeonType.LevelChallenge, new byte[] { (byte)GameTeamIndex.Line1_Attack });
        d_dungeonTeamsDic.Add(EDungeonType.Duelist, new byte[] { (byte)GameTeamIndex.Line2_Defence });
        d_dungeonTeamsDic.Add(EDungeonType.N_3V3, new byte[] { (byte)GameTeamIndex.Line3_3V3 });
        d_dungeonTeamsDic.Add(EDungeonType.AsyncBattle, new byte[] { (byte)GameTeamIndex.Line4_AsyncBattle_Old, (byte)GameTeamIndex.Line9_AsyncBattle_New });
        d_dungeonTeamsDic.Add(EDungeonType.N_PVE, new byte[] { (byte)GameTeamIndex.Line2_Defence });
        d_dungeonTeamsDic.Add(EDungeonType.UGCMode, new byte[] { (byte)GameTeamIndex.Line6_UGCMode});
        d_dungeonTeamsDic.Add(EDungeonType.BossInvade, new byte[] { (byte)GameTeamIndex.Line7_Boss_INVADE});
        d_dungeonTeamsDic.Add(EDungeonType.Tower, new byte[] { (byte)GameTeamIndex.Line1_Attack });
        d_dungeonTeamsDic.Add(EDungeonType.Trial, new byte[] { (byte)GameTeamIndex.Line1_Attack });

        // The flag is set only after every Add has run. Dictionary.Add throws on a duplicate key,
        // so init has to run once only.
        b_init = true;
    }
}
