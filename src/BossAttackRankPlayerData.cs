/// <summary>
/// 魔王入侵伤害排行中的一名玩家
/// </summary>
public class BossAttackRankPlayerData
{
    public int rankLv;
    public string name;
    public int lv;
    public int score;
    public int headIconId;
    public bool isYourself;
}
