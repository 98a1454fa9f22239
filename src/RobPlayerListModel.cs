/// <summary>
/// 可抢夺的对手
/// </summary>
public class RobPlayerListModel
{
    private string icon;
    private bool isRobot;
    private int heroId;
    private string name;
    private int level;
    private int battleValue;
    /// <summary>
    /// The opponent's slot, sent as the last argument of a single rob request.
    /// </summary>
    private int index;
    //抢到的几率
    private int probability;

    public string GetIcon
    {
        get { return icon; }
        set { icon = value; }
    }

    public bool GetIsRobot
    {
        get { return isRobot; }
        set { isRobot = value; }
    }

    /// <summary>
    /// 对手的玩家id，抢夺时发给服务器
    /// </summary>
    public int GetHeroID
    {
        get { return heroId; }
        set { heroId = value; }
    }

    public string GetName
    {
        get { return name; }
        set { name = value; }
    }

    public int GetLevel
    {
        get { return level; }
        set { level = value; }
    }

    public int GetBattleValue
    {
        get { return battleValue; }
        set { battleValue = value; }
    }

    public int GetIndex
    {
        get { return index; }
        set { index = value; }
    }

    /// <summary>
    /// This is read-only, because it is set only by SetProbability from the config.
    /// </summary>
    public int GetProbability
    {
        get { return probability; }
    }

    /// <summary>
    /// 抢夺几率取自合成物品的配置：机器人用 plunderNpc，玩家用 plunderPlayer，所以要先设置 GetIsRobot
    /// </summary>
    public void SetProbability(int _itemId)
    {
        RefRobFragmentData refData = RefRobFragmentData.GetRefData(_itemId);
        // For example, a robot opponent with plunderNpc 40 and plunderPlayer 20 gets 40. If
        // GetIsRobot is set after this call, the value is not recomputed.
        probability = isRobot ? refData.plunderNpc : refData.plunderPlayer;
    }
}
