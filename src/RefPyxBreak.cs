/*
 * Break config rows found by a key that combines quality and break level. On a miss GetRefData
 * logs the key and returns a new instance with zero ints and null lists.
 */
using System.Collections.Generic;

public class RefPyxBreak : CatConfigDataBase<RefPyxBreak>
{
    [PrimaryKey]
    public int id;
    public int quality;
    public int breakLv;
    public int teamLvNeed;
    public int costId;
    public int costNum;
    public int samePyxCost;
    public int coefficient;
    public List<int> returnStone;
    public List<int> returnStoneNum;

    public static RefPyxBreak GetRefData(int _quality, int _level)
    {
        int id = 0;
        // For example, quality 3 and level 5 give key 305.
        id = _quality * 100 + _level;

        RefPyxBreak ret = null;
        ret = RefPyxBreak.GetDataByKey(id);

        if(ret == null)
        {
            CatDebugger.LogError(string.Format("RefPyxBreak doesn't exist key : {0}", id));
            ret = new RefPyxBreak();
        }
        return ret;
    }
}
