/// <summary>
/// A recycled row of the raid invitee list; it takes its player from the list's window.
/// </summary>
public class BossInvadeInviteInfiniteItem : InfiniteItem
{
    protected BossInvadeInviteScrollView bossInvadeInviteScrollView
    {
        get { return scrollRect as BossInvadeInviteScrollView; }
    }
}
