/*
 * Registers two static GuideArrowMgr methods with ToLua: one returns a GuideArrow for an actor,
 * and the other hands a GuideArrow back. Both take one argument, check the count and turn C#
 * exceptions into Lua errors.
 */
using System;
using LuaInterface;

public class GuideArrowMgrWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(GuideArrowMgr), typeof(System.Object));
		L.RegFunction("RequireActorPropertyBar", RequireActorPropertyBar);
		L.RegFunction("Recycle", Recycle);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RequireActorPropertyBar(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The call is static, so slot 1 is the actor, not an instance.
			Actor arg0 = (Actor)ToLua.ToObject(L, 1);
			GuideArrow o = GuideArrowMgr.RequireActorPropertyBar(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Recycle(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			GuideArrow arg0 = (GuideArrow)ToLua.ToObject(L, 1);
			GuideArrowMgr.Recycle(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
