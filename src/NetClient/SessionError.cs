/*
 * Session failure codes in one run, 11005–11011, from connection and validation errors through
 * receive-stage errors.
 */
namespace NetClient
{
	public enum SessionError
	{
		NotConnected = 11005,

		ValidateDestFail = 11006,

		RecvProtoHeader1Err = 11007,

		RecvProtoHeader2Err = 11008,

		RecvProtoBodySizeErr = 11009,

		RecvProtoBodyErr = 11010,

		RecvProtoErr = 11011
	}
}
