namespace ProtobufMsg
{
}
