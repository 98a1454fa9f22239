using System;

namespace NetClient
{
    /// <summary>
    /// The packet being cut from the receive stream. Header 1 is 2 bytes: the first holds four
    /// 2-bit size codes (body size, code, receiver, sid; 0, 1, 2 or 4 bytes), the second the
    /// destination less 64 in its upper 6 bits and the message kind in its lower 2 (1 notify,
    /// 2 request, 3 response). Header 2 holds those four fields, little-endian; the body follows.
    /// </summary>
    public struct PacketStruct
    {
        public byte[] a_recv_header1_buffer;
        public byte[] a_recv_header2_buffer;
        public byte[] a_recv_body_buffer;

        public byte b_body_size_size;
        public byte b_code_size;
        public byte b_receiver_size;
        public byte b_sid_size;
        public byte b_dest;
        public MessageType e_msgType;

        public uint i_body_size;
        public uint i_code;
        public uint i_receiver;
        public uint i_sid;

        public bool IsHeader1Set
        {
            get { return this.a_recv_header1_buffer != null; }
        }

        public bool IsHeader2Set
        {
            get { return this.a_recv_header2_buffer != null; }
        }

        public bool IsBodySet
        {
            get { return this.a_recv_body_buffer != null; }
        }

        public uint Header1Size
        {
            get { return 2u; }
        }

        public uint Header2Size
        {
            get { return (uint)(this.b_body_size_size + this.b_code_size + this.b_receiver_size + this.b_sid_size); }
        }

        public uint HeaderSize
        {
            get { return this.Header1Size + this.Header2Size; }
        }

        public uint BodySize
        {
            get { return this.i_body_size; }
        }

        /// <summary>
        /// The bytes the next part of the packet needs.
        /// </summary>
        public uint DealSize
        {
            get { return !this.IsHeader1Set ? this.Header1Size : !this.IsHeader2Set ? this.Header2Size : this.BodySize; }
        }

        public bool SetRecvHeader1Buffer(byte[] _buffer)
        {
            return PacketStruct.Take(_buffer, this.Header1Size, out this.a_recv_header1_buffer);
        }

        public bool SetRecvHeader2Buffer(byte[] _buffer)
        {
            return PacketStruct.Take(_buffer, this.Header2Size, out this.a_recv_header2_buffer);
        }

        public bool SetRecvBodyBuffer(byte[] _buffer)
        {
            return PacketStruct.Take(_buffer, this.BodySize, out this.a_recv_body_buffer);
        }

        private static bool Take(byte[] _buffer, uint _size, out byte[] _part)
        {
            _part = null;
            if (_buffer == null || _buffer.Length < _size)
            {
                return false;
            }
            _part = new byte[_size];
            Array.Copy(_buffer, _part, _size);
            return true;
        }
    }
}
