/// <summary>
/// The strength of a hit's camera shake when it names no shake clip.
/// </summary>
public enum CameraShakeType
{
    None,
    S,
    M,
    L,
}
