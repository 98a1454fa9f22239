/// <summary>
/// Numbered 0 to 8, which differs from similarly named EActorBodyState members; for example,
/// KnockFly is 5 here and 19 there.
/// </summary>
public enum EHitEffect
{
    None,
    Hurt,  // 闪光受击
    KnockBack,  // 僵直击退
    KnockDown,  // 击倒
    KnockDead,  // 击杀
    KnockFly,  // 击飞
    KnockJuggled,  // 击落
    KnockFrozen,  // 石化
    BlackHole,  // 黑洞吸上来
}
