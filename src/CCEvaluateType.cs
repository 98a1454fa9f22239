/// <summary>
/// The combo counter's rank: stage i of the combo count table is rank i + 1, Smokin is past the
/// last stage. The names are the animator trigger prefixes.
/// </summary>
public enum CCEvaluateType
{
    None,
    Nice,
    Cool,
    Great,
    Awesome,
    Smokin,
}
