/// <summary>
/// 符文碎片数据
/// </summary>
public class RefRuneShard : CatConfigDataBase<RefRuneShard>
{
    [PrimaryKey]
    public int ItemID;

    /// <summary>
    /// Holds only the item id. A miss is logged and a new instance with ItemID 0 is returned, so a
    /// non-null result does not show that the row exists.
    /// </summary>
    public static RefRuneShard GetRefData(int _id)
    {
        RefRuneShard ret = null;
        ret = RefRuneShard.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RuneShard doesn't exist key : {0}", _id));
            ret = new RefRuneShard();
        }
        return ret;
    }
}
