/*
 * Property config rows keyed by Property. GetRefData fetches one, or on a miss logs an error and
 * returns a new instance with zero, false and null fields. GetCount and GetEnumerator pass through
 * to the base table for walking every row.
 */
using System.Collections.Generic;

public class RefProperties : CatConfigDataBase<RefProperties>
{
    [PrimaryKey]
    public int Property;
    public bool Visible;
    public int Type;
    public string Name;
    public float valueFix;
    public bool ifPer;

    public static RefProperties GetRefData(int _id)
    {
        RefProperties ret = null;
        ret = RefProperties.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefProperties doesn't exist key : {0}", _id));
            ret = new RefProperties();
        }
        return ret;
    }

    public static int GetCount()
    {
        return RefProperties.Count();
    }
    public static IEnumerator<RefProperties> GetEnumerator() 
    {
        return RefProperties.GetEnumeratorT();
    }
}
