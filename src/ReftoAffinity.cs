/*
 * Holds lists of hero ids keyed by id. A missing key is logged through Unity's Debug.LogError and
 * returns null.
 */
using System.Collections.Generic;

public class ReftoAffinity : CatConfigDataBase<ReftoAffinity>
{
    [PrimaryKey]
    public int id;
    public List<int> heroList = new List<int>();

    public static ReftoAffinity GetRefData(int id)
    {
        ReftoAffinity returnData = null;
        returnData = GetDataByKey(id);
        if (returnData == null)
        {
            UnityEngine.Debug.LogError(string.Format("ReftoAffinity doesn't exist key : {0}", id));
        }
        return returnData;
    }
}
