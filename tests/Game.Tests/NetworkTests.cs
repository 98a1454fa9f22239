extern alias gameserver;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NetClient;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void LogsInAndEntersTheWorldAgainstTheServerStandIn()
    {
        int port = NetworkTests.FreePort();
        gameserver::GameServer.Server.Start(port, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));

        ProtoControler login = NetworkTests.Connect(port, new byte[] { 0 });
        AccLoginOk accLoginOk = new AccLoginOk();
        NetworkTests.Request(login, new ProtoSend(OutCodes.AccLogin2, MessageType.Request, 0, new AccLogin2 { _acc_name = "tester" }), InCodes.AccLoginOk).UnPack(accLoginOk);
        login.Disconnect();
        Assert.Equal("tester", accLoginOk._lok._login_str);

        ProtoControler game = NetworkTests.Connect(accLoginOk._lok._port, new byte[] { 0, 109, 122 });
        PlayerRoleList roles = new PlayerRoleList();
        NetworkTests.Request(game, new ProtoSend(OutCodes.BindClient, MessageType.Request, 109, new BindClient { _login_str = accLoginOk._lok._login_str }), InCodes.PlayerRoleList).UnPack(roles);
        Assert.Single(roles._roles);
        NetworkTests.Request(game, new ProtoSend(OutCodes.EnterWorld, MessageType.Request, 109, new EnterWorld()), InCodes.OpOk);
        MyPlayerInfo player = new MyPlayerInfo();
        NetworkTests.Request(game, new ProtoSend(OutCodes.GetMyPlayerInfo, MessageType.Request, 122, new GetMyPlayerInfo()), InCodes.MyPlayerInfo).UnPack(player);
        Assert.Equal("Aria", player._name);
        Assert.Equal(2, player._hero_set.Count);
        Assert.NotNull(player._custom_pass_set._star_set);

        QueryShopInfoOk shop = new QueryShopInfoOk();
        NetworkTests.Request(game, new ProtoSend(OutCodes.QueryShopInfo, MessageType.Request, 122, new QueryShopInfo { _shop_id = 4 }), InCodes.QueryShopInfoOk).UnPack(shop);
        Assert.Empty(shop._racks[0]._goods);
        game.Disconnect();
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

    internal static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
