// Stand-in for tolua's ToLua and LuaDLL: moving C# values on and off the Lua stack, as the generated wraps call them.
using System;
using KeraLua;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = Lua.FromIntPtr(L).GetTop();
            if (n != count)
            {
                throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
            }
        }

        public static string CheckString(IntPtr L, int stackPos)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (lua.Type(stackPos) != LuaType.String)
                throw new LuaException(string.Format("bad argument #{0} (string expected, got {1})", stackPos, lua.TypeName(stackPos)));
            return lua.ToString(stackPos, false);
        }

        // Numbers come back as double, as tolua gives them to code that asks for an object.
        public static object ToObject(IntPtr L, int stackPos)
        {
            Lua lua = Lua.FromIntPtr(L);
            switch (lua.Type(stackPos))
            {
                case LuaType.Boolean:
                    return lua.ToBoolean(stackPos);
                case LuaType.Number:
                    return lua.ToNumber(stackPos);
                case LuaType.String:
                    return lua.ToString(stackPos, false);
                case LuaType.UserData:
                    return LuaState.Get(L).GetObject(lua.ToUserData(stackPos));
                case LuaType.Function:
                    lua.PushCopy(stackPos);
                    return new LuaFunction(lua.Ref(LuaRegistry.Index), LuaState.Get(L));
                default:
                    return null;
            }
        }

        public static void Push(IntPtr L, object obj)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (obj == null)
                lua.PushNil();
            else if (obj is bool)
                lua.PushBoolean((bool)obj);
            else if (obj is string)
                lua.PushString((string)obj);
            else if (obj is int || obj is long || obj is short || obj is byte || obj is uint)
                lua.PushInteger(Convert.ToInt64(obj));
            else if (obj is float || obj is double)
                lua.PushNumber(Convert.ToDouble(obj));
            else if (obj is LuaBaseRef)
                lua.RawGetInteger(LuaRegistry.Index, ((LuaBaseRef)obj).Reference);
            else
                LuaState.Get(L).PushObject(obj);
        }
    }

    public static class LuaDLL
    {
        public static void lua_pushboolean(IntPtr luaState, bool value)
        {
            Lua.FromIntPtr(luaState).PushBoolean(value);
        }

        public static void lua_pushstring(IntPtr luaState, string str)
        {
            Lua.FromIntPtr(luaState).PushString(str);
        }

        /// <summary>
        /// This stub pushes a plain Lua 5.4 integer; tolua pushes its own int64 value, since LuaJIT
        /// numbers are doubles.
        /// </summary>
        public static void tolua_pushint64(IntPtr luaState, long n)
        {
            Lua.FromIntPtr(luaState).PushInteger(n);
        }

        // The argument as a number, or an error when it is none.
        public static double luaL_checknumber(IntPtr luaState, int stackPos)
        {
            Lua lua = Lua.FromIntPtr(luaState);
            // The real luaL_checknumber raises a Lua error at once; this throws a LuaException,
            // which reaches Lua only if the caller catches it and returns toluaL_exception.
            if (!lua.IsNumber(stackPos))
                throw new LuaException(string.Format("bad argument #{0} (number expected, got {1})", stackPos, lua.TypeName(stackPos)));
            return lua.ToNumber(stackPos);
        }

        public static bool luaL_checkboolean(IntPtr luaState, int stackPos)
        {
            Lua lua = Lua.FromIntPtr(luaState);
            if (!lua.IsBoolean(stackPos))
                throw new LuaException(string.Format("bad argument #{0} (boolean expected, got {1})", stackPos, lua.TypeName(stackPos)));
            return lua.ToBoolean(stackPos);
        }

        public static void lua_pushnil(IntPtr luaState)
        {
            Lua.FromIntPtr(luaState).PushNil();
        }

        // Returned from a registered function, this makes its Lua wrapper raise the exception's message.
        public static int toluaL_exception(IntPtr L, Exception e)
        {
            Lua lua = Lua.FromIntPtr(L);
            lua.RawGetInteger(LuaRegistry.Index, LuaState.Get(L).m_errorMarkerRef);
            lua.PushString(e.Message);
            return 2;
        }
    }
}
