/// <summary>
/// Both guide enums number from 0, and Equip happens to be 1 in each.
/// </summary>
public enum CombatPowerFristGuideType
{
    LevelUp,//升级
    Equip,//装备
    Other//其他
}

/// <summary>
/// Members run from Stage (0) to UgcTrap (13); inserting one renumbers all later members.
/// </summary>
public enum CombatPowerSecondGuideType
{
    Stage,//关卡+体力购买
    Equip,//获取新装备
    EquipStrengthening,//装备强化
    EquipStarUp,//装备升星
    EquipRefine,//装备精炼
    EquipGly,//雕刻
    PyxStrengthening,//龙珠强化
    HeroLevel,//武将升级
    HeroStarLevel,//武将升星
    HeroRun,//武将突破
    HeroSkill,//武将技能
    HeroTrain,//武将历练
    UgcCard,//天梯树卡组，
    UgcTrap//天梯树机关

}
