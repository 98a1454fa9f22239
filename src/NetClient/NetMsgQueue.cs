/*
 * Hands NetMsgItem records from socket threads to the main thread through one locked queue. Every
 * method takes the same lock, so put, get and empty may run on different threads at once.
 */
using System.Collections.Generic;
using System.Net.Sockets;

namespace NetClient
{
    public class NetMsgItem
    {
        public NetMsgType Type;
        public ProtoRecv ProtoRecv;
        public SocketException Error;
    }

    /// <summary>
    /// Messages the socket threads put and the main thread takes, in order.
    /// </summary>
    public class NetMsgQueue
    {
        private Queue<NetMsgItem> q_items = new Queue<NetMsgItem>();

        public void put(NetMsgItem _item)
        {
            lock (this.q_items)
            {
                this.q_items.Enqueue(_item);
            }
        }

        public NetMsgItem get()
        {
            lock (this.q_items)
            {
                // Returns null when the queue is empty instead of throwing, so a reader can poll
                // until it gets null.
                return this.q_items.Count > 0 ? this.q_items.Dequeue() : null;
            }
        }

        public bool empty()
        {
            lock (this.q_items)
            {
                return this.q_items.Count == 0;
            }
        }
    }
}
