using UniRx;

/// <summary>
/// 竞技场挑战准备：自己的排名、体力，以及扫荡
/// </summary>
public class AsyncArenaBiz : CatBizBase
{
    public ReactiveProperty<int> mMyRank = new ReactiveProperty<int>();
    public ReactiveProperty<int> mVigorCount = new ReactiveProperty<int>();

    private IAsyncArenaData mIAsyncArenaData;

    public AsyncArenaBiz(IAsyncArenaData _iAsyncArenaData)
    {
        mIAsyncArenaData = _iAsyncArenaData;
        mMyRank.Value = _iAsyncArenaData.GetMyRank();
        Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => mVigorCount.Value = x);
    }

    public void DoAsyncArenaSwipe(int _rank, int _swipeTimes)
    {
        mIAsyncArenaData.DoAsyncArenaSwipe(_rank, _swipeTimes);
    }
}
