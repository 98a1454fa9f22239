/*
 * Gives each manager a string constant, so code elsewhere can look managers up by these shared
 * names.
 */
namespace LuaFramework {
    public class ManagerName {
        public const string Lua     = "LuaManager";
        public const string Game    = "GameManager";
        public const string Panel   = "PanelManager";  //面板管理器 用于处理Unity UI面板
        public const string Asset   = "AssertManager";  //Unity3D资源AssertBundle管理器 负责下载管理 以及相应的ab包资源
        public const string Net     = "NetManager";       //网络管理器
    }
}
