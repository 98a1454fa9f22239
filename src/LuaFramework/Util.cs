namespace LuaFramework {
    public static class Util {
        /// <summary>
        /// Calls module.func in the running Lua state with the arguments; null when the framework
        /// has not started or the scripts define no such function.
        /// </summary>
        public static object[] CallMethod(string module, string func, params object[] args) {
            LuaManager luaManager = LuaHelper.GetLuaManager();
            if (luaManager == null) {
                return null;
            }
            return luaManager.CallFunction(module + "." + func, args);
        }
    }
}
