using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Holds the game's Lua state: the wrapped classes are registered when it is made, and the
    /// scripts' Main runs at start when they define one.
    /// </summary>
    public class LuaManager : Base {
        private LuaState lua;

        public LuaState State {
            get { return lua; }
        }

        void Awake() {
            lua = new LuaState();
            BaseWrap.Register(lua);
        }

        public void InitStart() {
            CallFunction("Main");
        }

        public void DoString(string chunk, string chunkName = "LuaManager") {
            lua.DoString(chunk, chunkName);
        }

        /// <summary>
        /// A dotted name is looked up table by table; null when there is no such function.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args) {
            if (lua == null) {
                return null;
            }
            LuaFunction func = lua.GetFunction(funcName, false);
            if (func == null) {
                return null;
            }
            try {
                return func.Call(args);
            } finally {
                func.Dispose();
            }
        }

        void OnDestroy() {
            if (lua != null) {
                lua.Dispose();
                lua = null;
            }
        }
    }
}
