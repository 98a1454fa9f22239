/*
 * Binds List<int> to Lua as List_int. get_Item takes the list and a zero-based index, checked as a
 * number and truncated to int, and pushes the element; exceptions are returned as Lua errors.
 * Count is read-only and has no setter.
 */
using System;
using System.Collections.Generic;
using LuaInterface;

public class System_Collections_Generic_List_intWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(List<int>), typeof(System.Object), "List_int");
		L.RegFunction("get_Item", get_Item);
		L.RegVar("Count", get_Count, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Item(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			List<int> obj = (List<int>)ToLua.ToObject(L, 1);
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			ToLua.Push(L, obj[arg0]);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Count(IntPtr L)
	{
		List<int> obj = (List<int>)ToLua.ToObject(L, 1);
		ToLua.Push(L, obj.Count);
		return 1;
	}
}
