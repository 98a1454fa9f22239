/// <summary>
/// Members take values 0 to 20 by position. Add new kinds only at the end so any stored numbers
/// keep their meaning.
/// </summary>
public enum StageStarRatingType
{
    KillBoss,           //击杀BOSS
    KillAll,            //全部击杀
    PlayerHP,           //生命保持
    DefendTargetHP,     //守护目标HP
    PlayerSurvive,      //我方存活
    LimitTime,          //限时完成
    SiegeMode,          //强攻模式
    RescueTargetCount,  //拯救生命（不死族）
    UseComboKillBoss,    //连击击杀BOSS
    CollectItem,        //收集物品
    BreakBox,           //破坏箱子
    UseSkillKillBoss,   //使用技能击杀BOSS
    UseHeroKillBoss,    //使用英雄击杀BOSS
    UseHeroPassDungeon, //使用英雄通关副本
    ProtectTargetHP,        //预言之塔HP
    KillBossInInterceptMode, //At the Killing Field    
    HeroHurtByTrap,     //Catch You in the Net    
    CompleteStage,
    SaveNPC,            //守护落难少年
    GetSceneBuff,      //拆弹专家
    TowerSurvive,     //试炼塔 生存挑战
}
