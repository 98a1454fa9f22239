/// <summary>
/// Maps an item id to an Exp value. GetRefData logs a miss and returns a new instance with both
/// fields zero.
/// </summary>
public class RefPyxExp : CatConfigDataBase<RefPyxExp>
{
    [PrimaryKey]
    public int ItemID;
    public int Exp;

    public static RefPyxExp GetRefData(int _id)
    {
        RefPyxExp ret = null;
        ret = RefPyxExp.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefPyxExp doesn't exist key : {0}", _id));
            ret = new RefPyxExp();
        }
        return ret;
    }
}
