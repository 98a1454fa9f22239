namespace NetClient
{
    /// <summary>
    /// 协议消息体
    /// </summary>
    public class Proto
    {
    }
}
