/*
 * Exposes DungeonStage to Lua as a subclass of Stage with one read-only property, BattleMgr, read
 * from the object in stack slot 1.
 */
using System;
using LuaInterface;

public class DungeonStageWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(DungeonStage), typeof(Stage));
		L.RegVar("BattleMgr", get_BattleMgr, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_BattleMgr(IntPtr L)
	{
		DungeonStage obj = (DungeonStage)ToLua.ToObject(L, 1);
		ToLua.Push(L, obj.BattleMgr);
		return 1;
	}
}
