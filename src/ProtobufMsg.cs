// 协议消息的命名空间
namespace ProtobufMsg
{
}
