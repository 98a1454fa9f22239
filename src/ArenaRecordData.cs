/// <summary>
/// 竞技场战斗记录（从玩家一方看）
/// </summary>
public struct ArenaRecordData
{
    /// <summary>
    /// As a struct, each read from a list returns a copy; changed fields need writing back.
    /// </summary>
    public bool mResult;
    public int mOpponentIconId;
    public string mOpponentName;
    public int mOpponentTeamLevel;
    public int mRankChange;
    public int mTime;
}
