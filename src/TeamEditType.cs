/*
 * Zero-based team-edit contexts, from AsyncArena at 0 to Trial at 8.
 */
using UnityEngine;

public enum TeamEditType
{
    AsyncArena,
    Duelist,
    Dungeon,
	SynPVE,
    UGCMode,
    Tower,
    DefendAsyncArena,
    BossInvade,
    Trial
}
