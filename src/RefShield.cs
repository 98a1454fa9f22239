/*
 * Shield config rows keyed by id, covering type, group, duration, the source of the shield's life,
 * and growth lists. GetRefData logs a miss and returns a new instance with zero values and null
 * lists, and GetEnumerator walks every row through the base table.
 */
using System.Collections.Generic;

public class RefShield : CatConfigDataBase<RefShield>
{
    [PrimaryKey]
    public int id;
    public ShieldType type;
    public int group;
    public float duration;
    public LifeFrom lifeFrom;
    public ShieldLifeBase lifeBase;
    public int valPer;
    public int val;
    public int effectId; //加了buff上的特效
    public int BindingType;
    public string hitedEffectString;
    public int damagePer;
    public int range;
    public float reduceLifeToRage;
    public int disappearIncreaseRage;
    public List<int> valGrowth;
    public List<int> valPerGrowth;
    public List<int> timeGrowth;

    public static RefShield GetRefData(int _id)
    {
        RefShield ret = null;
        ret = RefShield.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefShield doesn't exist key : {0}", _id));
            ret = new RefShield();
        }

        return ret;
    }

    public static IEnumerator<RefShield> GetEnumerator()
    {
        return RefShield.GetEnumeratorT();
    }
}
