namespace LuaFramework {
    /// <summary>
    /// Sends the protocols that the Lua side and its helpers build.
    /// </summary>
    public class NetManager : Base {
    }
}
