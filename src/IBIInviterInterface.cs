public interface IBIInviterInterface
{
    void EditTeam(); //编辑队伍
    void SendPublicInvitation(); //设置公开
    /// <summary>
    /// Invitation and removal both identify the other player by an int user id.
    /// </summary>
    void SendPrivateInvitation( int _userId); //邀请关注的法师
    void RemoveCollaborator(int _userId); //请离关注的法师
    void StartFight(); //开始战斗
    void DestroyRoom(); //解散房间
    void RefreshBossQuality(); //刷新boss品阶
    void SetHighestQuality();  //设置最高品阶
}
