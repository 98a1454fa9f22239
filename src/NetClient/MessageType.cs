/*
 * Message kinds. The members are unnumbered, so Notify is zero and is the default value.
 */
namespace NetClient
{
	public enum MessageType
	{
		Notify,
		Request,
		Response
	}
}
