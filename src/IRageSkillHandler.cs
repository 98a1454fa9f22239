/// <summary>
/// Input handler that takes a rage skill index and returns a bool.
/// </summary>
public interface IRageSkillHandler : ICatGameInputHandler
{
    bool OnRageSkillInput(int _index);
}
