/*
 * Holds a smithy's equipment filter flags and builds the filtered, sorted equipment list. Callers
 * set the six flags through the setters and then call FiltrateHeroEquip. It gathers HeroEquipDict
 * values when IsSelectEquiped is true and EquipBackpackDict values when IsSelectUnEquiped is true.
 * It keeps items whose quality flag is on and sorts the result.
 */
using System.Collections.Generic;

public class SmithyBiz : CatBizBase
{
    public SmithyBiz(BuildingData _data, HeroEquip _equip = null)
    {
        Data = _data;
        // _equip defaults to null, so omitting it overwrites the field initializer's new HeroEquip
        // with null.
        SelectedHeroEquip = _equip;
    }

    public BuildingData Data { get; private set; }

    // 选中装备类型，默认设为选中
    public bool IsSelectEquiped = true;
    public bool IsSelectUnEquiped = true;

    // 选中装备品质，默认设为全品质都选中
    public bool IsSelectGreen = true;
    public bool IsSelectBlue = true;
    public bool IsSelectPurple = true;
    public bool IsSelectOrange = true;

    public HeroEquip SelectedHeroEquip = new HeroEquip();

    public void SetSelectEquiped(bool _value)
    {
        IsSelectEquiped = _value;
    }

    public void SetSelectUnEquiped(bool _value)
    {
        IsSelectUnEquiped = _value;
    }

    public void SetSelectGreen(bool _value)
    {
        IsSelectGreen = _value;
    }

    public void SetSelectBlue(bool _value)
    {
        IsSelectBlue = _value;
    }

    public void SetSelectPurple(bool _value)
    {
        IsSelectPurple = _value;
    }

    public void SetSelectOrange(bool _value)
    {
        IsSelectOrange = _value;
    }

    // 获取根据属性进行筛选后的英雄装备组
    public List<HeroEquip> FiltrateHeroEquip()
    {
        List<HeroEquip> tempEquipList = new List<HeroEquip>();
        // With both source flags false the list stays empty and the method returns an empty list.
        if (IsSelectEquiped)
        {
            tempEquipList.AddRange(ItemManager.Instance.HeroEquipDict.Values);
        }
        if (IsSelectUnEquiped)
        {
            tempEquipList.AddRange(ItemManager.Instance.EquipBackpackDict.Values);
        }

        List<HeroEquip> resultList = new List<HeroEquip>();
        QualityType qualityType = QualityType.Green;
        HeroEquip tempHeroEquip = null;
        for (int i = 0; i < tempEquipList.Count; i++)
        {
            tempHeroEquip = tempEquipList[i];
            qualityType = (QualityType)tempHeroEquip.Item.UniformRefdata.Quality;
            // Each item is tested against one quality at most, and a quality outside the four
            // listed values matches no branch, so that item is dropped whatever the flags say.
            if (qualityType == QualityType.Green && IsSelectGreen)
            {
                resultList.Add(tempHeroEquip);
            }
            else if (qualityType == QualityType.Blue && IsSelectBlue)
            {
                resultList.Add(tempHeroEquip);
            }
            else if (qualityType == QualityType.Purple && IsSelectPurple)
            {
                resultList.Add(tempHeroEquip);
            }
            else if (qualityType == QualityType.Orange && IsSelectOrange)
            {
                resultList.Add(tempHeroEquip);
            }
        }

        // 不同角色下的装备，会遵从优先级，品质>星级>强化等级>装备类型>ItemID>角色类型
        resultList.Sort((x, y) =>
        {
            // 品质：绿色 < 蓝色 < 紫色 < 橙色
            if (x.Item.UniformRefdata.Quality > y.Item.UniformRefdata.Quality) return -1;
            // Negative means x sorts first, so higher quality comes first. Ties fall through to
            // star level and then enchant level, also descending; for example, two equal-quality
            // items with StarLv 5 and 3 put the 5-star one first.
            if (x.Item.UniformRefdata.Quality < y.Item.UniformRefdata.Quality) return 1;

            // 星级
            if (x.StarLv.Value > y.StarLv.Value) return -1;
            if (x.StarLv.Value < y.StarLv.Value) return 1;

            // 强化
            if (x.EnchantLvl.Value > y.EnchantLvl.Value) return -1;
            if (x.EnchantLvl.Value < y.EnchantLvl.Value) return 1;

            // 基于装备类型，已装备>未装备
            if (x.IsEquiped && !y.IsEquiped) return -1;
            // On full ties so far, an item with IsEquiped true precedes one with it false.
            if (!x.IsEquiped && y.IsEquiped) return 1;

            // 基于ID进行排序，甚少几率出现，此情况为相同品质、星级、强化状态且装备类型相同的两个装备
            if (x.Item.UniformRefdata.ItemID > y.Item.UniformRefdata.ItemID) return -1;
            if (x.Item.UniformRefdata.ItemID < y.Item.UniformRefdata.ItemID) return 1;

            // Zero only when every key matches; List.Sort is not stable, so such items may end up
            // in either order.
            return 0;
        }
        );
        return resultList;
    }
}
