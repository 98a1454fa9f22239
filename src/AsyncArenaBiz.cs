/*
 * Copies the rank and the Vigour currency into reactive properties on construction so UI can
 * subscribe to them. The rank stays current through the data source's change callback, while this
 * class sets mVigorCount only in the constructor. A sweep request passes straight through to the
 * arena data.
 */
using UniRx;

/// <summary>
/// 竞技场对手列表一行用到的数据：自己的排名、体力，以及扫荡
/// </summary>
public class AsyncArenaBiz : CatBizBase
{
    public ReactiveProperty<int> mMyRank = new ReactiveProperty<int>();
    public ReactiveProperty<int> mVigorCount = new ReactiveProperty<int>();

    private IAsyncArenaData iAsyncArenaData;
    private ICurrencyData iCurrencyData;

    public AsyncArenaBiz(IAsyncArenaData _iAsyncArenaData, ICurrencyData _iCurrencyData)
    {
        iAsyncArenaData = _iAsyncArenaData;
        iCurrencyData = _iCurrencyData;
        mMyRank.Value = iAsyncArenaData.GetMyRank();
        mVigorCount.Value = iCurrencyData.GetCurrency(ItemType.Vigour);
        iAsyncArenaData.SubscribeMyRankChange(OnMyRankChange);
    }

    private void OnMyRankChange()
    {
        mMyRank.Value = iAsyncArenaData.GetMyRank();
    }

    /// <summary>
    /// 扫荡排名比自己低的对手，扫荡结果由竞技场数据推送
    /// </summary>
    public void DoAsyncArenaSwipe(int _rank, int _swipeTimes)
    {
        iAsyncArenaData.DoAsyncArenaSwipe(_rank, _swipeTimes);
    }
}
