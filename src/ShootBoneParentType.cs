/// <summary>
/// Zero-based choice between Model and Effect, with Model as the default.
/// </summary>
public enum ShootBoneParentType
{
    Model,
    Effect
}
