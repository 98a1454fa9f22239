/// <summary>
/// Protection config rows keyed by item id, with a condition, a protection time and a price.
/// GetRefData logs a miss and returns a new instance with all fields zero.
/// </summary>
public class RefRobProtection : CatConfigDataBase<RefRobProtection>
{
    [PrimaryKey]
    public int ItemID;   
    public int condition;
    public int protectTime;
    public int price;

    public static RefRobProtection GetRefData(int _id)
    {
        RefRobProtection ret = null;
        ret = RefRobProtection.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefRobFragmentData doesn't exist key : {0}", _id));
            ret = new RefRobProtection();
        }
        return ret;
    }

}
