/// <summary>
/// The channel a chat message belongs to.
/// </summary>
public enum ChatType
{
    WorldChat,
    GuildChat,
    PrivateChat,
    SysChat,
}
