/// <summary>
/// Zero-based load modes, so ForceSync is 0 and the default.
/// </summary>
public enum StageAdditiveAssetLoadType
{
    ForceSync,
    LowendSync,
    Async
}
