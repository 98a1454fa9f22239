/*
 * Holds the building slot being edited as a reactive value, set by StartEditCamp and cleared by
 * EndEditCamp. Every other action reads that value and does nothing when it is null, or, for the
 * hero actions, when the slot is not a barracks. Unequipping writes null into the slot's building,
 * and switching opens the trap or card list according to the slot's build type. Stationing and
 * withdrawing go through the map interface, which decides whether the change happens.
 */
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 营地编辑：选中一个建筑位后可以卸下、更换上面的建筑，兵营还可以驻守或撤下英雄。
/// </summary>
public class CampEditBiz : CatBizBase
{
    // 可以摆放陷阱的位置id
    public ReactiveProperty<List<int>> mActiveTrapPosList = new ReactiveProperty<List<int>>(new List<int>());
    // 当前编辑中的建筑位，没有为null
    public ReactiveProperty<UGCBuildingPositionInfo> mCurSelectedPosInfo = new ReactiveProperty<UGCBuildingPositionInfo>();

    /// <summary>
    /// Supplies the candidate heroes and performs the stationing; the slot's hero id is only
    /// updated after this interface accepts.
    /// </summary>
    private IUGCMapInterface mUGCMapData;

    public CampEditBiz(IUGCMapInterface _ugcMapData)
    {
        mUGCMapData = _ugcMapData;
    }

    public void StartEditCamp(UGCBuildingPositionInfo _posInfo)
    {
        mCurSelectedPosInfo.Value = _posInfo;
    }

    public void EndEditCamp()
    {
        mCurSelectedPosInfo.Value = null;
    }

    /// <summary>
    /// 卸下当前建筑位上的建筑
    /// </summary>
    public void UnEquipBuilding()
    {
        if (mCurSelectedPosInfo.Value != null)
        {
            // Writing null into the slot's reactive building marks the slot empty;
            // CampBattleModel.CommitCampChange later stores that as a slot with no building.
            mCurSelectedPosInfo.Value.mUGCBuildingData.Value = null;
        }
    }

    /// <summary>
    /// 打开对应的建筑列表更换当前建筑位上的建筑
    /// </summary>
    public void SwitchFrame()
    {
        UGCBuildingPositionInfo posInfo = mCurSelectedPosInfo.Value;
        if (posInfo == null)
        {
            return;
        }
        // Trap slots open the trap list, and every other build type opens the card list, each with
        // a new biz.
        if (posInfo.mBuildType == BuildType.trap)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingTrapWin", new UGCBuildingTrapBiz());
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingCardWin", new UGCBuildingCardBiz());
        }
    }

    public List<HeroModule.BoHeroInList> GetCandidateHeroList()
    {
        return mUGCMapData.GetUGCMapEditHandle().GetCandidateHeroList();
    }

    /// <summary>
    /// 让英雄驻守当前兵营，成功后关闭候选窗口
    /// </summary>
    public void StationHero(int _heroId)
    {
        // The as cast yields null for any non-barracks slot, and the method then returns without
        // doing anything.
        UGCBarrackItem barrack = mCurSelectedPosInfo.Value as UGCBarrackItem;
        if (barrack == null)
        {
            return;
        }
        // The slot's hero id is set only inside the callback the interface invokes, while the
        // candidate window closes as soon as StationHero returns true.
        if (mUGCMapData.StationHero(barrack.mPosId, _heroId, x => { barrack.mStationHeroId.Value = _heroId; }))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("UGCCandidateWin", true);
        }
    }

    public void CancelStationHero()
    {
        UGCBarrackItem barrack = mCurSelectedPosInfo.Value as UGCBarrackItem;
        if (barrack != null && mUGCMapData.UnStationHero(barrack.mPosId))
        {
            // The hero id is cleared to 0 only after the interface accepts the withdrawal; on
            // refusal the slot keeps its hero.
            barrack.mStationHeroId.Value = 0;
        }
    }
}
