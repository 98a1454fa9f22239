/*
 * Holds combo halo rows, each with a list of affected property types, one value, a sort
 * requirement string and a description, looked up by ComboHaloID.
 */
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 连携光环特效  refcombohalo.json
/// </summary>
public class RefComboHalo : CatConfigDataBase<RefComboHalo>
{
    // public fields
    [PrimaryKey]
    public int ComboHaloID;                                 // 连携光环ID
    public List<ActorPropertyType> ComboHaloEffect;               // 影响属性
    public int Value;                                             // 效果值
    public string HaloHeroSort;                           // 顺位及队伍要求
    public string ComboHaloEffectDes;                     // 效果说明

    public static RefComboHalo GetRefData(int _id)
    {
        RefComboHalo refData = null;
        refData = CatConfigDataBase<RefComboHalo>.GetDataByKey(_id);
        // A missing ID is logged, and the default row returned has a null ComboHaloEffect list and
        // a Value of 0.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefComboHalo doesn't exist key : {0}", _id));
            refData = new RefComboHalo();
        }

        return refData;
    }
}
