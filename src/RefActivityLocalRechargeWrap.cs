/*
 * Registers RefActivityLocalRecharge with Lua as a class with a static GetRefData and two
 * read-only properties. Each callback returns the number of values it pushed onto the Lua stack.
 */
using System;
using LuaInterface;

public class RefActivityLocalRechargeWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(RefActivityLocalRecharge), typeof(System.Object));
		L.RegFunction("GetRefData", GetRefData);
		L.RegVar("ItemList", get_ItemList, null);
		L.RegVar("ItemNum", get_ItemNum, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRefData(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The Lua number is truncated to int.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			RefActivityLocalRecharge o = RefActivityLocalRecharge.GetRefData(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			// A C# exception is turned into a Lua error, not left to cross into Lua.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_ItemList(IntPtr L)
	{
		// Argument 1 is the instance. These getters have no try block.
		RefActivityLocalRecharge obj = (RefActivityLocalRecharge)ToLua.ToObject(L, 1);
		ToLua.Push(L, obj.ItemList);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_ItemNum(IntPtr L)
	{
		RefActivityLocalRecharge obj = (RefActivityLocalRecharge)ToLua.ToObject(L, 1);
		ToLua.Push(L, obj.ItemNum);
		return 1;
	}
}
