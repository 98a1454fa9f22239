using LuaInterface;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// The Lua state reads the game's scripts (Main.lua and the modules it requires) as the game's
    /// assets, through LocalAssetMgr.Load_Lua.
    /// </summary>
    public class LuaLoader : LuaFileUtils {
        public LuaLoader() {
            instance = this;
        }

        public override byte[] ReadFile(string fileName) {
            TextAsset script = Singleton<LocalAssetMgr>.Instance.Load_Lua(fileName);
            return script != null ? script.bytes : null;
        }
    }
}
