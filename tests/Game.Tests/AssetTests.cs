extern alias gameserver;
using System;
using System.IO;
using System.Threading;
using LuaFramework;
using UnityEngine;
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

    // The web server's version list against the installed one: a bundle the server has and the
    // player has not is fetched from the server's asset address under its versioned name and
    // loaded from the local folder; one installed at a higher version stays.
    [Fact]
    public void TheServersVersionListReplacesOnlyTheBundlesItHasNewer()
    {
        int port = NetworkTests.FreePort();
        gameserver::GameServer.Server.Start(port, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));
        AssetTests.OnBundles(() =>
        {
            RefAssetVersionMgr versions = Singleton<RefAssetVersionMgr>.Instance;
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = string.Format("http://127.0.0.1:{0}/Source/index", port + 1);
            versions.instalAssetVersions.Clear();
            RefAssetVersion installed = new RefAssetVersion { Path = "refdata.7z", Version = 2, Priority = 1 };
            installed.SetLoadUrl(LocalSave.GetLocalPath() + "refdata_ver2.unity3d");
            versions.instalAssetVersions["refdata.7z"] = installed;
            try
            {
                Singleton<AssetVersionMgr>.Instance.RequestAssetVersion();
                for (int i = 0; i < 300 && !AssetVersionMgr.sIsProcessOK; i++)
                {
                    PlayerLoop.RunFrame();
                    Thread.Sleep(10);
                }
                Assert.True(AssetVersionMgr.sIsDownloadOK && AssetVersionMgr.sIsProcessOK);
                RefAssetVersion fetched = versions.assetVersions["lua.7z"];
                Assert.Equal(string.Format("http://127.0.0.1:{0}/cdn/{1}/lua_ver1.7z", port + 1, Unity.GetPlatFormName()), fetched.GetUrl());
                Assert.EndsWith("lua_ver1.unity3d", fetched.GetLoadUrl());
                Assert.Equal(2, versions.assetVersions["refdata.7z"].Version);
            }
            finally
            {
                versions.instalAssetVersions.Clear();
            }
        });
    }

    // _run with the device's asset settings: assets read from bundles, downloads on; the settings
    // and the version request's address come back after.
    internal static void OnBundles(System.Action _run)
    {
        string web = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL;
        bool localAsset = DebugAsset.Load_LocalAsset;
        bool downloadAsset = DebugAsset.Use_DownloadAsset;
        DebugAsset.Load_LocalAsset = false;
        DebugAsset.Use_DownloadAsset = true;
        try
        {
            _run();
        }
        finally
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = web;
            DebugAsset.Load_LocalAsset = localAsset;
            DebugAsset.Use_DownloadAsset = downloadAsset;
        }
    }
}
