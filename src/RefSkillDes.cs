/*
 * Skill description rows keyed by id, linking a skillid and a language value to showParam strings
 * and showFormula ints. GetRefData logs a miss and returns a new instance with null lists.
 */
using System.Collections.Generic;

public class RefSkillDes : CatConfigDataBase<RefSkillDes>
{
    [PrimaryKey]
    public int id;
    public int skillid;
    public int language;
    public List<string> showParam;
    public List<int> showFormula;

    public static RefSkillDes GetRefData(int _id)
    {
        RefSkillDes ret = null;
        ret = RefSkillDes.GetDataByKey(_id);
        

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefSkillDes doesn't exist key : {0}", _id));
            ret = new RefSkillDes();
        }

        return ret;
    }
}
