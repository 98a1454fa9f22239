/*
 * Lua debug hook signature: the raw state pointer plus the debug record, passed by reference.
 */
using System;

namespace LuaInterface
{
	public delegate void LuaHook(IntPtr L, ref Lua_Debug ar);
}
