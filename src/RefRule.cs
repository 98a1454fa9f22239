/*
 * Rule rows keyed by ID, each with a list of rule key strings that is empty when constructed.
 * GetRefData logs a missing id and returns null rather than a default row.
 */
using System.Collections.Generic;

/// <summary>
/// 公式或规则表
/// </summary>
public class RefRule : CatConfigDataBase<RefRule>
{
    [PrimaryKey]
    public int ID;
    public List<string> RuleKey = new List<string>();

    public static RefRule GetRefData(int _id)
    {
        RefRule ret = null;
        ret = RefRule.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefRule doesn't exist key : {0}", _id));
        }
        return ret;
    }
}
