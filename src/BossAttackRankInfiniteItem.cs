/// <summary>
/// 魔王入侵排行列表的循环行
/// </summary>
public class BossAttackRankInfiniteItem : InfiniteItem
{
    /// <summary>
    /// Null whenever the owning scroll rect is not a BossInvadeRankScrollView, because the as cast
    /// gives null on a failed cast.
    /// </summary>
    protected BossInvadeRankScrollView bossInvadeRankScrollView
    {
        get { return scrollRect as BossInvadeRankScrollView; }
    }
}
