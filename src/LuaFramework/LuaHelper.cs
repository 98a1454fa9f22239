/*
 * Shortcuts that fetch the Lua and network managers from AppFacade by name; each returns null
 * until that manager has been added.
 */
namespace LuaFramework {
    public static class LuaHelper {
        public static LuaManager GetLuaManager() {
            return AppFacade.Instance.GetManager<LuaManager>(ManagerName.Lua);
        }

        public static NetManager GetNetManager() {
            return AppFacade.Instance.GetManager<NetManager>(ManagerName.Net);
        }
    }
}
