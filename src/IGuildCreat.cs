/// <summary>
/// Creates a guild from a name and a byte icon; the callback gets an int and a bool.
/// </summary>
public interface IGuildCreat
{
    void RequestGuildCreate(string _name, byte _icon, System.Action<int, bool> _callBack);
}
