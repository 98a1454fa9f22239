/// <summary>
/// 竞技场中正在查看的队伍信息
/// </summary>
public class AsyncArenaTeamInfo
{
}
