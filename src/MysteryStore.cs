/*
 * Building model for the mystery store. Its red point also lights up when the mystery shop has
 * been refreshed or offers a free item. Mysteryable is recomputed at construction, on each
 * mystery-shop refresh event and on each general-shop purchase reply, and the finalizer removes
 * both subscriptions.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 神秘商店.
/// </summary>
public class MysteryStore : UnStableBuilding
{
    public ReactiveProperty<bool> Mysteryable { get; private set; }

    private ShopModel shopModel;

    public MysteryStore(BuildingData _bData)
        : base(_bData)
    {
        Mysteryable = new ReactiveProperty<bool>(false);
        shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        MsgSender.RegisterMsg(SendType.GeneralShopBuyReturn, OnGeneralShopBuyReturn);

        CheckMysterStorable();

        shopModel.MysteryShopRefreshEvent += CheckMysterStorable;
    }

    ~MysteryStore()
    {
        shopModel.MysteryShopRefreshEvent -= CheckMysterStorable;
        MsgSender.UnregisterMsg(SendType.GeneralShopBuyReturn, OnGeneralShopBuyReturn);    
    }

    private void OnGeneralShopBuyReturn(params object[] _objs)
    {
        CheckMysterStorable();
    }

    private void CheckMysterStorable()
    {
        Mysteryable.Value = shopModel.GetIsMysteryRefresh() || shopModel.MysteryIsHaveFreeGood();
        redpointState.Value = isUnLocked && (upgradable.Value || Mysteryable.Value);
    }
}
