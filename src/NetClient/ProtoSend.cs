/*
 * Builds each outgoing message and its wire bytes. The constructor stamps every instance with the
 * next sid from a counter that all instances share. Pack encodes the body through MsgBody and puts
 * the two headers in front of it, in the layout PacketStruct cuts from the receive stream. The
 * receiver field is always written as 0, so it takes no bytes in header 2. Info gives the line the
 * network log prints.
 */
using System;
using System.IO;
using System.Threading;
using NetMsg;

namespace NetClient
{
    /// <summary>
    /// One outgoing message: its code, kind, destination server and body. Pack lays it out as
    /// header 1 (2 bytes), header 2 (body size, code, receiver and sid, each 0, 1, 2 or 4 bytes,
    /// little-endian) and the body.
    /// </summary>
    public class ProtoSend
    {
        /// <summary>
        /// Shared by every instance. Interlocked keeps sids distinct when messages are built on
        /// several threads, and the first sid is 1.
        /// </summary>
        private static int s_lastSid = 0;

        private OutCodes e_outCode;
        private MessageType e_msgType;
        private byte b_dest;
        private object o_protoBody;
        private bool b_rebuildSend;
        private uint i_sid;

        public ProtoSend(OutCodes _outCode, MessageType _msgType, byte _dest, object _protoBody, bool _rebuildSend = false)
        {
            this.e_outCode = _outCode;
            this.e_msgType = _msgType;
            this.b_dest = _dest;
            this.o_protoBody = _protoBody;
            this.b_rebuildSend = _rebuildSend;
            this.i_sid = (uint)Interlocked.Increment(ref ProtoSend.s_lastSid);
        }

        public OutCodes OutCode
        {
            get { return this.e_outCode; }
        }

        public uint Code
        {
            get { return (uint)this.e_outCode; }
        }

        public MessageType MsgType
        {
            get { return this.e_msgType; }
        }

        public bool IsNotifyMsg
        {
            get { return this.e_msgType == MessageType.Notify; }
        }

        public byte Dest
        {
            get { return this.b_dest; }
        }

        public object ProtoBody
        {
            get { return this.o_protoBody; }
        }

        /// <summary>
        /// Requests flagged so are sent again after the session is rebuilt.
        /// </summary>
        public bool RebuildSend
        {
            get { return this.b_rebuildSend; }
        }

        public uint Sid
        {
            get { return this.i_sid; }
        }

        public byte[] Pack()
        {
            byte[] body = MsgBody.Encode(this.o_protoBody);
            uint[] fields = new uint[] { (uint)body.Length, this.Code, 0u, this.i_sid };
            MemoryStream stream = new MemoryStream(16 + body.Length);
            int sizeCodes = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                // Each field's code is shifted in after the earlier ones, so the body size ends up
                // in the top two bits. For example, a 10-byte body, code 11050, receiver 0 and sid
                // 5 give codes 1, 2, 0 and 1, which make the byte 0x61.
                sizeCodes = (sizeCodes << 2) | ProtoSend.SizeCode(fields[i]);
            }
            stream.WriteByte((byte)sizeCodes);
            // A dest of 0 counts as 64, which leaves the upper six bits zero. The kind's enum
            // value plus one fills the lower two bits.
            int dest = this.b_dest == 0 ? 64 : this.b_dest;
            stream.WriteByte((byte)(((dest - 64) << 2) | ((int)this.e_msgType + 1)));
            for (int i = 0; i < fields.Length; i++)
            {
                // Code 3 stands for 4 bytes. Each field is written low byte first, and a field of
                // 0 writes nothing.
                int size = ProtoSend.SizeCode(fields[i]) == 3 ? 4 : ProtoSend.SizeCode(fields[i]);
                for (int j = 0; j < size; j++)
                {
                    stream.WriteByte((byte)(fields[i] >> (8 * j)));
                }
            }
            stream.Write(body, 0, body.Length);
            return stream.ToArray();
        }

        /// <summary>
        /// The 2-bit size code of a header field: 0 for no bytes (value 0), 1, 2, or 3 for 4 bytes.
        /// </summary>
        private static int SizeCode(uint _value)
        {
            return _value == 0 ? 0 : _value <= 0xFF ? 1 : _value <= 0xFFFF ? 2 : 3;
        }

        public string Info()
        {
            return string.Format("{0}({1}) sid:{2} dest:{3} {4}", this.e_outCode, this.Code, this.i_sid, this.b_dest, this.e_msgType);
        }
    }
}
