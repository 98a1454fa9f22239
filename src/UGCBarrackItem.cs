/*
 * Barrack position whose stationed hero id is reactive and starts at 0 for none, so subscribers
 * see each change.
 */
using UniRx;

/// <summary>
/// 营地中的兵营位，可以驻守一名英雄(0为没有)。
/// </summary>
public class UGCBarrackItem : UGCBuildingPositionInfo
{
    public ReactiveProperty<int> mStationHeroId = new ReactiveProperty<int>(0);

    public UGCBarrackItem(int _posId) : base(_posId)
    {
    }
}
