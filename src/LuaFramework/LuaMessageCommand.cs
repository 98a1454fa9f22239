namespace LuaFramework {
    /// <summary>
    /// Passes a message on to Lua: "NetMessage" with protocol code 11050 calls
    /// NetMessage.OnMessage("11050", body) when the scripts define it.
    /// </summary>
    public class LuaMessageCommand : ICommand {
        public void Execute(IMessage message) {
            Util.CallMethod(message.Name, "OnMessage", message.Type, message.Body);
        }
    }
}
