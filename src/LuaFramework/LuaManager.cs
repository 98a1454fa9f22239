using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Holds the game's Lua state: the wrapped classes are registered when it is made; at start
    /// Main.lua is run and then its Main.
    /// </summary>
    public class LuaManager : Base {
        private LuaState lua;

        public LuaState State {
            get { return lua; }
        }

        void Awake() {
            new LuaLoader();
            lua = new LuaState();
            BaseWrap.Register(lua);
            UtilGameWrap.Register(lua);
            UIWindowControllerWrap.Register(lua);
            GameGuideManagerWrap.Register(lua);
            NoviceGuideBizWrap.Register(lua);
            DungeonMgrWrap.Register(lua);
            DungeonStageWrap.Register(lua);
            BaseBattleManagerWrap.Register(lua);
            System_Collections_Generic_List_ActorInfoWrap.Register(lua);
            ActorInfoWrap.Register(lua);
            GuideArrowMgrWrap.Register(lua);
            RefActivityLocalRechargeWrap.Register(lua);
            System_Collections_Generic_List_intWrap.Register(lua);
        }

        public void InitStart() {
            // Main.lua requires the game's modules; a build without its Lua scripts runs none.
            byte[] main = LuaFileUtils.Instance.ReadFile("Main.lua");
            if (main != null) {
                lua.DoString(System.Text.Encoding.UTF8.GetString(main), "@Main.lua");
            }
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
