/*
 * Network event kinds; MsgType_None is zero and therefore the default value.
 */
namespace NetClient
{
	public enum NetMsgType
	{
		MsgType_None,
		MsgType_Connected,
		MsgType_Error,
		MsgType_Proto
	}
}
