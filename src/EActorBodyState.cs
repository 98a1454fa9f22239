/// <summary>
/// default(EActorBodyState) is Normal (0), not None (-1); after Show (1) the members count up and
/// end with KnockFly at 19.
/// </summary>
public enum EActorBodyState
{
    None = -1,
    Normal = 0,
    Show = 1,
    Move,
    Tornado,
    Turret,  // 静止不动
    Unreal,  // 不能对任何其他非处于无效状态的人或物造成伤害和影响
    TeamSkill,  // 组队主动
    Movement,  // 位移系
    Combined,  // 组合技
    SpecailSkill,

    Vertigo,//眩晕
    Lie2Stand,
    Staggered,//击退硬直
    KnockBack,//击飞
    Dead,

    KnockDown,
    Lie,
    BlackHole,
    Juggled,  //击落
    KnockFly,
}
