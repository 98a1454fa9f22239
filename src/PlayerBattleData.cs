/*
 * Per-player running totals, matched by InstId, that the battle manager accumulates.
 */
using UnityEngine;

public class PlayerBattleData
{
    public long InstId;
    public int ActorId;
    public int Damage;
    public int UndertakeDamage;
    public int Cure;
    public int UndertakeCure;
    public int KillMonsterCount;
}
