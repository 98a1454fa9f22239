/// <summary>
/// Experience table keyed by level giving ActorExp; a missing level is logged and yields an empty
/// row with ActorExp 0.
/// </summary>
public class RefExp : CatConfigDataBase<RefExp>
{
    [PrimaryKey]
    public int Level;
    public int ActorExp;

    public static RefExp GetRefData(int _id)
    {
        RefExp k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefExp doesn't exist key : {0}", _id));
            k_ret = new RefExp();
        }

        return k_ret;
    }
}
