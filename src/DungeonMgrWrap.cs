/*
 * Registers DungeonMgr with ToLua so Lua can read the static Instance and call
 * GetCurrentDungeonStage on it. Each callback reads its arguments from the Lua stack, pushes its
 * result and returns how many values it pushed.
 */
using System;
using LuaInterface;

public class DungeonMgrWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(DungeonMgr), typeof(System.Object));
		L.RegFunction("GetCurrentDungeonStage", GetCurrentDungeonStage);
		L.RegVar("Instance", get_Instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurrentDungeonStage(IntPtr L)
	{
		try
		{
			// The only argument is the DungeonMgr itself in slot 1; any C# exception becomes a Lua
			// error through the catch.
			ToLua.CheckArgsCount(L, 1);
			DungeonMgr obj = (DungeonMgr)ToLua.ToObject(L, 1);
			DungeonStage o = obj.GetCurrentDungeonStage();
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Instance(IntPtr L)
	{
		ToLua.Push(L, DungeonMgr.Instance);
		return 1;
	}
}
