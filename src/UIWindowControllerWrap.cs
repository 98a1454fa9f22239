/*
 * Exposes UIWindowController to Lua through ToLua. OpenWindow and CloseWindow become instance
 * methods that take the controller as their first argument, and Instance becomes a property. Each
 * wrapper checks the argument count, converts the stack values, calls through to the controller,
 * and turns C# exceptions into Lua errors.
 */
using System;
using LuaInterface;

public class UIWindowControllerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(UIWindowController), typeof(System.Object));
		L.RegFunction("OpenWindow", OpenWindow);
		L.RegFunction("CloseWindow", CloseWindow);
		// The null setter makes Instance read-only from Lua.
		L.RegVar("Instance", get_Instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenWindow(IntPtr L)
	{
		try
		{
			// Stack slots hold the controller (Lua's self), the window name, and the biz object
			// handed to the window.
			ToLua.CheckArgsCount(L, 3);
			UIWindowController obj = (UIWindowController)ToLua.ToObject(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			CatBizBase arg1 = (CatBizBase)ToLua.ToObject(L, 3);
			obj.OpenWindow(arg0, arg1);
			// Returns 0 because nothing is pushed back to Lua.
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseWindow(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UIWindowController obj = (UIWindowController)ToLua.ToObject(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			obj.CloseWindow(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Instance(IntPtr L)
	{
		ToLua.Push(L, UIWindowController.Instance);
		return 1;
	}
}
