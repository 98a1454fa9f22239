/*
 * Guide rows keyed by level, each listing the GuideType values tied to that level.
 */
using System.Collections.Generic;

public class RefGuideLimit : CatConfigDataBase<RefGuideLimit>
{
    [PrimaryKey]
    public int Level;
    public List<GuideType> GuideList;

    public static RefGuideLimit GetRefData(int _id)
    {
        RefGuideLimit k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            // A missing level is only a warning, and the returned empty row has a null GuideList.
            CatDebugger.LogWarning(string.Format("RefGuideLimit doesn't exist key : {0}", _id));
            k_ret = new RefGuideLimit();
        }

        return k_ret;
    }
}
