/*
 * Copies the tower model's two reactive flags into its own properties, which drive the sweep and
 * star-reward red points. The constructor looks up ITowerModel through PersistentMgr and
 * subscribes to both flags. When TowerBiz reports that the tower system is unlocked, it also
 * starts a star-reward query with no callback. OnDispose releases the two subscriptions.
 */
using System;
using UniRx;
public class TowerRedPointBiz : CatBizBase 
{
    private ITowerModel towerModel;

    private IDisposable towerSweepCheck;
    private IDisposable towerStarsRewardCheck;

    #region OutputInterface
    public ReactiveProperty<bool> TowerRedPointSweep { get; private set; }
    public ReactiveProperty<bool> TowerRedPointStarsReward { get; private set; }
    #endregion


    public TowerRedPointBiz()
    {
        this.TowerRedPointStarsReward = new ReactiveProperty<bool>(false);
        this.TowerRedPointSweep = new ReactiveProperty<bool>(false);

        // The model may be missing. In that case nothing is subscribed and both red points stay
        // false.
        towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
        if (towerModel != null)
        {
            // A UniRx ReactiveProperty sends its current value on subscribe, so the red points
            // start in step with the model.
            towerSweepCheck = towerModel.TowerSweepFlag.Subscribe(CheckTowerSweepFlagFlag);
            towerStarsRewardCheck = towerModel.TowerStarsRewardsFlag.Subscribe(CheckStarsRewardFlag);
        }

        if (towerModel != null && TowerBiz.TowerUnlock())//检测是否解锁了系统
        {
            // The model skips this query if the claimed rewards were already loaded.
            towerModel.TowerQueryStarRewards(null); 
        }
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        // The subscriptions are null if the model was missing when the biz was constructed.
        if (towerSweepCheck != null) towerSweepCheck.Dispose();
        if (towerStarsRewardCheck != null) towerStarsRewardCheck.Dispose();
    }

    private void CheckTowerSweepFlagFlag(bool _flag)
    {
        TowerRedPointSweep.Value = _flag;
    }

    private void CheckStarsRewardFlag(bool _flag)
    {
        TowerRedPointStarsReward.Value = _flag;
    }
}
