/// <summary>
/// Items a dungeon drops on the ground, by their item id.
/// </summary>
public enum EDropItemType
{
    BigGold = 2,
}
