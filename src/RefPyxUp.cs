/*
 * Upgrade config rows keyed by quality and level. GetRefData logs a miss and returns a new
 * instance with zero ints and null lists.
 */
using System.Collections.Generic;

public class RefPyxUp : CatConfigDataBase<RefPyxUp>
{
    [PrimaryKey]
    public int id;
    public int Quality;
    public int UpGradeLvl;
    public int CostExp;
    public int Exp;
    public int Coefficient;
    public List<int> returnStoneId;
    public List<int> returnStoneNum;

    public static RefPyxUp GetRefData(int _quality,int _level)
    {
        RefPyxUp ret = null;

        // For example, quality 2 and level 15 give key 2015.
        int id = _quality * 1000+_level;

        ret = GetDataByKey(id);

        if(ret == null)
        {
            CatDebugger.LogError(string.Format("RefPyxUp doesn't exist key : {0}",id));
            ret = new RefPyxUp();
        }
        return ret;
    }
}
