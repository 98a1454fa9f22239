/// <summary>
/// 消息常量
/// </summary>
public class NotiConst {
    /// <summary>
    /// AppFacade.StartUp registers this name for a single send and removes it right after, so it
    /// maps to StartUpCommand only during startup.
    /// </summary>
    public const string START_UP      = "StartUp";            //启动框架
   
    public const string UI_MESSAGE = "UIMessage";           //将消息发送到UI层
    public const string NET_MESSAGE = "NetMessage";          //将消息发送到网络层
	
	public const string UPDATE_MESSAGE = "UpdateMessage";
    public const string UPDATE_EXTRACT = "UpdateExtract";
    public const string UPDATE_DOWNLOAD = "UpdateDownload";
    public const string UPDATE_PROGRESS = "UpdateProgress"; //显示下载进度
}
