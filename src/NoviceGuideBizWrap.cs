/*
 * Registers NoviceGuideBiz with Lua so scripts can call New with one string, which is passed to
 * the constructor. A wrong argument count or type becomes a Lua error.
 */
using System;
using LuaInterface;

public class NoviceGuideBizWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(NoviceGuideBiz), typeof(System.Object));
		L.RegFunction("New", _CreateNoviceGuideBiz);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateNoviceGuideBiz(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			NoviceGuideBiz obj = new NoviceGuideBiz(arg0);
			ToLua.Push(L, obj);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
