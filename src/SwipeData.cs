/// <summary>
/// Order, win flag and bonuses of one result; a default instance has a null list.
/// </summary>
public struct SwipeData
{
    public int mOrder;
    public bool mIsWin;
    public System.Collections.Generic.List<AsyncArenaSwipeBonusData> mNormalBonusList;
    public AsyncArenaSwipeBonusData mSpecialBonus;
}
