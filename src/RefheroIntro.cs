/*
 * Holds hero introduction text and icons keyed by actorID. GetRefData logs an error and returns
 * null on a missing id, so callers must null-check.
 */
using System.Collections.Generic;

public class RefheroIntro : CatConfigDataBase<RefheroIntro>
{
    [PrimaryKey]
    public int actorID;
    public string NameDes;
    public string heroClass;
    public List<int> heroStyle = new List<int>();
    public string actorRange;
    public string heroDes;
    public string heroClassIcon;
    public string heroClassBg;

    public static RefheroIntro GetRefData(int _id)
    {
        RefheroIntro returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefheroIntro doesn't exist key : {0}", _id));
        }
        return returnData;
    }
}
