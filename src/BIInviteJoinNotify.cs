/// <summary>
/// 魔王入侵-邀请加入通知...
/// </summary>
public struct BIInviteJoinNotify
{
    /// <summary>
    /// ID...
    /// </summary>
    public int PlayerId;
    /// <summary>
    ///玩家名称...
    /// </summary>
    public string Name;
    /// <summary>
    /// 玩家头像id...
    /// </summary>
    public int PlayerIcon;
    /// <summary>
    /// 玩家等级...
    /// </summary>
    public int PlayerLevel;
    /// <summary>
    /// BOSSID
    /// </summary>
    public int BossId;
    /// <summary>
    /// BOSS等级
    /// </summary>
    public int BossLevel;
    /// <summary>
    /// Token...
    /// </summary>
    public string Token;

    public BIInviteJoinNotify(NetClient.BossInviteJoinNotify _notify)
    {
        // The inviter id is narrowed to int, and the token is kept so it can be sent back with the
        // reply when joining.
        PlayerId = (int)_notify._inviter_player_id;
		Name = _notify._inviter_name;
        PlayerIcon = _notify._inviter_icon;
        PlayerLevel = _notify._inviter_level;
        BossId = _notify._boss_id;
        BossLevel = _notify._boss_level;
        Token = _notify._token;
    }
}
