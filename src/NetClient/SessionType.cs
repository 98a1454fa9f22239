/*
 * Which server a session talks to; None is zero and is the default.
 */
namespace NetClient
{
	public enum SessionType
	{
		None,
		LogicSession,
		FightSession
	}
}
