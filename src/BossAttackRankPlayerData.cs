/// <summary>
/// 魔王入侵伤害排行的一行
/// </summary>
public class BossAttackRankPlayerData
{
    public int rankLv;
    public string name;
    public int lv;
    public uint score;
    public int headIconId;
    public bool isYourself;

    /// <summary>
    /// Copies one server rank entry. A row is marked as the player's own when its name equals the
    /// current team name, so two entries with that name would both be marked.
    /// </summary>
    public BossAttackRankPlayerData(NetClient.BossRankInfo _info)
    {
        rankLv = _info._rank;
        name = _info._name;
        lv = _info._level;
        score = _info._hurt;
        headIconId = _info._icon;
        isYourself = _info._name == Singleton<CharacterMgr>.Instance.TeamName.Value;
    }
}
