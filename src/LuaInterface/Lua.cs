/*
 * Declares an event-operation enum and a native callback shape that takes a state pointer.
 */
using System;
using lnet = LuaInterface;

namespace LuaInterface
{
	#region enum EventOp
	public enum EventOp
	{
		None,
		Add,
		Sub
	}
	#endregion enum EventOp

    public delegate int LuaCSFunction(IntPtr luaState);
}
