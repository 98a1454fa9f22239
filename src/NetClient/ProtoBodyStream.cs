/*
 * A MemoryStream whose initial capacity is set to the given body size.
 */
using System.IO;

namespace NetClient
{
    /// <summary>
    /// 打包消息体用的流，容量为消息体长度
    /// </summary>
    public class ProtoBodyStream : MemoryStream
    {
        public ProtoBodyStream(int _size) : base(_size)
        {
        }
    }
}
