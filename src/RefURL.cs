/// <summary>
/// Holds URL strings under an integer key. GetRefData logs an error and returns null when the key
/// is missing, so callers must null-check the result.
/// </summary>
public class RefURL : CatConfigDataBase<RefURL>
{
    [PrimaryKey]
    public int id;
    public string copyRightURL;
    public string serviceURL;

    public static RefURL GetRefData(int _id)
    {
        RefURL returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefURL id为:{0}的数据不存在!", _id));
        }
        return returnData;
    }
}
