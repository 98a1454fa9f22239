/// <summary>
/// A recycled row of the boss raid damage rank list; it takes its data from the rank list.
/// </summary>
public class BossAttackRankInfiniteItem : InfiniteItem
{
    protected BossInvadeRankScrollView bossInvadeRankScrollView
    {
        get { return scrollRect as BossInvadeRankScrollView; }
    }
}
