using System;
using LuaInterface;

public class UtilGameWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(LuaFramework.UtilGame), typeof(System.Object));
		L.RegFunction("SetActivityFlashSalesData", SetActivityFlashSalesData);
		L.RegFunction("SendProtocolToPhpServer", SendProtocolToPhpServer);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetActivityFlashSalesData(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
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
