/// <summary>
/// Joins AI conditions with a logical AND at zero or OR at one.
/// </summary>
public enum EAIConditionType
{
    AND,
    OR,
}
