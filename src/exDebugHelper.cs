using System.Diagnostics;

/// <summary>
/// Times one stretch of work at a time and logs how long it took.
/// </summary>
public static class exDebugHelper
{
    private static string s_profileName;
    private static Stopwatch s_watch = new Stopwatch();

    public static void StartProfile(string _name)
    {
        s_profileName = _name;
        s_watch.Restart();
    }

    public static void EndProfile()
    {
        s_watch.Stop();
        CatDebugger.Log(string.Format("{0}: {1} ms", s_profileName, s_watch.ElapsedMilliseconds));
    }
}
