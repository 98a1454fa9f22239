/*
 * Holds a shop's refresh countdown in seconds and today's refresh count.
 */
using UniRx;

public class ShopRefreshData
{
    public ReactiveProperty<int> mNextRefreshLeftTime = new ReactiveProperty<int>(0); //距离下次刷新时间 单位 ： 秒

    public ReactiveProperty<int> mRefreshTimes = new ReactiveProperty<int>(0); //今日已刷新次数
}
