/*
 * One building position. Its id and allowed build type are fixed at construction from the position
 * table, and the placed building is held reactive, null while the position is empty.
 */
using UniRx;

/// <summary>
/// 营地中的一个建筑位：位置id(RefPositionForUGC)、能放的建筑类型和当前放着的建筑(空位为null)。
/// </summary>
public class UGCBuildingPositionInfo
{
    public int mPosId;
    public BuildType mBuildType;
    public ReactiveProperty<UGCBuildingData> mUGCBuildingData = new ReactiveProperty<UGCBuildingData>();

    public UGCBuildingPositionInfo(int _posId)
    {
        mPosId = _posId;
        mBuildType = RefPositionForUGC.GetRefData(_posId).buildType;
    }
}
