using UniRx;

/// <summary>
/// What stands on a camp position: its build type, its class (the barrack or trap type in the
/// UGC tables), its number and its level.
/// </summary>
public class UGCBuildingData
{
    public BuildType mBuildType;
    public int mBuildingClass;
    public int mNum;
    public ReactiveProperty<int> mLevel;

    public UGCBuildingData(BuildType _buildType, int _buildingClass, int _num, int _level)
    {
        mBuildType = _buildType;
        mBuildingClass = _buildingClass;
        mNum = _num;
        mLevel = new ReactiveProperty<int>(_level);
    }
}
