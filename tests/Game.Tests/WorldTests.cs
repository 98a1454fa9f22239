using System;
using System.IO;
using System.Linq;
using Xunit;

// The jobs that take the player into the world, through the login against the server stand-in.
[Collection("PlayerLoop")]
public class WorldTests
{
    // From the start into the city and its main window: every general key, text and table row the
    // login, the world entry and the city read is shipped, so none is logged missing, and nothing
    // throws: the team's power counts up and flies to the head icon, and its panel goes. An id of
    // 0 is the code's none (no chapter chosen yet, no head icon set) and has no row.
    [Fact]
    public void TheStartIntoTheCityFindsEveryKeyTextAndRowItReadsAndThrowsNothing()
    {
        TextWriter console = Console.Out;
        TextWriter errors = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
            Assert.True(GameRun.IsOpen("PowerChangeWin"));
            GameRun.Frames(180, () => !GameRun.Find("PowerChangeWin", "Go_Power").gameObject.activeSelf);
            Assert.False(GameRun.Find("PowerChangeWin", "Go_Power").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
            Console.SetOut(console);
            Console.SetError(errors);
        }
        string[] missing = log.ToString().Split('\n')
            .Where(_line => _line.Contains("not find key") || _line.Contains("doesn't exist key") || _line.Contains("语言表找不到") || _line.Contains("Exception"))
            .Where(_line => !_line.TrimEnd().EndsWith("key : 0"))
            .ToArray();
        Assert.Empty(missing);
    }
}
