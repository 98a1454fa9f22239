/*
 * Holds rows keyed by ID with activation cost, hero, base attribute and step effect lists. They
 * are read through a lookup that logs a missing ID and falls back to a default row, and a helper
 * reports the row count.
 */
using LitJson;
/// <summary>
/// 圣物  refcraftessence.json
/// </summary>
public class RefCraftEssence : CatConfigDataBase<RefCraftEssence>
{
    // public fields
    [PrimaryKey]
    public int ID;                                        // ID
    public string Name;                                   // 名称
    //英雄圣物
    public System.Collections.Generic.List<int> ActivateCostType;                 // 激活需要的类型
    public System.Collections.Generic.List<int> ActivateCostValue;                // 激活需要的数量
    public System.Collections.Generic.List<int> HeroList;                         // 使用的Hero
    public System.Collections.Generic.List<string> BaseAttributeType;             // 基础属性类型
    public System.Collections.Generic.List<int> BaseAttributeValue;               // 基础属性值
    public System.Collections.Generic.List<string> StepsEffectType;              // 阶级轨迹类型
    public System.Collections.Generic.List<int> StepsEffectValue;               // 阶级轨迹效果数值
    public System.Collections.Generic.List<string> StepsEffectDescription;      // 阶级轨迹效果描述  

    public static RefCraftEssence GetCraftEssence(int _id)
    {
        RefCraftEssence refData = null;
        refData = CatConfigDataBase<RefCraftEssence>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("no CraftEssence id -> {0}", _id));
            refData = new RefCraftEssence();
        }

        return refData;
    }

    /// <summary>
    /// Passes the base table's Count() through unchanged.
    /// </summary>
    public static int GetCount()
    {
        return CatConfigDataBase<RefCraftEssence>.Count();
    }
}
