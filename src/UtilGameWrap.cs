/*
 * Registers the static helpers of LuaFramework.UtilGame with Lua through ToLua. Each wrapper
 * checks the exact argument count, reads the arguments from stack slots 1 to n with typed checks,
 * and calls the UtilGame method. It then pushes any result and returns the number of values
 * pushed. A C# exception is caught and turned into a Lua error, so it never escapes the callback.
 */
using System;
using LuaInterface;

public class UtilGameWrap
{
	public static void Register(LuaState L)
	{
		// No wrapper reads a self slot, so Lua must call these with a dot. A colon would add an
		// extra argument and fail the count checks.
		L.BeginClass(typeof(LuaFramework.UtilGame), typeof(System.Object));
		L.RegFunction("CreatMainActor", CreatMainActor);
		L.RegFunction("OpenBattleWinAndJoy", OpenBattleWinAndJoy);
		L.RegFunction("SetDoNextInMobDeath", SetDoNextInMobDeath);
		L.RegFunction("CreateTeamMob1", CreateTeamMob1);
		L.RegFunction("CreateTeamMob2", CreateTeamMob2);
		L.RegFunction("DoVictory", DoVictory);
		L.RegFunction("DoNextWaitForTime", DoNextWaitForTime);
		L.RegFunction("StartJoyGuild", StartJoyGuild);
		L.RegFunction("StopJoyGuild", StopJoyGuild);
		L.RegFunction("StartCommonAttackGuild", StartCommonAttackGuild);
		L.RegFunction("ActiveSkillButton", ActiveSkillButton);
		L.RegFunction("ShowGuidanceArrow", ShowGuidanceArrow);
		L.RegFunction("HideGuidanceArrow", HideGuidanceArrow);
		L.RegFunction("GetLang", GetLang);
		L.RegFunction("SetActivityFlashSalesData", SetActivityFlashSalesData);
		L.RegFunction("SendProtocolToPhpServer", SendProtocolToPhpServer);
		L.EndClass();
	}

	/// <summary>
	/// The attribute lets native Lua code call back into this static method under AOT compilation.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreatMainActor(IntPtr L)
	{
		try
		{
			// Takes seven numbers. The first is truncated to int and the other six are narrowed to
			// float.
			ToLua.CheckArgsCount(L, 7);
			// The cast truncates toward zero, so 3.9 from Lua becomes 3.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			float arg2 = (float)LuaDLL.luaL_checknumber(L, 3);
			float arg3 = (float)LuaDLL.luaL_checknumber(L, 4);
			float arg4 = (float)LuaDLL.luaL_checknumber(L, 5);
			float arg5 = (float)LuaDLL.luaL_checknumber(L, 6);
			float arg6 = (float)LuaDLL.luaL_checknumber(L, 7);
			long o = LuaFramework.UtilGame.CreatMainActor(arg0, arg1, arg2, arg3, arg4, arg5, arg6);
			// The long result is pushed with tolua_pushint64, so all 64 bits survive. A plain Lua
			// double would lose precision above 2^53.
			LuaDLL.tolua_pushint64(L, o);
			return 1;
		}
		catch(Exception e)
		{
			// Turns the exception into a Lua error and returns what toluaL_exception reports.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenBattleWinAndJoy(IntPtr L)
	{
		try
		{
			// No arguments are expected, so any argument passed from Lua fails the check.
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.OpenBattleWinAndJoy();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetDoNextInMobDeath(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// A non-boolean argument raises an error that the catch below turns into a Lua error.
			bool arg0 = LuaDLL.luaL_checkboolean(L, 1);
			LuaFramework.UtilGame.SetDoNextInMobDeath(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreateTeamMob1(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.CreateTeamMob1();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreateTeamMob2(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.CreateTeamMob2();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DoVictory(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			// Three numbers are narrowed from Lua's double to float, so some precision can be
			// lost.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 1);
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			float arg2 = (float)LuaDLL.luaL_checknumber(L, 3);
			LuaFramework.UtilGame.DoVictory(arg0, arg1, arg2);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DoNextWaitForTime(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The wait time is narrowed to float, so 1.5 from Lua arrives as 1.5f.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 1);
			LuaFramework.UtilGame.DoNextWaitForTime(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartJoyGuild(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.StartJoyGuild();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StopJoyGuild(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.StopJoyGuild();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartCommonAttackGuild(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.StartCommonAttackGuild();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ActiveSkillButton(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Takes a single string argument, passed to UtilGame unchanged.
			string arg0 = ToLua.CheckString(L, 1);
			LuaFramework.UtilGame.ActiveSkillButton(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowGuidanceArrow(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The argument is truncated to int, so both 2.0 and 2.7 pass 2.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			LuaFramework.UtilGame.ShowGuidanceArrow(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int HideGuidanceArrow(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 0);
			LuaFramework.UtilGame.HideGuidanceArrow();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLang(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			string o = LuaFramework.UtilGame.GetLang(arg0);
			// The translated string is pushed as the single return value.
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetActivityFlashSalesData(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Takes two string arguments, passed through in the same order.
			string arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			LuaFramework.UtilGame.SetActivityFlashSalesData(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendProtocolToPhpServer(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Takes a single string argument, forwarded as is to SendProtocolToPhpServer. Nothing
			// is returned to Lua.
			string arg0 = ToLua.CheckString(L, 1);
			LuaFramework.UtilGame.SendProtocolToPhpServer(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
