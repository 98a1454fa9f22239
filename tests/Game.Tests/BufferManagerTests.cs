/*
 * Checks that a BufferManager with 1024 bytes in 256-byte slices hands out four slices at offsets
 * 0, 256, 512 and 768, refuses a fifth, and reuses a freed offset.
 */
using System.Net.Sockets;
using NetClient;
using Xunit;

public class BufferManagerTests
{
    [Fact]
    public void SetBufferHandsOutSlicesUntilFullAndReusesFreedOnes()
    {
        BufferManager manager = new BufferManager(1024, 256);
        manager.InitBuffer();
        SocketAsyncEventArgs[] args = new SocketAsyncEventArgs[5];
        for (int i = 0; i < 4; i++)
        {
            args[i] = new SocketAsyncEventArgs();
            Assert.True(manager.SetBuffer(args[i]));
            Assert.Equal(i * 256, args[i].Offset);
        }
        args[4] = new SocketAsyncEventArgs();
        Assert.False(manager.SetBuffer(args[4]));

        // Freeing the slice at offset 256 lets the retry on args[4] succeed with exactly that
        // offset.
        manager.FreeBuffer(args[1]);
        Assert.True(manager.SetBuffer(args[4]));
        Assert.Equal(256, args[4].Offset);
    }
}
