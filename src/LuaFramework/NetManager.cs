using NetClient;

namespace LuaFramework {
    /// <summary>
    /// Sends the protocols that the Lua side and its helpers build.
    /// </summary>
    public class NetManager : Base {
        /// <summary>
        /// 向逻辑服发送已打包的协议，回应交给 Lua 处理
        /// </summary>
        public void SendPotocolToServer(int _code, ProtoBodyStream _body) {
            ProtoSend proto = new ProtoSend((OutCodes)_code, MessageType.Request, LogicSession.DefToken, _body.ToArray());
            LogicSession.Instance.SendForLua(proto);
        }
    }
}
