/// <summary>
/// 聊天分组：附近（私聊）消息按私聊频道显示
/// </summary>
public static class ChatGroup
{
    public const ChatType Nearby = ChatType.PrivateChat;
}
