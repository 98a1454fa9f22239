/*
 * Tracks recovery of the energy or vigour resource behind a shop good for a UI view. The
 * constructor picks the resource from the good's item type, subscribes to that resource's
 * time-left property, and loads its config offset and localized texts. Each tick updates mIsFull
 * and mRecoverLeftTime. OnDispose releases every subscription. For any other item type nothing is
 * subscribed and the text fields stay null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
public class ItemRecoverBiz:CatBizBase
{
    public CurrencyMgr mCurrencyMgr;
    public RefUniformItem mRefUniformItem;
    public int mRecoverOffset;
    public Good mGood;
    public bool mIsFull;
    public string mRecoverTips;
    public string mFullTips;
    public string mHasBuyDesc;
    public UnityEngine.EventSystems.PointerEventData mPointerEventData;
    public ReactiveProperty<int> mRecoverLeftTime=new ReactiveProperty<int>();
    protected List<IDisposable> subscribe = new List<IDisposable>();
    public ItemRecoverBiz(CurrencyMgr currencyMgr,Good good, UnityEngine.EventSystems.PointerEventData eventData)
    {
        mCurrencyMgr = currencyMgr;
        mGood = good;
        mRefUniformItem=RefUniformItem.GetRefdata(mGood.mItemId);
        mPointerEventData = eventData;

        // Only Energy and Vigour have cases. Any other type leaves mRecoverOffset at 0 and every
        // tip string at null.
        switch (mRefUniformItem.ItemType)
        {
            case ItemType.Energy:
                // A UniRx ReactiveProperty sends its current value to a new subscriber, so mIsFull
                // and mRecoverLeftTime are filled during construction.
                subscribe.Add(mCurrencyMgr.EnergyRecoverTimeLeft.Subscribe(x =>
                {
                    OnEnergyLeftTimeChange(x);
                }));
                mRecoverOffset = RefGeneral.GetIntValue("EnergyRecoverTimeOffset", 0);
                mRecoverTips = RefLanguage.GetLanguage("NextEnergyRecoverTime").Content;
                mFullTips = RefLanguage.GetLanguage("EnergyRecoverFull").Content;
                mHasBuyDesc = RefLanguage.GetLanguage("EnergyHasBuy").Content;
                subscribe.Add(Singleton<CurrencyMgr>.Instance.EnergyRecoverTimeLeft.Subscribe(x =>
                {
                    OnEnergyLeftTimeChange(x);
                }));
                break;
            case ItemType.Vigour:
                subscribe.Add(mCurrencyMgr.VigorRecoverTimeLeft.Subscribe(x =>
                {
                    OnVigorLeftTimeChange(x);
                }));
                mRecoverOffset = RefGeneral.GetIntValue("VigorRecoverTimeOffset", 0);
                mRecoverTips = RefLanguage.GetLanguage("NextVigorRecoverTime").Content;
                mFullTips = RefLanguage.GetLanguage("VigorRecoverFull").Content;
                mHasBuyDesc = RefLanguage.GetLanguage("VigorHasBuy").Content;
                subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorRecoverTimeLeft.Subscribe(x =>
                {
                    OnVigorLeftTimeChange(x);
                }));
                break;
        }
    }
    protected override void OnDispose()
    {
        // Disposes every stored subscription and then empties the list, so a second OnDispose
        // finds nothing left to dispose.
        for (int i=subscribe.Count-1;i>=0;i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    private void OnEnergyLeftTimeChange(int x)
    {
        // Each handler first checks the item type, so a callback for the other resource cannot
        // overwrite this view's values.
        if (mRefUniformItem.ItemType != ItemType.Energy)
        {
            return;
        }
        if (mCurrencyMgr.Energy.Value >= mCurrencyMgr.EnergyUpperLimit.Value)
        {
            mIsFull = true;
        }
        else
        {
            mIsFull = false;
        }
        // mIsFull is a plain field and is set before the reactive time value changes, so anything
        // reacting to mRecoverLeftTime already reads the current full state.
        mRecoverLeftTime.Value = x;
    }
    private void OnVigorLeftTimeChange(int x)
    {
        if (mRefUniformItem.ItemType != ItemType.Vigour )
        {
            return;
        }
        if (mCurrencyMgr.Vigor.Value >= mCurrencyMgr.VigorUpperLimit.Value)
        {
            mIsFull = true;
        }
        else
        {
            mIsFull = false;
        }
        mRecoverLeftTime.Value = x;
    }
}
