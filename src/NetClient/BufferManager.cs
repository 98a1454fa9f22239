/*
 * Hands out equal, fixed-size slices of one large byte array to SocketAsyncEventArgs objects, so
 * that many socket operations share a single allocation. InitBuffer must run before SetBuffer.
 * SetBuffer first reuses offsets returned by FreeBuffer and then advances a cursor through unused
 * space.
 */
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// Buffermanager类。用来管理字节缓冲区，用与socket的操作
    /// </summary>
    public class BufferManager
    {
        int i_totalBytes; //字节缓冲区总大小
        int i_bufferSize; //字节缓冲区大小
        byte[] a_buffer; //字节缓冲区
        /// <summary>
        /// Offsets of slices returned by FreeBuffer, reused last-in first-out.
        /// </summary>
        Stack<int> s_freeIndexPool; //空闲索引池
        /// <summary>
        /// Start offset of the next never-issued slice.
        /// </summary>
        int i_currentIndex; //总缓冲区的index

        /// <summary>
        /// Buffermanager初始化
        /// </summary>
        /// <param name="_totalBytes">字节缓冲区总大小</param>
        /// <param name="_bufferSize">字节缓冲区大小</param>
        public BufferManager(int _totalBytes, int _bufferSize)
        {
            this.i_totalBytes = _totalBytes;
            this.i_bufferSize = _bufferSize;
            this.s_freeIndexPool = new Stack<int>();
            this.i_currentIndex = 0;
        }

        /// <summary>
        /// 缓冲区初始化
        /// </summary>
        public void InitBuffer()
        {
            this.a_buffer = new byte[this.i_totalBytes];
            // The array is replaced, so offsets saved from an earlier array are dropped.
            this.s_freeIndexPool.Clear();
            this.i_currentIndex = 0;
        }

        /// <summary>
        /// 设置 e 的缓冲区
        /// </summary>
        /// <param name="_args"></param>
        /// <returns></returns>
        public bool SetBuffer(SocketAsyncEventArgs _args)
        {
            if (this.s_freeIndexPool.Count > 0) //如果有空闲的索引
                _args.SetBuffer(this.a_buffer, this.s_freeIndexPool.Pop(), this.i_bufferSize);
            else //如果没有了
            {
                // Example: with a total of 1024 and a size of 256, offsets 0, 256, 512 and 768 are
                // issued; at 1024, 768 < 1024 returns false. If the size doesn't divide the total,
                // the leftover tail is never issued.
                if ((this.i_totalBytes - this.i_bufferSize) < this.i_currentIndex) return false;
                _args.SetBuffer(this.a_buffer, this.i_currentIndex, this.i_bufferSize);
                this.i_currentIndex += this.i_bufferSize;
            }
            return true;
        }

        /// <summary>
        /// 释放缓冲区，加入到空闲的堆栈中
        /// </summary>
        /// <param name="_args"></param>
        public void FreeBuffer(SocketAsyncEventArgs _args)
        {
            // The offset must be read before the SetBuffer call below resets it to 0.
            this.s_freeIndexPool.Push(_args.Offset);
            _args.SetBuffer(null, 0, 0);
        }
    }
}
