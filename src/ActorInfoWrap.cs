/*
 * Registers ActorInfo with the tolua Lua state and exposes only a read-only Actor property, which
 * get_Actor pushes as one return value.
 */
using System;
using LuaInterface;

public class ActorInfoWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ActorInfo), typeof(System.Object));
		L.RegVar("Actor", get_Actor, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Actor(IntPtr L)
	{
		ActorInfo obj = (ActorInfo)ToLua.ToObject(L, 1);
		ToLua.Push(L, obj.Actor);
		return 1;
	}
}
