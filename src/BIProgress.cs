/*
 * Copies a boss's id, level and availability flag from a server progress entry, field for field.
 */
using UnityEngine;

/// <summary>
/// 魔王-进度
/// </summary>
public struct BIProgress
{
    // 魔王ID
    public int BossId;
    // 魔王等级
    public int BossLevel;
    // 是否可用
    public bool Available;

    public BIProgress(NetClient.BossProgress _progress)
    {
        BossId = _progress._boss_id;
        BossLevel = _progress._boss_level;
        Available = _progress._available;
    }
}
