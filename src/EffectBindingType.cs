/// <summary>
/// Effect anchors: Overhead is one and OnBody two, so a default of zero matches neither.
/// </summary>
public enum EffectBindingType
{
    Overhead = 1,
    OnBody = 2
}
