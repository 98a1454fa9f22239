/*
 * Exposes BaseBattleManager to Lua through ToLua. Register declares it as a MonoBehaviour subclass
 * with one function. That callback demands exactly two arguments, reads the manager and a group
 * number, and pushes the returned actor list back as its single result.
 */
using System;
using LuaInterface;

public class BaseBattleManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(BaseBattleManager), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("GetGroupActorList", GetGroupActorList);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetGroupActorList(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			BaseBattleManager obj = (BaseBattleManager)ToLua.ToObject(L, 1);
			// luaL_checknumber yields a double, and the cast truncates it, so a group of 1.7 from
			// Lua becomes group 1.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			System.Collections.Generic.List<ActorInfo> o = obj.GetGroupActorList(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
