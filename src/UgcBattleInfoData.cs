/// <summary>
/// Attacker and defender forms, plus four int seeds split by side.
/// </summary>
public struct UgcBattleInfoData
{
    public AttackerFormDetail mAtkFormDetail;
    public OppoDefenderForm mDefFormDetail;
    public int mSeedForAttackerCard;
    public int mSeedForDefenderCard;
    public int mSeedForAttackerCritHit;
    public int mSeedForDefenderCritHit;
}
