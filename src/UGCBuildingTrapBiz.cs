/// <summary>
/// Loads UGC traps once, at construction, and exposes them as lists. The constructor takes the
/// BoUGCItem for BoUGCItemType.ME and splits its traps into active and inactive lists. It drops
/// inactive traps whose ref data id exceeds 9999, iterating backward so RemoveAt skips nothing,
/// while active traps stay unfiltered. The properties return the stored lists directly.
/// </summary>
public class UGCBuildingTrapBiz : CatBizBase
{
    public UniRx.ReactiveProperty<UGCItem> CurItemCard { get; set; }
    private IUGCMapInterface iUGCMapData;
    private System.Collections.Generic.List<UGCItemTrap> allActiveCard;
    private System.Collections.Generic.List<UGCItemTrap> notActivatedCard;
    BoUGCItem mBoUGCItem;
    public System.Collections.Generic.List<UGCItemTrap> UgcallActiveCard
    {
        get { return allActiveCard; }
    }
    public System.Collections.Generic.List<UGCItemTrap> UgcnotActivatedCard
    {
        get { return notActivatedCard; }
    }
    public BoUGCItem GetBoUGCItem
    {
        get { return mBoUGCItem; }
    }

    public UGCBuildingTrapBiz()
    {
        CurItemCard = new UniRx.ReactiveProperty<UGCItem>();
        iUGCMapData = PersistentMgr.Instance.GetInterface<UGCMapModel>();
        mBoUGCItem = iUGCMapData.GetBoUGCItem(BoUGCItemType.ME);
        allActiveCard = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        notActivatedCard = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyInActive);

        for (int i = notActivatedCard.Count - 1; i >= 0; i--)
        {
            if (notActivatedCard[i].GetRefDataId() > 9999)
            {
                notActivatedCard.RemoveAt(i);
            }
        }
    }
}
