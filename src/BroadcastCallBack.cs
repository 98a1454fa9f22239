/// <summary>
/// A listener of the game's message hubs (MsgSender, WinMsg, OnTimeMsg); it receives the values the
/// sender passed.
/// </summary>
public delegate void BroadcastCallBack(params object[] _objs);
