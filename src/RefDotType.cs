/*
 * Holds damage-over-time type rows with timing, spread, stacking, icon and effect settings, looked
 * up by a DotType value with a logged fallback to a default row.
 */
using System;

/// <summary>
/// REF_DOT_TYPE  refdottype.json
/// </summary>
public class RefDotType : CatConfigDataBase<RefDotType>
{
    // public fields
    [PrimaryKey]
    public int Type;                        //持续伤害data类型id(主键)
    public DamageType DmgType;    //damage类型
    public int Delay;                       //持续伤害开始时间(毫秒)
    public int Interval;                    //持续伤害起跳间隔(毫秒)
    public int InfectRadius;                //扩散半径(像素)
    public int Times;                       //跳伤次数
    public int OverLaps;                    //持续伤害叠层
    public string IconId;                   //图标id
    public string DescriptionId;            //简介id
    public int DotEffectId;                 //effect参照id
    public EffectBindingType BindingType; //挂载类型

    public static RefDotType GetRefdata(DotType _dotType)
    {
        RefDotType refData = null;
        // The enum value is cast to its integer to form the key, so each DotType member maps to
        // the row whose Type equals its number.
        refData = CatConfigDataBase<RefDotType>.GetDataByKey((int)_dotType);
        if (refData == null)
        {
            // Formatting the enum prints its member name, or the bare number for a value with no
            // named member.
            CatDebugger.LogError(string.Format("RefDotType doesn't exist key : {0}", _dotType));
            refData = new RefDotType();
        }
        return refData;
    }
}
