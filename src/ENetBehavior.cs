/// <summary>
/// Numbered by position from idle (0) to skill (6); reordering renumbers every member that follows.
/// </summary>
public enum ENetBehavior
{
    idle,  // 待机
    noumenon2assist,  // 本体切换到辅助
    assist2noumenon,  // 辅助切换到本体
    assist,  // 辅助的自主行为
    move,  // 逐帧指定移动
    moveAlong,  // 指定路径移动
    skill,  // 技能
}
