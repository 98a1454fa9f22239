// Stand-in for tolua's LuaState: a Lua 5.4 state that runs chunks, hands out functions and registers wrapped classes.
using System;
using System.Collections.Generic;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        // A registered C# function returns this marker and a message to raise a Lua error: the error is
        // raised by a Lua wrapper, never by unwinding through managed frames.
        private const string WrapperChunk =
            "local marker = {} " +
            "local function check(first, ...) if rawequal(first, marker) then error((...), 2) end return first, ... end " +
            "local function props(class, name, get) " +
            "  local gets = rawget(class, '.get') " +
            "  if not gets then " +
            "    gets = {} rawset(class, '.get', gets) " +
            "    local base = getmetatable(class) " +
            "    local function find(self, key) " +
            "      local v = rawget(class, key) if v ~= nil then return v end " +
            "      if gets[key] then return gets[key](self) end " +
            "      if base then local i = base.__index if type(i) == 'function' then return i(self, key) end return i[key] end " +
            "    end " +
            "    rawset(class, '__index', find) setmetatable(class, {__index = find}) " +
            "  end " +
            "  gets[name] = get " +
            "end " +
            "return marker, function(f) return function(...) return check(f(...)) end end, props";

        private static readonly Dictionary<IntPtr, LuaState> s_states = new Dictionary<IntPtr, LuaState>();

        internal readonly Lua m_lua;
        internal readonly int m_errorMarkerRef;
        private readonly int m_wrapRef;
        private readonly int m_propRef;
        private readonly List<KeraLua.LuaFunction> m_functions = new List<KeraLua.LuaFunction>();
        private readonly KeraLua.LuaFunction m_searcher;
        private readonly Dictionary<Type, int> m_classRefs = new Dictionary<Type, int>();
        private readonly List<object> m_objects = new List<object>();
        private readonly Dictionary<object, int> m_objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

        public LuaState()
        {
            // The state runs Lua 5.4 through KeraLua, where tolua runs LuaJIT through its own
            // native library.
            m_lua = new Lua();
            s_states[m_lua.Handle] = this;
            Run(WrapperChunk, "tolua", 3);
            m_propRef = m_lua.Ref(LuaRegistry.Index);
            m_wrapRef = m_lua.Ref(LuaRegistry.Index);
            m_errorMarkerRef = m_lua.Ref(LuaRegistry.Index);
            // require finds a module through LuaFileUtils, in place of Lua's own search of package.path.
            m_searcher = Searcher;
            m_lua.GetGlobal("package");
            m_lua.GetField(-1, "searchers");
            m_lua.PushCFunction(m_searcher);
            m_lua.RawSetInteger(-2, 2);
            m_lua.Pop(2);
        }

        // A searcher returns the module's chunk, or a message saying why there is none.
        private static int Searcher(IntPtr L)
        {
            Lua lua = Lua.FromIntPtr(L);
            string name = lua.ToString(1, false);
            byte[] buffer = null;
            try
            {
                buffer = LuaFileUtils.Instance.ReadFile(name);
            }
            catch (Exception e)
            {
                lua.PushString("\n\t" + e.Message);
                return 1;
            }
            if (buffer == null)
            {
                lua.PushString("\n\tno file '" + name + "'");
                return 1;
            }
            lua.LoadBuffer(buffer, "@" + name);
            return 1;
        }

        internal static LuaState Get(IntPtr L)
        {
            return s_states[Lua.FromIntPtr(L).MainThread.Handle];
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            Run(chunk, chunkName, 0);
        }

        public T DoString<T>(string chunk, string chunkName = "LuaState.cs")
        {
            Run(chunk, chunkName, 1);
            object result = ToLua.ToObject(m_lua.Handle, -1);
            m_lua.Pop(1);
            return result == null ? default(T) : (T)Convert.ChangeType(result, typeof(T));
        }

        // A dotted name such as "Panel.OnClick" is looked up table by table from the globals.
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            string[] parts = name.Split('.');
            m_lua.PushGlobalTable();
            foreach (string part in parts)
            {
                if (m_lua.Type(-1) != LuaType.Table)
                {
                    m_lua.Pop(1);
                    return null;
                }
                m_lua.GetField(-1, part);
                m_lua.Remove(-2);
            }
            if (m_lua.Type(-1) != LuaType.Function)
            {
                m_lua.Pop(1);
                return null;
            }
            return new LuaFunction(m_lua.Ref(LuaRegistry.Index), this);
        }

        // The class table is the metatable of the class's objects, chained to the base class's table.
        public void BeginClass(Type t, Type baseType, string name = null)
        {
            m_lua.NewTable();
            m_lua.PushCopy(-1);
            m_lua.SetField(-2, "__index");
            int baseRef;
            if (baseType != null && m_classRefs.TryGetValue(baseType, out baseRef))
            {
                m_lua.RawGetInteger(LuaRegistry.Index, baseRef);
                m_lua.SetMetaTable(-2);
            }
            m_lua.PushCopy(-1);
            m_classRefs[t] = m_lua.Ref(LuaRegistry.Index);
            m_lua.PushCopy(-1);
            m_lua.SetGlobal(name ?? t.Name);
        }

        public void RegFunction(string name, KeraLua.LuaFunction func)
        {
            m_functions.Add(func);
            m_lua.RawGetInteger(LuaRegistry.Index, m_wrapRef);
            m_lua.PushCFunction(func);
            m_lua.Call(1, 1);
            m_lua.SetField(-2, name);
        }

        // A property: reading it from the class table (a static one) or from one of its objects calls
        // the getter with what it is read from; properties are read-only here.
        public void RegVar(string name, KeraLua.LuaFunction get, KeraLua.LuaFunction set)
        {
            m_functions.Add(get);
            m_lua.RawGetInteger(LuaRegistry.Index, m_propRef);
            m_lua.PushCopy(-2);
            m_lua.PushString(name);
            m_lua.RawGetInteger(LuaRegistry.Index, m_wrapRef);
            m_lua.PushCFunction(get);
            m_lua.Call(1, 1);
            m_lua.Call(3, 0);
        }

        public void EndClass()
        {
            m_lua.Pop(1);
        }

        /// <summary>
        /// This stub makes a new userdata on every push, so two pushes of one object are not
        /// rawequal, and the object stays in m_objects until Dispose; tolua reuses one userdata per
        /// object and frees its slot when Lua collects it.
        /// </summary>
        internal void PushObject(object obj)
        {
            int id;
            if (!m_objectIds.TryGetValue(obj, out id))
            {
                id = m_objects.Count;
                m_objects.Add(obj);
                m_objectIds.Add(obj, id);
            }
            IntPtr block = m_lua.NewUserData(sizeof(int));
            System.Runtime.InteropServices.Marshal.WriteInt32(block, id);
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                int classRef;
                if (m_classRefs.TryGetValue(t, out classRef))
                {
                    m_lua.RawGetInteger(LuaRegistry.Index, classRef);
                    m_lua.SetMetaTable(-2);
                    break;
                }
            }
        }

        internal object GetObject(IntPtr block)
        {
            return m_objects[System.Runtime.InteropServices.Marshal.ReadInt32(block)];
        }

        // Runs a chunk, leaving the given number of results on the stack.
        private void Run(string chunk, string chunkName, int results)
        {
            if (m_lua.LoadString(chunk, chunkName) != LuaStatus.OK || m_lua.PCall(0, results, 0) != LuaStatus.OK)
            {
                string message = m_lua.ToString(-1, false);
                m_lua.Pop(1);
                throw new LuaException(message);
            }
        }

        // Calls the function and returns all its results.
        internal object[] CallFunction(int reference, object[] args)
        {
            int top = m_lua.GetTop();
            m_lua.RawGetInteger(LuaRegistry.Index, reference);
            foreach (object arg in args)
            {
                ToLua.Push(m_lua.Handle, arg);
            }
            if (m_lua.PCall(args.Length, -1, 0) != LuaStatus.OK)
            {
                string message = m_lua.ToString(-1, false);
                m_lua.SetTop(top);
                throw new LuaException(message);
            }
            object[] results = new object[m_lua.GetTop() - top];
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = ToLua.ToObject(m_lua.Handle, top + 1 + i);
            }
            m_lua.SetTop(top);
            return results;
        }

        public void Dispose()
        {
            s_states.Remove(m_lua.Handle);
            m_lua.Dispose();
            m_functions.Clear();
            m_objects.Clear();
            m_objectIds.Clear();
        }
    }
}
