/*
 * Refine table keyed by a composite of equipment quality, slot type and refine level. Rows carry
 * the exp needed, consumed items and exp gained, per-attribute coefficients that
 * RefEquip.GetBasePropertyValue multiplies into base values, a special attribute, and returned
 * materials.
 */
using System.Collections.Generic;

public class RefEqurefine : CatConfigDataBase<RefEqurefine>
{
    [PrimaryKey]
    public int                 id;
    public int                 type;                         // 装备类型
    public int                 upgradeLevel;                 // 等级
    public int                 refineExp        ;            // 升级所需经验
    public List<int>           costId           ;            // 消耗物品id
    public List<int>           costNum          ;            // 消耗物品数量
    public int                 getRefineExp;                 // 消耗后获得的经验值
    public List<float>         baseAttrCoefficient;                // baseAtr 的系数修正
    public ActorPropertyType       specialAttributeType;         // 特殊属性字段类型
    public int                 specialAttributeValue;        // 特殊属性值
    public List<int>           returnStone;                  // 回退材料
    public List<int>           returnStoneNum;               // 材料回退数量

    public static RefEqurefine GetRefData(int _quality, int _slotType, int _level)
    {
        int id = 0;
        // Example: quality 4, slot 2, level 15 gives 4215; slot must stay within 0..9 and level
        // within 0..99 for keys to stay distinct.
        id = _quality*1000 + _slotType*100 + _level;
        RefEqurefine k_ret = null;

        k_ret = GetDataByKey(id);

        // Unlike most lookups here, a miss is logged but no fallback is made, so null is returned.
        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefEqurefine doesn't exist key : {0}", id));
        }

        return k_ret;
    }
}
