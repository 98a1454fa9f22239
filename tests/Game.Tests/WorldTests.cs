using System;
using System.IO;
using System.Linq;
using Xunit;

// The jobs that take the player into the world, through the login against the server stand-in.
[Collection("World")]
public class WorldTests
{
    // From the start into the city and its main window: every general key, text and table row the
    // login, the world entry and the city read is shipped, so none is logged missing. An id of 0 is
    // the code's none (no chapter chosen yet, no head icon set) and has no row.
    [Fact]
    public void TheStartIntoTheCityFindsEveryKeyTextAndRowItReads()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
        }
        finally
        {
            GameRun.End();
            Console.SetOut(console);
        }
        string[] missing = log.ToString().Split('\n')
            .Where(_line => _line.Contains("not find key") || _line.Contains("doesn't exist key") || _line.Contains("语言表找不到"))
            .Where(_line => !_line.TrimEnd().EndsWith("key : 0"))
            .ToArray();
        Assert.Empty(missing);
    }
}
