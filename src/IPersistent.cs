/// <summary>
/// Objects that expose one parameterless Init method.
/// </summary>
public interface IPersistent
{
    void Init();
}
