/// <summary>
/// A command that acts on the one IMessage passed to Execute.
/// </summary>
public interface ICommand
{
    void Execute( IMessage message );
}
