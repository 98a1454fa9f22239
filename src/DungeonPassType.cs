/// <summary>
/// KillAllMonster is 1 and KillAllBoss is 2, the reverse of KillMonster and KillBoss in
/// CompleteType.
/// </summary>
public enum DungeonPassType
{
    None,
    KillAllMonster,  // 杀死所有怪物
    KillAllBoss, // 杀死boss
    KillSpecifiedMonster,  // 杀死指定的怪物
}
