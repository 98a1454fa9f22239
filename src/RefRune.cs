/*
 * Rune config rows keyed by item id: required level, attribute types with their values, material
 * costs with counts, and a gold cost. GetRefData logs a miss and returns a new instance with zero
 * numbers and null lists.
 */
using System.Collections.Generic;

public class RefRune : CatConfigDataBase<RefRune>
{
    [PrimaryKey]
    public int ItemID;
    public int NeedLevel;
    public List<ActorPropertyType> AttributeType;
    public List<int> AttributeValue;
    public List<int> CostMaterialList;
    public List<int> CostCountList;
    public int CostGold;

    public static RefRune GetRefData(int _id)
    {
        RefRune ret = null;
        ret = RefRune.GetDataByKey(_id);
        
        if(ret == null)
        {
            CatDebugger.LogError(string.Format("RefRune doesn't exist key : {0}", _id));
            ret = new RefRune();
        }
        return ret;
    }
}
