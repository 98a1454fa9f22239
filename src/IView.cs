/// <summary>
/// 视图消息接口
/// </summary>
public interface IView
{
    /// <summary>
    /// Views receive every message through this single entry point.
    /// </summary>
    void OnMessage(IMessage message);
}
