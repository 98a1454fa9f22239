/*
 * Turns the byte stream from SocketClient into protocol packets and sends packed packets back,
 * optionally scrambling both directions with a repeating XOR key. Connect builds a fresh
 * SocketClient, back buffer, parse state and message queue. The socket's connect, receive and
 * error callbacks never call user handlers directly; they push NetMsgItem entries onto n_msgQueue.
 * Received bytes collect in m_backBuffer and are parsed in three stages (header 1, header 2, body)
 * into p_packetStruct. The owner must call DispatchMsg to drain the queue and fire the connected,
 * error and packet handlers on its own thread, and Disconnect tears all of this down, handlers
 * included.
 */
using System;
using System.IO;
using System.Net.Sockets;
namespace NetClient
{
	public class ProtoControler
	{
		/// <summary>
		/// Buffer size and count passed to each SocketClient created in Connect; the initializer of
		/// 100 on i_bufferCount is always overwritten by the constructor.
		/// </summary>
		private int i_bufferSize;
		private int i_bufferCount = 100;
		private SocketClient s_socketClient;
		/// <summary>
		/// Holds received bytes the parser has not consumed yet. After each parsed stage the
		/// remaining bytes are copied back to its start, so position 0 is always the beginning of
		/// the next unparsed header or body.
		/// </summary>
		private MemoryStream m_backBuffer;
		/// <summary>
		/// Parse state for the packet being assembled; it is reset to default after each complete
		/// body, so the next bytes are read as a new header 1.
		/// </summary>
		private PacketStruct p_packetStruct;
		/// <summary>
		/// Filled by the socket callbacks and drained only by DispatchMsg, which separates the
		/// socket callbacks from the handler calls.
		/// </summary>
		private NetMsgQueue n_msgQueue;
		/// <summary>
		/// Destinations this connection accepts for Send. ValidateDest reads it directly, so it
		/// must be non-null, which holds only between Connect and Disconnect.
		/// </summary>
		private byte[] a_connectDest;
		private bool b_protoEncryption;
		/// <summary>
		/// XOR keys for incoming and outgoing bytes, used only while b_protoEncryption is set; both
		/// are replaced when a packet with code 0 arrives, in OnRecvBody.
		/// </summary>
		private byte[] a_recvSecret;
		private byte[] a_sendSecret;
		internal Action<ProtoControler, SocketException> a_SocketErrorEvent;
		internal Action<ProtoControler> a_SocketConnectedEvent;
		internal Action<ProtoRecv> a_ProtoRecvEvent;
		/// <summary>
		/// Set by Connect and cleared by Disconnect; it records whether this object is in use,
		/// apart from the socket's own Connected flag.
		/// </summary>
		private bool b_logicConnect;
		/// <summary>
		/// True only when a socket exists, it reports connected and the logical flag is set; Send
		/// refuses to transmit otherwise.
		/// </summary>
		internal bool IsConnected
		{
			get
			{
				return this.s_socketClient != null && this.s_socketClient.Connected && this.b_logicConnect;
			}
		}
		internal ProtoControler(int _bufferSize, int _bufferCount = 100)
		{
			this.i_bufferSize = _bufferSize;
			this.i_bufferCount = _bufferCount;
		}
		/// <summary>
		/// Refuses a second call until Disconnect clears b_logicConnect. Otherwise it rebuilds
		/// every per-connection object before starting the socket connect, so the new socket never
		/// sees buffered bytes or parse state from an earlier session. The connect result arrives
		/// later as a queued message from OnSocketConnected.
		/// </summary>
		internal void Connect(string _ip, int _port, byte[] _connectDest, bool _protoEncryption, bool _socketOpNodelay)
		{
			if (this.b_logicConnect)
			{
				CatDebugger.LogError(string.Format("逻辑连接尚未关闭，无法执行新连接 ip {0} port {1}", _ip, _port));
				return;
			}
			this.m_backBuffer = new MemoryStream(1024);
			this.p_packetStruct = default(PacketStruct);
			this.n_msgQueue = new NetMsgQueue();
			this.s_socketClient = new SocketClient(this.i_bufferSize, this.i_bufferCount);
			this.s_socketClient.a_ConnectEvent += new Action<SocketClient, SocketEventArgs>(this.OnSocketConnected);
			this.s_socketClient.a_ReceiveEvent += new Action<SocketClient, SocketEventArgs>(this.ClientOnReceiveEvent);
			this.s_socketClient.a_ErrorEvent += new Action<SocketClient, SocketEventArgs>(this.OnSocketError);
			this.s_socketClient.Connect(_ip, _port, _socketOpNodelay);
			this.b_protoEncryption = _protoEncryption;
			// With encryption on, both keys start as seven zero bytes and stay that way until a
			// code-0 packet replaces them in OnRecvBody.
			if (this.b_protoEncryption)
			{
				this.a_recvSecret = new byte[]
				{
					0,
					0,
					0,
					0,
					0,
					0,
					0
				};
				this.a_sendSecret = new byte[]
				{
					0,
					0,
					0,
					0,
					0,
					0,
					0
				};
			}
			// b_logicConnect and a_connectDest are set only after the socket connect has been
			// started. Send checks IsConnected first, so during that gap it fails with 11005 and
			// does not reach ValidateDest.
			this.b_logicConnect = true;
			this.a_connectDest = _connectDest;
		}
		/// <summary>
		/// Detaches and drops the socket, then resets buffers, parse state, keys and queue to fresh
		/// empty values. It also nulls the three handlers, so subscribers must attach again after
		/// the next Connect. Messages still queued at this point are discarded along with the old
		/// queue.
		/// </summary>
		internal void Disconnect()
		{
			if (this.s_socketClient != null)
			{
				this.s_socketClient.Disconnect();
				this.s_socketClient.a_ConnectEvent -= new Action<SocketClient, SocketEventArgs>(this.OnSocketConnected);
				this.s_socketClient.a_ReceiveEvent -= new Action<SocketClient, SocketEventArgs>(this.ClientOnReceiveEvent);
				this.s_socketClient.a_ErrorEvent -= new Action<SocketClient, SocketEventArgs>(this.OnSocketError);
				this.s_socketClient = null;
			}
			this.p_packetStruct = default(PacketStruct);
			this.m_backBuffer = new MemoryStream(1024);
			this.n_msgQueue = new NetMsgQueue();
			this.a_connectDest = null;
			this.b_protoEncryption = false;
			this.a_recvSecret = null;
			this.a_sendSecret = null;
			this.a_SocketErrorEvent = null;
			this.a_SocketConnectedEvent = null;
			this.a_ProtoRecvEvent = null;
			this.b_logicConnect = false;
		}
		/// <summary>
		/// Linear search of a_connectDest for _dest. It returns true on the first match and false
		/// for an empty array, and it throws if a_connectDest is null.
		/// </summary>
		internal bool ValidateDest(byte _dest)
		{
			bool result = false;
			for (int i = 0; i < this.a_connectDest.Length; i++)
			{
				if (this.a_connectDest[i] == _dest)
				{
					result = true;
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// Adds no framing: _proto is sent as given, and OnRecvBody passes it the output of
		/// ProtoSend.Pack(). Failures are queued as error messages instead of being thrown: 11005
		/// when not connected and 11006 when _dest is not accepted. Callers therefore learn of them
		/// only through DispatchMsg.
		/// </summary>
		internal void Send(byte[] _proto, byte _dest)
		{
			if (!this.IsConnected)
			{
                CatDebugger.LogWarning("协议发送:当前连接已经关闭");
				this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11005));
				return;
			}
			if (!this.ValidateDest(_dest))
			{
				CatDebugger.LogError(string.Format("协议发送错误:当前连接不处理该dest{0}", _dest));
				this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11006));
				return;
			}
			int length = 0;
			byte[] buffer;
			// A null payload is sent as an empty array rather than rejected.
			if (_proto == null)
			{
				buffer = new byte[0];
				length = 0;
			}
			else
			{
				buffer = _proto;
				length = _proto.Length;
			}
			// The payload is XORed in place with a_sendSecret, restarting at key index 0 on every
			// call and wrapping at the key length; with a 3-byte key, bytes 0..5 use key bytes
			// 0,1,2,0,1,2. Because buffer is the same array as _proto, the caller's array is
			// changed. The lock on this stops OnRecvBody from swapping the key mid-loop.
			if (this.b_protoEncryption)
			{
				object syncRoot = this;
				lock (syncRoot)
				{
					if (this.a_sendSecret.Length > 0)
					{
						int keyIndex = 0;
						int keyLength = this.a_sendSecret.Length;
						for (int i = 0; i != buffer.Length; i++)
						{
							buffer[i] ^= this.a_sendSecret[keyIndex];
							keyIndex++;
							if (keyIndex == keyLength)
							{
								keyIndex = 0;
							}
						}
					}
				}
			}
			// Copies the first length bytes into a new array, which is what the socket receives.
			MemoryStream memoryStream = new MemoryStream(length);
			memoryStream.Write(buffer, 0, length);
			this.s_socketClient.Send(memoryStream.ToArray());
		}
		/// <summary>
		/// Turns the socket's connect result into a queued Connected or Error message instead of
		/// calling handlers directly.
		/// </summary>
		private void OnSocketConnected(SocketClient _socketClient, SocketEventArgs _e)
		{
			if (_e.Error.SocketErrorCode == SocketError.Success)
			{
				this.AddMsg(NetMsgType.MsgType_Connected);
				return;
			}
			this.AddMsg(NetMsgType.MsgType_Error, _e.Error);
		}
		private void OnSocketError(SocketClient _socketClient, SocketEventArgs _e)
		{
			this.AddMsg(NetMsgType.MsgType_Error, _e.Error);
		}
		/// <summary>
		/// Appends each chunk to m_backBuffer and parses as many whole packets as it holds. Each
		/// stage breaks out until enough bytes are buffered: header 1 of Header1Size, then header 2
		/// whose length depends on header 1, then a body whose size comes from header 2.
		/// p_packetStruct keeps partial progress between calls, so a packet split across chunks
		/// resumes at the stage where it stopped. Any stage failure queues an error and ends this
		/// call.
		/// </summary>
		private void ClientOnReceiveEvent(SocketClient _socketClient, SocketEventArgs _e)
		{
			object syncRoot = this;
			lock (syncRoot)
			{
				try
				{
					if (_e.Data != null && _e.Data.Length > 0)
					{
						// Seeks to the end so new bytes are appended after any leftover partial
						// packet.
						this.m_backBuffer.Seek(0L, SeekOrigin.End);
						this.m_backBuffer.Write(_e.Data, 0, _e.Data.Length);
						// The loop condition uses DealSize from the parse state, and each stage
						// still breaks out on its own if it lacks bytes.
						while (this.m_backBuffer.Length >= (long)this.p_packetStruct.DealSize)
						{
							byte[] buffer = this.m_backBuffer.ToArray();
							if (!this.p_packetStruct.IsHeader1Set)
							{
								int header1Size = (int)this.p_packetStruct.Header1Size;
								if (buffer.Length < header1Size)
								{
									break;
								}
								if (!this.p_packetStruct.SetRecvHeader1Buffer(buffer))
								{
									CatDebugger.LogError("解包头1错误 异常");
									this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11007));
									return;
								}
								this.OnRecvHeader1();
								// Drops the consumed header bytes: the stream is cut to the
								// remaining length and refilled from offset header1Size. With 12
								// bytes buffered and a Header1Size of 2, the last 10 bytes move to
								// position 0, and buffer is refreshed so the next stage reads from
								// that start.
								this.m_backBuffer.Seek(0L, SeekOrigin.Begin);
								this.m_backBuffer.SetLength((long)(buffer.Length - header1Size));
								this.m_backBuffer.Write(buffer, header1Size, buffer.Length - header1Size);
								buffer = this.m_backBuffer.ToArray();
							}
							if (!this.p_packetStruct.IsHeader2Set)
							{
								int header2Size = (int)this.p_packetStruct.Header2Size;
								if (buffer.Length < header2Size)
								{
									break;
								}
								if (!this.p_packetStruct.SetRecvHeader2Buffer(buffer))
								{
									CatDebugger.LogError("解包头2错误 异常");
									this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11008));
									return;
								}
								this.OnRecvHeader2();
								this.m_backBuffer.Seek(0L, SeekOrigin.Begin);
								this.m_backBuffer.SetLength((long)(buffer.Length - header2Size));
								this.m_backBuffer.Write(buffer, header2Size, buffer.Length - header2Size);
								buffer = this.m_backBuffer.ToArray();
							}
							if (!this.p_packetStruct.IsBodySet)
							{
								int bodySize = (int)this.p_packetStruct.BodySize;
								if (buffer.Length < bodySize)
								{
									break;
								}
								// Bodies over 1048576 bytes are refused with 11009 before
								// SetRecvBodyBuffer runs.
								if (bodySize > 1048576)
								{
									CatDebugger.LogError("包体过长错误");
									this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11009));
									return;
								}
								if (!this.p_packetStruct.SetRecvBodyBuffer(buffer))
								{
									CatDebugger.LogError("解包体错误 异常");
									this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11010));
									return;
								}
								this.OnRecvBody();
								// Resetting the parse state here lets the next loop pass begin a
								// new packet at header 1.
								this.p_packetStruct = default(PacketStruct);
								this.m_backBuffer.Seek(0L, SeekOrigin.Begin);
								this.m_backBuffer.SetLength((long)(buffer.Length - bodySize));
								this.m_backBuffer.Write(buffer, bodySize, buffer.Length - bodySize);
								buffer = this.m_backBuffer.ToArray();
							}
							else
							{
								// Reached only when IsBodySet was already true on entry, meaning
								// the previous packet's state was never reset; it is reported as
								// 11011.
								CatDebugger.LogError("上个数据包结构未重置错误");
								this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11011));
								return;
							}
						}
					}
					else
					{
						// Null or empty data also reports 11011, the same code as the
						// unreset-state case.
						CatDebugger.LogError("接收数据错误");
						this.AddMsg(NetMsgType.MsgType_Error, new SocketException(11011));
					}
				}
				catch (Exception ex)
				{
					// Any exception is logged with its stack trace and queued as a SocketException
					// with code -1. This includes the ones OnRecvHeader1 and OnRecvHeader2 throw
					// for field codes they cannot map.
					CatDebugger.LogError(string.Concat(new object[]
					{
						"接收数据 异常 ",
						ex.Message,
						" 堆栈 ",
						ex.StackTrace
					}));
					this.AddMsg(NetMsgType.MsgType_Error, new SocketException(-1));
				}
			}
		}
		/// <summary>
		/// Decodes the two header-1 bytes. When encrypted, byte 0 is XORed with key byte 0 and byte
		/// 1 with key byte 1, or with key byte 0 again for a one-byte key. Byte 0 packs four 2-bit
		/// width codes, highest bits first: body size, code, receiver, sid. Codes 0, 1, 2 and 3
		/// mean a field of 0, 1, 2 or 4 bytes in header 2.
		/// </summary>
		private void OnRecvHeader1()
		{
			if (this.b_protoEncryption && this.a_recvSecret.Length != 0)
			{
				this.p_packetStruct.a_recv_header1_buffer[0] ^= this.a_recvSecret[0];
				if (this.a_recvSecret.Length > 1)
				{
					this.p_packetStruct.a_recv_header1_buffer[1] ^= this.a_recvSecret[1];
				}
				else
				{
					this.p_packetStruct.a_recv_header1_buffer[1] ^= this.a_recvSecret[0];
				}
			}
			this.p_packetStruct.b_body_size_size = 0;
			// For example, byte 0 = 0x6D (0110 1101) gives a 1-byte body size (01), a 2-byte code
			// (10), a 4-byte receiver (11) and a 1-byte sid (01).
			switch (this.p_packetStruct.a_recv_header1_buffer[0] >> 6 & 3)
			{
			case 0:
				this.p_packetStruct.b_body_size_size = 0;
				break;
			case 1:
				this.p_packetStruct.b_body_size_size = 1;
				break;
			case 2:
				this.p_packetStruct.b_body_size_size = 2;
				break;
			case 3:
				this.p_packetStruct.b_body_size_size = 4;
				break;
			default:
				throw new Exception("OnRecvHeader1 body_size_size err");
			}
			this.p_packetStruct.b_code_size = 0;
			switch (this.p_packetStruct.a_recv_header1_buffer[0] >> 4 & 3)
			{
			case 0:
				this.p_packetStruct.b_code_size = 0;
				break;
			case 1:
				this.p_packetStruct.b_code_size = 1;
				break;
			case 2:
				this.p_packetStruct.b_code_size = 2;
				break;
			case 3:
				this.p_packetStruct.b_code_size = 4;
				break;
			default:
				throw new Exception("OnRecvHeader1 code_size err");
			}
			this.p_packetStruct.b_receiver_size = 0;
			switch (this.p_packetStruct.a_recv_header1_buffer[0] >> 2 & 3)
			{
			case 0:
				this.p_packetStruct.b_receiver_size = 0;
				break;
			case 1:
				this.p_packetStruct.b_receiver_size = 1;
				break;
			case 2:
				this.p_packetStruct.b_receiver_size = 2;
				break;
			case 3:
				this.p_packetStruct.b_receiver_size = 4;
				break;
			default:
				throw new Exception("OnRecvHeader1 receiver_size err");
			}
			this.p_packetStruct.b_sid_size = 0;
			switch (this.p_packetStruct.a_recv_header1_buffer[0] & 3)
			{
			case 0:
				this.p_packetStruct.b_sid_size = 0;
				break;
			case 1:
				this.p_packetStruct.b_sid_size = 1;
				break;
			case 2:
				this.p_packetStruct.b_sid_size = 2;
				break;
			case 3:
				this.p_packetStruct.b_sid_size = 4;
				break;
			default:
				throw new Exception("OnRecvHeader1 sid_size err");
			}
			// Byte 1's upper six bits plus 64 give a destination in 64..127; byte 1 = 0x0A gives
			// (0x0A >> 2) + 64 = 66. Values above 122 return before the message type is set, and
			// 64 is mapped to destination 0.
			this.p_packetStruct.b_dest = (byte)((this.p_packetStruct.a_recv_header1_buffer[1] >> 2) + 64);
			if (this.p_packetStruct.b_dest > 122)
			{
				return;
			}
			if (this.p_packetStruct.b_dest == 64)
			{
				this.p_packetStruct.b_dest = 0;
			}
			// The low two bits give the message type: 1 Notify, 2 Request, 3 Response. A value of
			// 0 throws, and ClientOnReceiveEvent reports that as error -1.
			switch (this.p_packetStruct.a_recv_header1_buffer[1] & 3)
			{
			case 1:
				this.p_packetStruct.e_msgType = MessageType.Notify;
				return;
			case 2:
				this.p_packetStruct.e_msgType = MessageType.Request;
				return;
			case 3:
				this.p_packetStruct.e_msgType = MessageType.Response;
				return;
			default:
				throw new Exception("OnRecvHeader1 msgType err");
			}
		}
		/// <summary>
		/// Decrypts header 2, then reads the four fields packed back to back in the order body
		/// size, code, receiver, sid, using the widths OnRecvHeader1 stored. Each field is
		/// little-endian on the wire; the bytes are reversed on big-endian hosts so BitConverter
		/// yields the same value on every machine.
		/// </summary>
		private void OnRecvHeader2()
		{
			if (this.b_protoEncryption && this.a_recvSecret.Length != 0)
			{
				// The receive key index starts at Header1Size mod key length; with a 7-byte key
				// and a Header1Size of 2 it starts at index 2 and wraps to 0 after index 6.
				uint keyIndex = this.p_packetStruct.Header1Size % (uint)this.a_recvSecret.Length;
				for (int i = 0; i != (int)this.p_packetStruct.Header2Size; i++)
				{
					this.p_packetStruct.a_recv_header2_buffer[i] ^= this.a_recvSecret[keyIndex];
					if ((long)(keyIndex += 1u) == (long)this.a_recvSecret.Length)
					{
						keyIndex = 0u;
					}
				}
			}
			// For example, a 2-byte body size of 0x10 0x01 reads as 0x0110 = 272.
			byte[] bodySizeBytes = new byte[(int)this.p_packetStruct.b_body_size_size];
			for (int i = 0; i < (int)this.p_packetStruct.b_body_size_size; i++)
			{
				bodySizeBytes[i] = this.p_packetStruct.a_recv_header2_buffer[i];
			}
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(bodySizeBytes);
			}
			switch (this.p_packetStruct.b_body_size_size)
			{
			case 0:
				this.p_packetStruct.i_body_size = 0u;
				break;
			case 1:
				this.p_packetStruct.i_body_size = (uint)bodySizeBytes[0];
				break;
			case 2:
				this.p_packetStruct.i_body_size = (uint)BitConverter.ToUInt16(bodySizeBytes, 0);
				break;
			case 4:
				this.p_packetStruct.i_body_size = BitConverter.ToUInt32(bodySizeBytes, 0);
				break;
			default:
				throw new Exception("OnRecvHeader1 body_size err");
			}
			byte[] codeBytes = new byte[(int)this.p_packetStruct.b_code_size];
			for (int j = 0; j < (int)this.p_packetStruct.b_code_size; j++)
			{
				// Each field's offset is the sum of the widths before it; with widths 1, 2, 4 and
				// 1 the code starts at offset 1, the receiver at 3 and the sid at 7.
				codeBytes[j] = this.p_packetStruct.a_recv_header2_buffer[this.p_packetStruct.b_body_size_size + j];
			}
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(codeBytes);
			}
			switch (this.p_packetStruct.b_code_size)
			{
			case 0:
				this.p_packetStruct.i_code = 0u;
				break;
			case 1:
				this.p_packetStruct.i_code = (uint)codeBytes[0];
				break;
			case 2:
				this.p_packetStruct.i_code = (uint)BitConverter.ToUInt16(codeBytes, 0);
				break;
			case 4:
				this.p_packetStruct.i_code = BitConverter.ToUInt32(codeBytes, 0);
				break;
			default:
				throw new Exception("OnRecvHeader1 code err");
			}
			byte[] receiverBytes = new byte[(int)this.p_packetStruct.b_receiver_size];
			for (int k = 0; k < (int)this.p_packetStruct.b_receiver_size; k++)
			{
				receiverBytes[k] = this.p_packetStruct.a_recv_header2_buffer[(int)this.p_packetStruct.b_body_size_size + (int)this.p_packetStruct.b_code_size + k];
			}
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(receiverBytes);
			}
			switch (this.p_packetStruct.b_receiver_size)
			{
			case 0:
				this.p_packetStruct.i_receiver = 0u;
				break;
			case 1:
				this.p_packetStruct.i_receiver = (uint)receiverBytes[0];
				break;
			case 2:
				this.p_packetStruct.i_receiver = (uint)BitConverter.ToUInt16(receiverBytes, 0);
				break;
			case 4:
				this.p_packetStruct.i_receiver = BitConverter.ToUInt32(receiverBytes, 0);
				break;
			default:
				throw new Exception("OnRecvHeader1 receiver err");
			}
			byte[] sidBytes = new byte[(int)this.p_packetStruct.b_sid_size];
			for (int l = 0; l < (int)this.p_packetStruct.b_sid_size; l++)
			{
				sidBytes[l] = this.p_packetStruct.a_recv_header2_buffer[(int)this.p_packetStruct.b_body_size_size + (int)this.p_packetStruct.b_code_size + (int)this.p_packetStruct.b_receiver_size + l];
			}
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(sidBytes);
			}
			switch (this.p_packetStruct.b_sid_size)
			{
			case 0:
				this.p_packetStruct.i_sid = 0u;
				return;
			case 1:
				this.p_packetStruct.i_sid = (uint)sidBytes[0];
				return;
			case 2:
				this.p_packetStruct.i_sid = (uint)BitConverter.ToUInt16(sidBytes, 0);
				return;
			case 4:
				this.p_packetStruct.i_sid = BitConverter.ToUInt32(sidBytes, 0);
				return;
			default:
				throw new Exception("OnRecvHeader1 sid err");
			}
		}
		/// <summary>
		/// The receive time is taken before decryption and carried into the queued ProtoRecv. The
		/// body is XORed starting at key index HeaderSize mod key length, wrapping at the key
		/// length.
		/// </summary>
		private void OnRecvBody()
		{
			DateTime now = DateTime.Now;
			if (this.b_protoEncryption && this.a_recvSecret.Length != 0)
			{
				int keyIndex = (int)((long)this.p_packetStruct.HeaderSize % (long)this.a_recvSecret.Length);
				int keyLength = this.a_recvSecret.Length;
				for (int i = 0; i != (int)this.p_packetStruct.i_body_size; i++)
				{
					this.p_packetStruct.a_recv_body_buffer[i] ^= this.a_recvSecret[keyIndex];
					if ((keyIndex += 1) == keyLength)
					{
						keyIndex = 0;
					}
				}
			}
			// Code 0 is a key exchange and is never queued. The decrypted body becomes the new
			// receive key and is echoed back as a Notify to destination 0. Only after that is it
			// copied into the send key, so the echo goes out under the previous send key. Send
			// checks ValidateDest(0), so the echo leaves only if a_connectDest contains 0. An
			// empty body leaves empty keys, and every later XOR step is then skipped.
			if (this.p_packetStruct.i_code == 0u)
			{
				this.a_recvSecret = new byte[this.p_packetStruct.i_body_size];
				for (int i = 0; i < (int)this.p_packetStruct.i_body_size; i++)
				{
					this.a_recvSecret[i] = this.p_packetStruct.a_recv_body_buffer[i];
				}
                
                byte[] buffer = this.p_packetStruct.a_recv_body_buffer;
                ProtoSend protoSend = new ProtoSend(OutCodes.None, MessageType.Notify, (byte)0, buffer);
				this.Send(protoSend.Pack(), 0);
				this.a_sendSecret = new byte[this.a_recvSecret.Length];
				for (int j = 0; j < this.a_recvSecret.Length; j++)
				{
					this.a_sendSecret[j] = this.a_recvSecret[j];
				}
				return;
			}
			// Any other code is queued as a ProtoRecv holding the header fields and the decrypted
			// body, for DispatchMsg to deliver.
			byte[] body = this.p_packetStruct.a_recv_body_buffer;
			this.AddMsg(NetMsgType.MsgType_Proto, new ProtoRecv(this.p_packetStruct.i_code, this.p_packetStruct.i_receiver, this.p_packetStruct.i_sid, this.p_packetStruct.e_msgType, this.p_packetStruct.b_dest, body, now));
		}
		/// <summary>
		/// The three AddMsg overloads wrap a packet, an error or a bare type in a NetMsgItem and
		/// put it on the queue.
		/// </summary>
		private void AddMsg(NetMsgType _type, ProtoRecv _protoRecv)
		{
			NetMsgItem item = new NetMsgItem
			{
				Type = _type,
				ProtoRecv = _protoRecv
			};
			this.n_msgQueue.put(item);
		}
		private void AddMsg(NetMsgType _type, SocketException _e)
		{
			NetMsgItem item = new NetMsgItem
			{
				Type = _type,
				Error = _e
			};
			this.n_msgQueue.put(item);
		}
		private void AddMsg(NetMsgType _type)
		{
			NetMsgItem item = new NetMsgItem
			{
				Type = _type
			};
			this.n_msgQueue.put(item);
		}
		/// <summary>
		/// Drains the whole queue on the calling thread and routes each item by type to the
		/// matching Fire method. Null items and Proto items without a ProtoRecv are skipped, and
		/// other types are ignored. It does nothing before the first Connect, because the queue is
		/// still null.
		/// </summary>
		internal void DispatchMsg()
		{
			if (this.n_msgQueue == null)
			{
				return;
			}
			while (!this.n_msgQueue.empty())
			{
				NetMsgItem netMsgItem = this.n_msgQueue.get();
				if (netMsgItem != null)
				{
					if (netMsgItem.Type == NetMsgType.MsgType_Proto)
					{
						ProtoRecv protoRecv = netMsgItem.ProtoRecv;
						if (protoRecv != null)
						{
							this.FireProtoRecvEvent(protoRecv);
						}
					}
					else if (netMsgItem.Type == NetMsgType.MsgType_Error)
					{
						this.FireErrorEvent(netMsgItem.Error);
					}
					else if (netMsgItem.Type == NetMsgType.MsgType_Connected)
					{
						this.FireConnectEvent();
					}
				}
			}
		}
		/// <summary>
		/// Each Fire method drops the event when no handler is attached; FireErrorEvent also drops
		/// a null exception.
		/// </summary>
		private void FireConnectEvent()
		{
			if (this.a_SocketConnectedEvent == null)
			{
				return;
			}
			this.a_SocketConnectedEvent(this);
		}
		private void FireErrorEvent(SocketException _e)
		{
			if (_e == null || this.a_SocketErrorEvent == null)
			{
				return;
			}
			this.a_SocketErrorEvent(this, _e);
		}
		private void FireProtoRecvEvent(ProtoRecv _protoRecv)
		{
			if (_protoRecv == null || this.a_ProtoRecvEvent == null)
			{
				return;
			}
			this.a_ProtoRecvEvent(_protoRecv);
		}
	}
}
