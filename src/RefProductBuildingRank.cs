/// <summary>
/// Config rows keyed by ID with an item id and four production values. GetRefData looks one up, and
/// on a miss logs an error and returns a new all-zero instance.
/// </summary>
public class RefProductBuildingRank : CatConfigDataBase<RefProductBuildingRank>
{
    [PrimaryKey]
    public int ID;
    public int ItemId;
    public int production_1;
    public int production_2;
    public int production_3;
    public int production_4;

    public static RefProductBuildingRank GetRefData(int id)
    {
        RefProductBuildingRank ret = null;
        ret = RefProductBuildingRank.GetDataByKey(id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefProductBuildingInfo doesn't exist key : {0}", id));
            ret = new RefProductBuildingRank();
        }

        return ret;
    }
}
