namespace LuaFramework {
    /// <summary>
    /// Starts the framework: the messages for Lua get their command, the managers are added and
    /// the Lua state starts.
    /// </summary>
    public class StartUpCommand : ICommand {
        public void Execute(IMessage message) {
            AppFacade facade = AppFacade.Instance;
            facade.RegisterCommand(NotiConst.NET_MESSAGE, typeof(LuaMessageCommand));
            facade.RegisterCommand(NotiConst.UI_MESSAGE, typeof(LuaMessageCommand));

            LuaManager luaManager = facade.AddManager<LuaManager>(ManagerName.Lua);
            facade.AddManager<NetManager>(ManagerName.Net);
            luaManager.InitStart();
        }
    }
}
