// Stand-in for tolua's LuaBaseRef and LuaFunction: C# handles on Lua values kept in the registry.
using System;
using KeraLua;

namespace LuaInterface
{
    public abstract class LuaBaseRef : IDisposable
    {
        protected LuaState luaState;

        protected LuaBaseRef(int reference, LuaState state)
        {
            Reference = reference;
            luaState = state;
        }

        internal int Reference { get; private set; }

        public bool IsAlive
        {
            get { return Reference > 0; }
        }

        public void Dispose()
        {
            if (IsAlive)
            {
                luaState.m_lua.Unref(LuaRegistry.Index, Reference);
                Reference = 0;
            }
        }

        // A disposed handle equals null; two live handles are equal when they hold the same Lua value.
        public static bool operator ==(LuaBaseRef a, LuaBaseRef b)
        {
            bool aNull = (object)a == null || !a.IsAlive;
            bool bNull = (object)b == null || !b.IsAlive;
            if (aNull || bNull)
                return aNull && bNull;
            if (a.luaState != b.luaState)
                return false;
            Lua lua = a.luaState.m_lua;
            lua.RawGetInteger(LuaRegistry.Index, a.Reference);
            lua.RawGetInteger(LuaRegistry.Index, b.Reference);
            bool equal = lua.RawEqual(-1, -2);
            lua.Pop(2);
            return equal;
        }

        public static bool operator !=(LuaBaseRef a, LuaBaseRef b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is LuaBaseRef && this == (LuaBaseRef)o;
        }

        public override int GetHashCode()
        {
            return Reference;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        public LuaFunction(int reference, LuaState state) : base(reference, state)
        {
        }

        public object[] Call(params object[] args)
        {
            return luaState.CallFunction(Reference, args);
        }
    }

    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg)
        {
        }
    }
}
