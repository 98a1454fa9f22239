/*
 * Runs one TCP connection with SocketAsyncEventArgs. Connect picks the endpoint, then OnConnected
 * sets up receive and send state, raises the connect event and starts ReceiveLoop. Send queues
 * buffers that SendNext writes one at a time from completion callbacks. Receive and send failures
 * go through Fail, and Raise drops every event once Disconnect has set b_closed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace NetClient
{
    public class SocketEventArgs : EventArgs
    {
        public SocketException Error;
        public byte[] Data;

        /// <summary>
        /// Error is built even for Success, so it is never null. Data is set only for received
        /// bytes.
        /// </summary>
        public SocketEventArgs(SocketError _error, byte[] _data = null)
        {
            this.Error = new SocketException((int)_error);
            this.Data = _data;
        }
    }

    /// <summary>
    /// A TCP client over one socket. Connect and receive run asynchronously and raise their events
    /// on socket threads; sends go out one after another in call order. After Disconnect no event
    /// is raised.
    /// </summary>
    public class SocketClient
    {
        private Socket s_socket;
        private BufferManager b_bufferManager;
        private SocketAsyncEventArgs s_receiveArgs;
        private SocketAsyncEventArgs s_sendArgs;
        private Queue<byte[]> q_sendQueue = new Queue<byte[]>();
        private bool b_sending;
        private volatile bool b_closed;

        public event Action<SocketClient, SocketEventArgs> a_ConnectEvent;
        public event Action<SocketClient, SocketEventArgs> a_ReceiveEvent;
        public event Action<SocketClient, SocketEventArgs> a_ErrorEvent;

        public SocketClient(int _bufferSize, int _bufferCount)
        {
            this.b_bufferManager = new BufferManager(_bufferSize * _bufferCount, _bufferSize);
            this.b_bufferManager.InitBuffer();
        }

        public bool Connected
        {
            // s_sendArgs exists only after a successful connect. Testing it first keeps the
            // socket, still null before Connect, from being read.
            get { return !this.b_closed && this.s_sendArgs != null && this.s_socket.Connected; }
        }

        public void Connect(string _ip, int _port, bool _noDelay)
        {
            IPAddress address;
            // A literal address gets an IPEndPoint and a socket of that address's family. A host
            // name gets a DnsEndPoint, resolved during ConnectAsync, and a socket whose family the
            // runtime picks.
            EndPoint endPoint = IPAddress.TryParse(_ip, out address) ? new IPEndPoint(address, _port) : (EndPoint)new DnsEndPoint(_ip, _port);
            this.s_socket = address != null ? new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) : new Socket(SocketType.Stream, ProtocolType.Tcp);
            this.s_socket.NoDelay = _noDelay;

            SocketAsyncEventArgs connectArgs = new SocketAsyncEventArgs();
            connectArgs.RemoteEndPoint = endPoint;
            connectArgs.Completed += (object _sender, SocketAsyncEventArgs _args) => this.OnConnected(_args);
            // ConnectAsync returns false when it finished at once, and Completed is then not
            // raised, so the result is handled here.
            if (!this.s_socket.ConnectAsync(connectArgs))
            {
                this.OnConnected(connectArgs);
            }
        }

        public void Disconnect()
        {
            // Set before the close, so callbacks that complete afterwards return without raising
            // events.
            this.b_closed = true;
            if (this.s_socket != null)
            {
                try
                {
                    // Shutdown throws when the socket is not connected. That is ignored so that
                    // Close still runs.
                    this.s_socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }
                this.s_socket.Close();
            }
        }

        public void Send(byte[] _data)
        {
            lock (this.q_sendQueue)
            {
                if (this.b_closed)
                {
                    return;
                }
                this.q_sendQueue.Enqueue(_data);
                // A send is already in flight. SendNext reaches this buffer after the ones ahead
                // of it, because it dequeues a buffer only once that buffer is fully sent.
                if (this.b_sending)
                {
                    return;
                }
                this.b_sending = true;
            }
            this.SendNext(null);
        }

        private void OnConnected(SocketAsyncEventArgs _args)
        {
            if (this.b_closed)
            {
                return;
            }
            if (_args.SocketError == SocketError.Success)
            {
                // Both argument objects exist before the connect event, so its handler may call
                // Send at once.
                this.s_receiveArgs = new SocketAsyncEventArgs();
                this.b_bufferManager.SetBuffer(this.s_receiveArgs);
                this.s_receiveArgs.Completed += (object _sender, SocketAsyncEventArgs _e) => this.ReceiveLoop(_e);
                this.s_sendArgs = new SocketAsyncEventArgs();
                this.s_sendArgs.Completed += (object _sender, SocketAsyncEventArgs _e) => this.SendNext(_e);
            }
            this.Raise(this.a_ConnectEvent, new SocketEventArgs(_args.SocketError));
            if (_args.SocketError == SocketError.Success)
            {
                // Receiving starts only after the connect event, so no receive event comes before
                // it.
                this.ReceiveLoop(null);
            }
        }

        /// <summary>
        /// Handles a finished receive, if any, and starts receives until one goes pending.
        /// </summary>
        private void ReceiveLoop(SocketAsyncEventArgs _done)
        {
            SocketAsyncEventArgs args = this.s_receiveArgs;
            if (_done != null && !this.OnReceived(_done))
            {
                return;
            }
            // After Disconnect, calls on the closed socket throw ObjectDisposedException, which
            // just ends the loop.
            try
            {
                // ReceiveAsync returns false when data was already there, and those results are
                // handled inline. The loop ends once a receive goes pending and Completed takes
                // over.
                while (!this.b_closed && !this.s_socket.ReceiveAsync(args))
                {
                    if (!this.OnReceived(args))
                    {
                        return;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private bool OnReceived(SocketAsyncEventArgs _args)
        {
            if (this.b_closed)
            {
                return false;
            }
            // Zero bytes with Success means the peer closed the connection, which is reported as
            // ConnectionReset.
            if (_args.SocketError != SocketError.Success || _args.BytesTransferred == 0)
            {
                this.Fail(_args.SocketError == SocketError.Success ? SocketError.ConnectionReset : _args.SocketError);
                return false;
            }
            // The bytes are copied out because the next receive reuses the same buffer slice. For
            // example, Offset 4096 with 100 bytes gives a new array holding Buffer[4096..4195].
            byte[] data = new byte[_args.BytesTransferred];
            Array.Copy(_args.Buffer, _args.Offset, data, 0, data.Length);
            this.Raise(this.a_ReceiveEvent, new SocketEventArgs(SocketError.Success, data));
            return true;
        }

        /// <summary>
        /// Sends the rest of the current buffer, or the next queued one, until a send goes pending
        /// or the queue is empty.
        /// </summary>
        private void SendNext(SocketAsyncEventArgs _done)
        {
            SocketAsyncEventArgs args = this.s_sendArgs;
            try
            {
                while (true)
                {
                    if (_done != null)
                    {
                        if (this.b_closed)
                        {
                            return;
                        }
                        if (_done.SocketError != SocketError.Success)
                        {
                            this.Fail(_done.SocketError);
                            return;
                        }
                        // A partial send resends the rest of the same array. For example, Count
                        // 1000 with 600 sent gives SetBuffer(Offset + 600, 400).
                        int left = _done.Count - _done.BytesTransferred;
                        if (left > 0)
                        {
                            args.SetBuffer(_done.Offset + _done.BytesTransferred, left);
                        }
                        else
                        {
                            lock (this.q_sendQueue)
                            {
                                // The head leaves the queue only now that it is fully sent.
                                // Clearing b_sending under the same lock Send uses means that,
                                // while open, a buffer queued meanwhile is never left waiting.
                                this.q_sendQueue.Dequeue();
                                if (this.q_sendQueue.Count == 0 || this.b_closed)
                                {
                                    this.b_sending = false;
                                    return;
                                }
                                byte[] next = this.q_sendQueue.Peek();
                                args.SetBuffer(next, 0, next.Length);
                            }
                        }
                    }
                    else
                    {
                        lock (this.q_sendQueue)
                        {
                            // Send has just queued a buffer and set b_sending, so the queue is not
                            // empty here.
                            byte[] first = this.q_sendQueue.Peek();
                            args.SetBuffer(first, 0, first.Length);
                        }
                    }
                    // SendAsync returns false when it finished at once. args is then handled as
                    // the finished send on the next pass.
                    if (this.s_socket.SendAsync(args))
                    {
                        return;
                    }
                    _done = args;
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Fail(SocketError _error)
        {
            this.Raise(this.a_ErrorEvent, new SocketEventArgs(_error));
        }

        private void Raise(Action<SocketClient, SocketEventArgs> _event, SocketEventArgs _e)
        {
            if (_event != null && !this.b_closed)
            {
                _event(this, _e);
            }
        }
    }
}
