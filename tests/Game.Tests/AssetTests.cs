extern alias gameserver;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class AssetTests
{
    // Session hands a protocol that no C# handler takes to Lua as AppFacade.SendMessageCommand("NetMessage", code, body).
    [Fact]
    public void AProtocolWithoutACSharpHandlerReachesTheLuaFunctionOfTheChunk()
    {
        AppFacade.Instance.StartUp();
        LuaHelper.GetLuaManager().DoString(@"
            received = nil
            NetMessage = { OnMessage = function(code, body) received = code .. ':' .. body end }");

        AppFacade.Instance.SendMessageCommand(NotiConst.NET_MESSAGE, "11050", "body");

        Assert.Equal("11050:body", LuaHelper.GetLuaManager().State.DoString<string>("return received"));
    }

    // The back key closes a Lua panel only when its Lua table says it handled it.
    [Fact]
    public void APanelsLuaBehaviourAnswersTheBackKeyWithItsLuaTable()
    {
        AppFacade.Instance.StartUp();
        LuaHelper.GetLuaManager().DoString("ShopPanel = { OnEscapeClick = function() return true end }");
        GameObject shop = new GameObject("ShopPanel(Clone)");
        GameObject bag = new GameObject("BagPanel(Clone)");

        Assert.True(shop.AddComponent<LuaBehaviour>().OnEscapeClick());
        Assert.False(bag.AddComponent<LuaBehaviour>().OnEscapeClick());
    }

    // A battle switch of the same track only moves its parameter; StopMusic stops every track.
    [Fact]
    public void MusicPlaysUntilStoppedAndItsBattlePartKeepsTheTrack()
    {
        FMODBankManager sound = FMODBankManager.GetInstances();
        sound.PlayBank("event:/music/Explore_01@@battle@@0", true, -1f);
        sound.PlayBank("event:/music/Explore_01@@battle@@1", true, -1f);
        Assert.True(sound.IsPlaying("event:/music/Explore_01"));

        sound.StopBank(string.Empty, true);
        Assert.False(sound.IsPlaying("event:/music/Explore_01"));
    }

    // A changed bundle comes from the asset server as its 7z archive, is unpacked beside the others and opens.
    [Fact]
    public void AChangedBundleIsDownloadedUnpackedAndItsPrefabLoads()
    {
        string archive = LocalSave.GetLocalPath() + "ui/uitip_ver2.7z";
        string bundle = LocalSave.GetLocalPath() + "ui/uitip_ver2.unity3d";
        LocalSave.DeleteFile(bundle);
        RemoteFile download = new RemoteFile();
        using (HttpListener cdn = Serve(Path.Combine(Application.dataPath, "Cdn"), out string url))
        {
            IEnumerator fetch = download.DownloadRemoteFile(url + "ui/uitip_ver2.7z", archive);
            for (int i = 0; i < 300 && fetch.MoveNext(); i++)
                Thread.Sleep(10);
        }
        Assert.True(download.Done && !download.HaveError);

        Assert.True(ZipProxy.unzip(archive, bundle, null, null));
        GameObject tipWin = AssetBundle.CreateFromFile(bundle).Load("TipWin", typeof(GameObject)) as GameObject;
        Assert.Equal("Downloaded", tipWin.transform.Find("Txt_Tip").GetComponent<Text>().text);
    }

    // The web server's version list against the installed one: a bundle the server has at a
    // higher version replaces the installed one and is fetched from the server's asset address
    // under its versioned name; one installed at a higher version stays.
    [Fact]
    public void TheServersVersionListReplacesOnlyTheBundlesItHasNewer()
    {
        AssetTests.WithTheServersVersions(_port =>
        {
            RefAssetVersion changed = Singleton<RefAssetVersionMgr>.Instance.assetVersions["ui/uitip.7z"];
            Assert.Equal(2, changed.Version);
            Assert.Equal(string.Format("http://127.0.0.1:{0}/cdn/{1}/ui/uitip_ver2.7z", _port + 1, Unity.GetPlatFormName()), changed.GetUrl());
            Assert.EndsWith("ui/uitip_ver2.unity3d", changed.GetLoadUrl());
            Assert.Equal(3, Singleton<RefAssetVersionMgr>.Instance.assetVersions["ui/login.unity3d"].Version);
        });
    }

    // Started with assets read from bundles, the game asks the web server for the asset
    // versions and downloads and unpacks each priority's bundles that the server has newer
    // before it goes on to the tables.
    [Fact]
    public void TheStartDownloadsAndUnpacksTheBundlesTheServerHasNewer()
    {
        GameRun.Start();
        try
        {
            AssetTests.ReadingBundles(System.Environment.GetEnvironmentVariable("GAME_WEB_URL") + "Source/index", () =>
            {
                string bundle = LocalSave.GetLocalPath() + "ui/uitip_ver2.unity3d";
                LocalSave.DeleteFile(bundle);
                GameRun.Frames(600, () => Singleton<LocalAssetMgr>.Instance.Inited);
                Assert.True(File.Exists(bundle));
                GameObject tipWin = AssetBundle.CreateFromFile(bundle).Load("TipWin", typeof(GameObject)) as GameObject;
                Assert.Equal("Downloaded", tipWin.transform.Find("Txt_Tip").GetComponent<Text>().text);
            });
        }
        finally
        {
            GameRun.End();
        }
    }

    // Read from bundles, a table comes out of the refdata bundle that the version list names,
    // as the same file does from Assets/.
    [Fact]
    public void ATableLoadsFromItsBundleAsFromAssets()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
        {
            root = Path.GetDirectoryName(root);
        }
        string table = File.ReadAllText(Path.Combine(root, "Assets", "ExternalResources", "refdata", "music.txt"));
        string bundle = LocalSave.GetLocalPath() + "refdata.unity3d";
        using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.Open(bundle, System.IO.Compression.ZipArchiveMode.Create))
        using (StreamWriter entry = new StreamWriter(zip.CreateEntry("music.txt").Open()))
        {
            entry.Write(table);
        }
        RefAssetVersionMgr versions = Singleton<RefAssetVersionMgr>.Instance;
        versions.assetVersions["refdata.7z"] = Installed("refdata.unity3d", 1, 1);
        bool localAsset = DebugAsset.Load_LocalAsset;
        DebugAsset.Load_LocalAsset = false;
        try
        {
            TextAsset loaded = null;
            Singleton<LocalAssetMgr>.Instance.Load_RefData("music", _asset => loaded = _asset);
            for (int i = 0; i < 10 && loaded == null; i++)
            {
                PlayerLoop.RunFrame();
            }
            Assert.Equal(table, loaded.text);
        }
        finally
        {
            DebugAsset.Load_LocalAsset = localAsset;
            versions.assetVersions.Remove("refdata.7z");
            LocalSave.DeleteFile(bundle);
        }
    }

    // The asset version check of the start against a server stand-in, with bundles installed at
    // version 1 (the tip window, first priority) and 3 (the login, second); then _checks with the stand-in's port.
    static void WithTheServersVersions(System.Action<int> _checks)
    {
        int port = NetworkTests.FreePort();
        gameserver::GameServer.Server.Start(port, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));
        AssetTests.ReadingBundles(string.Format("http://127.0.0.1:{0}/Source/index", port + 1), () =>
        {
            Singleton<AssetVersionMgr>.Instance.RequestAssetVersion();
            for (int i = 0; i < 300 && !AssetVersionMgr.sIsProcessOK; i++)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(AssetVersionMgr.sIsDownloadOK && AssetVersionMgr.sIsProcessOK);
            _checks(port);
        });
    }

    // _run with assets read from bundles, the version request going to _versionUrl, and the tip
    // window's bundle installed at version 1 and the login's (present) at 3; the settings come back after.
    static void ReadingBundles(string _versionUrl, System.Action _run)
    {
        string web = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL;
        ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = _versionUrl;
        bool localAsset = DebugAsset.Load_LocalAsset;
        bool downloadAsset = DebugAsset.Use_DownloadAsset;
        string assetUrl = DebugAsset.Asset_Url;
        DebugAsset.Load_LocalAsset = false;
        DebugAsset.Use_DownloadAsset = true;
        RefAssetVersionMgr versions = Singleton<RefAssetVersionMgr>.Instance;
        versions.instalAssetVersions.Clear();
        versions.instalAssetVersions["ui/uitip.7z"] = Installed("ui/uitip.7z", 1, 1);
        versions.instalAssetVersions["ui/login.unity3d"] = Installed("ui/login.unity3d", 3, 2);
        LocalSave.SaveFile(LocalSave.GetLocalPath() + "ui/login.unity3d", new byte[0]);
        Singleton<AssetVersionMgr>.Instance.mAssetsDownloadCDNURLList.Clear();
        try
        {
            _run();
        }
        finally
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = web;
            DebugAsset.Load_LocalAsset = localAsset;
            DebugAsset.Use_DownloadAsset = downloadAsset;
            DebugAsset.Asset_Url = assetUrl;
            versions.instalAssetVersions.Clear();
            Singleton<AssetVersionMgr>.Instance.mAssetsDownloadCDNURLList.Clear();
        }
    }

    // An installed bundle as the install list gives it: loaded from the local folder by name.
    static RefAssetVersion Installed(string _path, int _version, int _priority)
    {
        RefAssetVersion installed = new RefAssetVersion { Path = _path, Version = _version, Priority = _priority };
        installed.SetLoadUrl(LocalSave.GetLocalPath() + _path);
        return installed;
    }

    // Serves the files of a folder on a free loopback port, as the asset server does.
    static HttpListener Serve(string _folder, out string _url)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(_url);
        server.Start();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try { context = server.GetContext(); } catch (HttpListenerException) { return; } catch (System.ObjectDisposedException) { return; }
                string file = Path.Combine(_folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                if (File.Exists(file))
                    context.Response.OutputStream.Write(File.ReadAllBytes(file));
                context.Response.Close();
            }
        });
        return server;
    }
}
