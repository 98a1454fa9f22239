using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class StartTests
{
    // What the host does: Launch wakes with the server stand-in up and shows the first screen; the
    // frames run until the login stage has opened its window and the first screen is gone.
    [Fact]
    public void LaunchRunsThroughTheFirstScreenAndCatGameToTheLoginWindow()
    {
        GameRun.Start();
        try
        {
            Assert.NotNull(GameObject.Find("FirstScreen(Clone)"));
            GameRun.Frames(600, () => GameRun.IsOpen("WelComeWin") && !Singleton<StageMgr>.Instance.IsLoading);

            Assert.True(GameRun.IsOpen("WelComeWin"));
            Assert.IsType<LoginStage>(Singleton<StageMgr>.Instance.Stage);
            Assert.Equal(GameStage.Login, Singleton<StageMgr>.Instance.GameScene);
            Assert.Null(GameObject.Find("FirstScreen(Clone)"));
            // The Lua framework started with the game: its state is up.
            Assert.NotNull(LuaFramework.LuaHelper.GetLuaManager().State);
        }
        finally
        {
            GameRun.End();
        }
    }
}
