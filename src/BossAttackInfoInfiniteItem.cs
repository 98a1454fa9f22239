/// <summary>
/// A recycled row of the boss raid overview list; it takes its boss from the list's window.
/// </summary>
public class BossAttackInfoInfiniteItem : InfiniteItem
{
    protected BossInvadeInfoScrollView bossInvadeInfoScrollView
    {
        get { return scrollRect as BossInvadeInfoScrollView; }
    }
}
