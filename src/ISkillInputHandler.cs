/// <summary>
/// Marks an animator state in which the actor may take skill input.
/// </summary>
public interface ISkillInputHandler
{
}
