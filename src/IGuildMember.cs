/// <summary>
/// Member requests, each with an Action&lt;bool&gt; callback: kick, appoint by int class, demise
/// the presidency, rename the four job titles, or exit.
/// </summary>
public interface IGuildMember
{
    void RequestKickMember(int _playerId, System.Action<bool> _callBack);
    void RequestAppointJob(int _playerId, int _class, System.Action<bool> _callBack);
    void RequestDemisePresident(int _targetPlayerId, System.Action<bool> _callBack);
    void RequestRenameJob(string _presidentName, string _vicePresidentName, string _eliteName, string _normalName, System.Action<bool> _callBack);
    void RequestExitGuild(System.Action<bool> _callBack);
}
