using System;
using System.IO;
using NetMsg;

namespace NetClient
{
    /// <summary>
    /// One incoming message as ProtoControler cut it from the stream. The session stamps the
    /// request and response times when it matches a reply to its request.
    /// </summary>
    public class ProtoRecv
    {
        private uint i_code;
        private uint i_receiver;
        private uint i_sid;
        private MessageType e_msgType;
        private byte b_dest;
        private byte[] a_body;
        private DateTime d_recvTime;

        public DateTime RequestTime;
        public DateTime ResponseTime;

        public ProtoRecv(uint _code, uint _receiver, uint _sid, MessageType _msgType, byte _dest, byte[] _body, DateTime _recvTime)
        {
            this.i_code = _code;
            this.i_receiver = _receiver;
            this.i_sid = _sid;
            this.e_msgType = _msgType;
            this.b_dest = _dest;
            this.a_body = _body ?? new byte[0];
            this.d_recvTime = _recvTime;
        }

        public InCodes InCode
        {
            get { return (InCodes)this.i_code; }
        }

        public uint Receiver
        {
            get { return this.i_receiver; }
        }

        public uint Sid
        {
            get { return this.i_sid; }
        }

        public MessageType MsgType
        {
            get { return this.e_msgType; }
        }

        public byte Dest
        {
            get { return this.b_dest; }
        }

        /// <summary>
        /// Milliseconds from the request to the arrival of its reply on the socket.
        /// </summary>
        public long NetWorkInterval
        {
            get { return (long)(this.d_recvTime - this.RequestTime).TotalMilliseconds; }
        }

        /// <summary>
        /// Milliseconds from the request to the moment its reply was handled.
        /// </summary>
        public long NetWorkIntervalWithUnpack
        {
            get { return (long)(this.ResponseTime - this.RequestTime).TotalMilliseconds; }
        }

        /// <summary>
        /// Fills the fields of _obj from the body; a field the body lacks reads as empty.
        /// </summary>
        public void UnPack<T>(T _obj)
        {
            MsgBody.Decode(this.a_body, _obj);
        }

        public MemoryStream GetProtoBodyStream()
        {
            return new MemoryStream(this.a_body, false);
        }

        public string Info()
        {
            return string.Format("{0}({1}) sid:{2} dest:{3} {4} body:{5}", this.InCode, this.i_code, this.i_sid, this.b_dest, this.e_msgType, this.a_body.Length);
        }
    }
}
