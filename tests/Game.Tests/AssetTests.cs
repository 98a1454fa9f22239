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
}
