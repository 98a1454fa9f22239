/// <summary>
/// Combo input timing: HitBefore is zero and HitPost is one.
/// </summary>
public enum ComboInputState
{
    HitBefore,
    HitPost
}
