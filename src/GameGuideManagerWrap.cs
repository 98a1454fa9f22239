/*
 * Registers GameGuideManager with ToLua. Lua can call SavePoint and CloseGuide on an instance and
 * read the static Instance and an instance's CurGuideStep. The two methods check the argument
 * count and turn C# exceptions into Lua errors; the two getters do neither.
 */
using System;
using LuaInterface;

public class GameGuideManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(GameGuideManager), typeof(System.Object));
		L.RegFunction("SavePoint", SavePoint);
		L.RegFunction("CloseGuide", CloseGuide);
		L.RegVar("Instance", get_Instance, null);
		L.RegVar("CurGuideStep", get_CurGuideStep, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SavePoint(IntPtr L)
	{
		try
		{
			// Lua passes the instance, then the GuideType; the second slot's object is cast to
			// GuideType.
			ToLua.CheckArgsCount(L, 2);
			GameGuideManager obj = (GameGuideManager)ToLua.ToObject(L, 1);
			GuideType arg0 = (GuideType)ToLua.ToObject(L, 2);
			obj.SavePoint(arg0);
			// Returns 0 because nothing is pushed back to Lua.
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseGuide(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GameGuideManager obj = (GameGuideManager)ToLua.ToObject(L, 1);
			obj.CloseGuide();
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
		ToLua.Push(L, GameGuideManager.Instance);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_CurGuideStep(IntPtr L)
	{
		// Property getter: slot 1 holds the instance being read.
		GameGuideManager obj = (GameGuideManager)ToLua.ToObject(L, 1);
		ToLua.Push(L, obj.CurGuideStep);
		return 1;
	}
}
