/// <summary>
/// Registers command types by message name and views by lists of command names, then executes,
/// checks or removes them.
/// </summary>
public interface IController 
{
    void RegisterCommand( string messageName, System.Type commandType ); 
    void RegisterViewCommand( IView view, string[] commandNames );
    void ExecuteCommand( IMessage message );
    void RemoveCommand( string messageName );
    void RemoveViewCommand( IView view, string[] commandNames );
    bool HasCommand( string messageName );
}
