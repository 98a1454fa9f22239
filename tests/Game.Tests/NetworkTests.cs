extern alias gameserver;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using NetClient;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class NetworkTests
{
    // The game's login chain against the stand-in: an account with a role is logged in, bound
    // and enters the world, its data reaching the player's managers; then a shop request of the
    // game gets its reply and runs its handler.
    [Fact]
    public void TheLogicSessionLogsAnAccountInEntersTheWorldAndAShopRequestRunsItsHandler()
    {
        NetworkTests.StartToTheLogin(() =>
        {
            NetworkTests.Login("tester");
            NetworkTests.Frames(() => NetworkTests.s_built);
            Assert.True(NetworkTests.s_built);
            Assert.Equal("Aria", Singleton<CharacterMgr>.Instance.TeamName.Value);
            Assert.Equal(30, Singleton<CharacterMgr>.Instance.TeamLevel.Value);
            Assert.Equal(25000, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold));
            Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("WelComeWin"));

            bool? answered = null;
            Singleton<PersistentMgr>.Instance.GetInterface<IShopData>().RequestShopInfo(5, _ok => answered = _ok);
            NetworkTests.Frames(() => answered != null);
            Assert.True(answered);

            // Logged out as on a disconnect, the game is back at the login and logs in again.
            NetworkTests.ReLogin();
            Assert.Equal(GameStage.Login, Singleton<StageMgr>.Instance.GameScene);
            Assert.False(LogicSession.Instance.IsBuilt);
            NetworkTests.Login("tester");
            NetworkTests.Frames(() => NetworkTests.s_built);
            Assert.True(NetworkTests.s_built);
            Assert.Equal(30, Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        });
    }

    // An account without a role gets an empty role list: the game plays the novice stage instead
    // of entering the world; a random name is allocated, the role is made with the chosen hero
    // and the world is entered under that name.
    [Fact]
    public void ANewAccountPlaysTheNoviceStageThenCreatesItsRoleAndEntersTheWorld()
    {
        NetworkTests.StartToTheLogin(() =>
        {
            NetworkTests.Login("newcomer" + NetworkTests.FreePort());
            NetworkTests.Frames(() => Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice);
            Assert.Equal(EDungeonType.Novice, Singleton<DungeonMgr>.Instance.EDungeonType);
            Assert.False(NetworkTests.s_built);

            string name = null;
            NewbieGuideNameWin.Send_AllocplayerRoleName(1, (_ps, _pr) =>
            {
                AllocPlayerRoleNameOk allocated = new AllocPlayerRoleNameOk();
                _pr.UnPack(allocated);
                name = allocated._name;
            });
            NetworkTests.Frames(() => name != null);
            Assert.False(string.IsNullOrEmpty(name));

            LogicSession.Instance.CreatePlayerRole(11, 1, name, 1);
            NetworkTests.Frames(() => NetworkTests.s_built);
            Assert.True(NetworkTests.s_built);
            Assert.Equal(name, Singleton<CharacterMgr>.Instance.TeamName.Value);
        });
    }

    // The server logged in to last is chosen again at the next start, the web server listing it
    // among the recent ones; without one the recommended server is.
    [Fact]
    public void TheServerLoggedInToLastIsChosenAgainAtTheNextStart()
    {
        LocalSave.SetString("RecentLoginServer", "2,1");
        NetworkTests.StartToTheLogin(() => Assert.Equal("2", Singleton<LoginMgr>.Instance.selectedServer.id));
        LocalSave.SetString("RecentLoginServer", string.Empty);
        NetworkTests.StartToTheLogin(() => Assert.Equal("1", Singleton<LoginMgr>.Instance.selectedServer.id));
    }

    /// <summary>
    /// The start as the host does it, with the stand-in up, until the login stage has the server
    /// list; then _steps, and the game's objects and session go.
    /// </summary>
    internal static void StartToTheLogin(Action _steps)
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
        {
            root = Path.GetDirectoryName(root);
        }
        int port = NetworkTests.FreePort();
        string assets = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", Path.Combine(root, "Assets"));
        gameserver::GameServer.Server.Start(port, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));
        // The web addresses are read once a run: this start's requests go to this stand-in.
        string web = string.Format("http://127.0.0.1:{0}/", port + 1);
        Environment.SetEnvironmentVariable("GAME_WEB_URL", web);
        ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = web + "/Source/index";
        ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP = web + "/Source/index";
        int localAsset = PlayerPrefs.GetInt("Load_LocalAsset");
        PlayerPrefs.SetInt("Load_LocalAsset", 1);
        NetworkTests.s_port = port;
        Singleton<LoginMgr>.Instance.selectedServer = default(ServerStateData);
        EDungeonType dungeonType = Singleton<DungeonMgr>.Instance.EDungeonType;
        NetworkTests.s_built = false;
        try
        {
            new GameObject("Launch").AddComponent<Launch>();
            NetworkTests.Frames(() => Singleton<StageMgr>.Instance.GameScene == GameStage.Login && !Singleton<StageMgr>.Instance.IsLoading
                && Singleton<LoginMgr>.Instance.selectedServer.id != null);
            Assert.NotNull(Singleton<LoginMgr>.Instance.selectedServer.id);
            _steps();
        }
        finally
        {
            LogicSession.Instance.Destroy();
            NetworkTests.BackToTheLoginStage();
            // The effect pools keep objects under the roots that go now: the next start makes them anew.
            Singleton<LocalAssetMgr>.Instance.ClearAllEffect();
            // The player's items and models go with the player, as a new login starts them with no
            // hero current, and the kind of dungeon is the one before.
            HeroModule.BizHero.SetCurrentHero(0);
            Singleton<ItemManager>.Instance.UnInit();
            Singleton<ItemManager>.Instance.Initialize();
            if (NetworkTests.s_built)
            {
                Singleton<PersistentMgr>.Instance.Init();
                // The lists of cards, skills and traps the UGC model built from the tables at login
                // are built again by the next reader, which may bring tables of its own.
                foreach (Type table in new Type[] { typeof(RefUGCTrap), typeof(RefMosterCard), typeof(RefUGCGlobalSkill) })
                {
                    foreach (FieldInfo list in table.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                    {
                        list.SetValue(null, null);
                    }
                }
            }
            Singleton<DungeonMgr>.Instance.EDungeonType = dungeonType;
            foreach (Transform node in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (node != null && node.parent == null)
                {
                    UnityEngine.Object.DestroyImmediate(node.gameObject);
                }
            }
            Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", assets);
            PlayerPrefs.SetInt("Load_LocalAsset", localAsset);
        }
    }

    private static int s_port;
    // 会话创建完成（进入世界后）
    internal static bool s_built;

    // As LoginMgr builds the session once it has the server's address, and logs the account in.
    internal static void Login(string _account)
    {
        LogicSession.Instance.Destroy();
        NetworkTests.s_built = false;
        LogicSession.Instance.UnRegSessionBuiltEvent(NetworkTests.OnBuilt);
        LogicSession.Instance.RegSessionBuiltEvent(NetworkTests.OnBuilt);
        LogicSession.Instance.Build("127.0.0.1", NetworkTests.s_port.ToString(), () =>
            LogicSession.Instance.AccLogin(1, _account, "password"));
    }

    // A stage the world or the novice entry loads may stop half way (its scene is not described
    // yet): the login stage is loaded over it.
    private static void BackToTheLoginStage()
    {
        if (Singleton<StageMgr>.Instance.IsLoading)
        {
            Singleton<StageMgr>.Instance.LoadStage(GameStage.Login, "level_Login", null, true);
            NetworkTests.Frames(() => !Singleton<StageMgr>.Instance.IsLoading);
        }
    }

    // CatGame.ReLogin, until the login stage is loaded.
    private static void ReLogin()
    {
        NetworkTests.BackToTheLoginStage();
        SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
        NetworkTests.Frames(() => !Singleton<StageMgr>.Instance.IsLoading && Singleton<StageMgr>.Instance.GameScene == GameStage.Login);
    }

    private static void OnBuilt()
    {
        NetworkTests.s_built = true;
    }

    // Frames at the device's pace until _done, at most 20 seconds.
    internal static void Frames(Func<bool> _done)
    {
        DateTime deadline = DateTime.Now.AddSeconds(20);
        while (!_done() && DateTime.Now < deadline)
        {
            PlayerLoop.RunFrame();
            Thread.Sleep((int)(PlayerLoop.FrameTime * 1000));
        }
    }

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
