/// <summary>
/// Loads UGC map items once, at construction, and exposes them as lists. The constructor takes the
/// BoUGCItem for BoUGCItemType.ME from the UGCMapModel interface. It splits that object's cards and
/// global skills into active and inactive lists. It then removes every inactive card whose ref data
/// id exceeds 9999, walking backward so each RemoveAt leaves the unvisited indices intact; active
/// cards and skills are kept unfiltered. The properties return the stored lists themselves, so
/// changing them changes this object's state. CurItemCard holds the selected item.
/// </summary>
public class UGCBuildingCardBiz : CatBizBase
{
    public UniRx.ReactiveProperty<UGCItem> CurItemCard { get; set; }
    private IUGCMapInterface iUGCMapData;
    private System.Collections.Generic.List<UGCItemCard> ActiveCard;
    private System.Collections.Generic.List<UGCItemCard> NotActivatedCard;//未激活的卡牌
    BoUGCItem mBoUGCItem;
    public System.Collections.Generic.List<UGCItemCard> UgcActiveCard
    {
        get { return ActiveCard; }
    }
    public System.Collections.Generic.List<UGCItemCard> UgcnotActiveCard
    {
        get { return NotActivatedCard; }
    }
    //==全局技能=====================
    private System.Collections.Generic.List<UGCItemGlobalSkill> ActiveSkill;
    private System.Collections.Generic.List<UGCItemGlobalSkill> NotActivatSkill;

    public System.Collections.Generic.List<UGCItemGlobalSkill> UgcActiveSkill
    {
        get { return ActiveSkill; }
    }
    public System.Collections.Generic.List<UGCItemGlobalSkill> UgcNotActivatSkill
    {
        get { return NotActivatSkill; }
    }
    public BoUGCItem GetBoUGCItem
    {
        get { return mBoUGCItem; }
    }

    public UGCBuildingCardBiz()
    {
        CurItemCard = new UniRx.ReactiveProperty<UGCItem>();
        iUGCMapData = PersistentMgr.Instance.GetInterface<UGCMapModel>();
        mBoUGCItem = iUGCMapData.GetBoUGCItem(BoUGCItemType.ME);
        ActiveCard = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        NotActivatedCard = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyInActive);
        for (int i = NotActivatedCard.Count - 1; i >= 0; i--)
        {
            if (NotActivatedCard[i].GetRefDataId() > 9999)
            {
                NotActivatedCard.RemoveAt(i);
            }
        }
        ActiveSkill = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        NotActivatSkill = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyInActive);
    }
}
