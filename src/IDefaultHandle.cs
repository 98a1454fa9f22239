/// <summary>
/// Default handler whose only action opens the function list.
/// </summary>
public interface IDefaultHandle
{
    void OpenFunctionList();
}
