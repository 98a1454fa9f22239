/// <summary>
/// A challenge's difficulty. Normal and Elite keep the values of NormalOrElite, which is cast to
/// this type.
/// </summary>
public enum ChapterLevelType
{
    Story = 0,
    Normal = 1,
    Elite = 2,
    Nightmare = 3,
}
