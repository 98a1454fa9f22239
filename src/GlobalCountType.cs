/// <summary>
/// Explicit ids with gaps at 5, 7 and 9; keep the existing numbers fixed.
/// </summary>
public enum GlobalCountType
{
    glyphTodayRandom = 1,//今日已随机符文次数
    glyphTodayDiaRandom = 2,  //今日已钻石随机符文次数
    arenaFightCount = 3,   //巅峰竞技今日已战斗次数
    arenaFightCountBuy = 4,  //巅峰竞技今日已购买次数
    changePlayerNameCount = 6, //已改名次数
    buyDiaTotal = 8, //已购买钻石数量
    diamondLuckDrawCount = 10, //钻石高级寻访累计次数
}
