/// <summary>
/// 建筑修正 refbuildingcaredraw.json
/// </summary>
public class RefBuildingFix : CatConfigDataBase<RefBuildingFix>
{
    // public fields
    [PrimaryKey]
    public int BuildingId;
    /// <summary>
    /// Each row is keyed by building ID and carries three float factors, StrFix, DexFix and IntFix.
    /// </summary>
    public float StrFix;
    public float DexFix;
    public float IntFix;

    /// <summary>
    /// A missing building ID is logged and answered with a new instance whose three factors are all
    /// 0.
    /// </summary>
    public static RefBuildingFix GetRefData(int id)
    {
        RefBuildingFix refData = null;
        refData = CatConfigDataBase<RefBuildingFix>.GetDataByKey(id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingFix doesn't exist key : {0}", id));
            refData = new RefBuildingFix();
        }

        return refData;
    }
}
