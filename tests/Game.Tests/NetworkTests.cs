using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NetClient;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class NetworkTests
{
    // The servers logged in to last, kept on the device, are listed by the web server among the
    // recent ones, and the one the player left last is shown again at the next start.
    [Fact]
    public void TheServerLoggedInToLastIsChosenAgainAtTheNextStart()
    {
        LocalSave.SetString("RecentLoginServer", "2,1");
        GameRun.Start();
        try
        {
            GameRun.Frames(600, () => GameRun.IsOpen("AnnouncementWin"));
            GameRun.Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
            GameRun.Frames(60, () => GameRun.IsOpen("ServerShowWin"));
            Assert.Equal("Local 2", GameRun.Find("ServerShowWin", "Go_ChooseServer/Go_ServerInfo/Txt_ServerName").GetComponent<Text>().text);
        }
        finally
        {
            GameRun.End();
        }
    }

    [Fact]
    public void APacketSplitAcrossTwoReadsIsReassembled()
    {
        ProtoSend request = new ProtoSend(OutCodes.GetServerTime, MessageType.Request, 0, null);
        byte[] reply = NetworkTests.Response(InCodes.GetServerTimeOk, request.Sid, "{\"_year\":2031}");
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                stream.ReadExactly(new byte[request.Pack().Length], 0, request.Pack().Length);
                stream.Write(reply, 0, 7);
                Thread.Sleep(200);
                stream.Write(reply, 7, reply.Length - 7);
                Thread.Sleep(500);
            }
            listener.Stop();
        }) { IsBackground = true }.Start();

        ProtoControler connection = NetworkTests.Connect(((IPEndPoint)listener.LocalEndpoint).Port, new byte[] { 0 });
        GetServerTimeOk time = new GetServerTimeOk();
        NetworkTests.Request(connection, request, InCodes.GetServerTimeOk).UnPack(time);
        connection.Disconnect();
        Assert.Equal(2031, time._year);
    }

    private static ProtoControler Connect(int _port, byte[] _dests)
    {
        ProtoControler connection = new ProtoControler(4096, 100);
        bool connected = false;
        connection.a_SocketConnectedEvent = _c => connected = true;
        connection.Connect("127.0.0.1", _port, _dests, true, true);
        NetworkTests.Pump(connection, () => connected);
        return connection;
    }

    /// <summary>
    /// Sends a request and dispatches until the reply of its sid arrives, as the session does
    /// once a frame.
    /// </summary>
    private static ProtoRecv Request(ProtoControler _connection, ProtoSend _request, InCodes _expected)
    {
        ProtoRecv reply = null;
        _connection.a_ProtoRecvEvent = _r => reply = _r.Sid == _request.Sid ? _r : reply;
        _connection.Send(_request.Pack(), _request.Dest);
        NetworkTests.Pump(_connection, () => reply != null);
        Assert.Equal(_expected, reply.InCode);
        Assert.Equal(MessageType.Response, reply.MsgType);
        return reply;
    }

    private static void Pump(ProtoControler _connection, Func<bool> _done)
    {
        DateTime deadline = DateTime.Now.AddSeconds(10);
        while (!_done() && DateTime.Now < deadline)
        {
            _connection.DispatchMsg();
            Thread.Sleep(5);
        }
        Assert.True(_done());
    }

    /// <summary>
    /// A response as the wire carries it: body size, code and sid in 4 bytes each, no receiver.
    /// </summary>
    private static byte[] Response(InCodes _code, uint _sid, string _json)
    {
        byte[] body = Encoding.UTF8.GetBytes(_json);
        MemoryStream packet = new MemoryStream();
        packet.Write(new byte[] { 0xF3, 3 }, 0, 2);
        foreach (uint value in new uint[] { (uint)body.Length, (uint)_code, _sid })
        {
            packet.Write(BitConverter.GetBytes(value), 0, 4);
        }
        packet.Write(body, 0, body.Length);
        return packet.ToArray();
    }

    // A free port whose next one, where the stand-in answers web requests, is free too.
    internal static int FreePort()
    {
        while (true)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            TcpListener next = new TcpListener(IPAddress.Loopback, port + 1);
            try
            {
                next.Start();
                next.Stop();
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }
}
