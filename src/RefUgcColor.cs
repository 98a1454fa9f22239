/// <summary>
/// Holds attack and defence colour values per id. A missing id is logged and replaced by a blank
/// instance whose colours are zero, so callers never receive null.
/// </summary>
public class RefUgcColor : CatConfigDataBase<RefUgcColor>
{
    [PrimaryKey]
    public int id;
    public int AtkColor;
    public int DefColor;

    public static RefUgcColor GetRefData(int _id)
    {
        RefUgcColor returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefUgcColor doesn't exist key : {0}", _id));
            returnData = new RefUgcColor();
        }
        return returnData;
    }
}
