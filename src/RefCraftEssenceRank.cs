/*
 * Holds rank rows keyed by Rank with the attribute coefficient, step, level, experience values,
 * level-up and break costs, and a break flag. A lookup logs a missing key and returns a default
 * row.
 */
using System.Collections.Generic;

/// <summary>
/// 圣物阶级  refcraftessencerank.json
/// </summary>
public class RefCraftEssenceRank : CatConfigDataBase<RefCraftEssenceRank>
{
    // public fields
    [PrimaryKey]
    public int Rank;                                      // 圣物等阶
    public int BaseAttributeCoefficient;                  // 基础属性百分比
    public int Steps;                                     // 阶级
    public int Level;                                     // 等级
    public int NeedExp;                                   // 升到下一级所需经验
    public List<int> LvUpCostType;                        // 涨级消耗类型
    public List<int> LvUpCostValue;                       // 涨级消耗数值
    public int NormalExp;                                 // 普通升级
    public int CritExp;                                   // 大成功
    public bool NeedBreak;                                // 是否需要突破
    public List<int> BreakCostType;                       // 突破消耗类型
    public List<int> BreakCostValue;                      // 突破消耗数值

    /// <summary>
    /// The default row has NeedBreak false, every number at 0 and every cost list null, so a
    /// missing rank reads as needing nothing but its lists cannot be iterated.
    /// </summary>
    public static RefCraftEssenceRank GetRefData(int _id)
    {
        RefCraftEssenceRank refData = null;
        refData = CatConfigDataBase<RefCraftEssenceRank>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefCraftEssenceRank  doesn't exist key : {0}", _id));
            refData = new RefCraftEssenceRank();
        }

        return refData;
    }
}
