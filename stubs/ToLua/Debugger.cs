// Stand-in for tolua's Debugger: the switch for tolua's own log lines.
public static class Debugger
{
    public static bool useLog = true;
}
