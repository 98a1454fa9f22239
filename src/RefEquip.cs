/*
 * Equipment definition rows keyed by item id, holding base, special and additional attribute
 * lists, gem slots, and set and salvage ids. GetBasePropertyValue computes one base attribute by
 * starting from its raw value and adding bonuses from RefEquUp, RefEqurefine, RefEquipUpgrade and
 * RefGlyphsUnlock for each level argument above zero. Other helpers resolve attribute display
 * names through RefProperties and random attribute details through RefEquipRandAttr.
 */
using System;
using System.Collections.Generic;

public class RefEquip : CatConfigDataBase<RefEquip>
{
    [PrimaryKey]
    public int ItemID;
    public string TypeName;
    public int Slot;
    public int MaxStarLevel;
    public int ClassRequirement;
    /// <summary>
    /// Each Type list is read in parallel with the matching Value list by index, for the base,
    /// special and additional pairs alike.
    /// </summary>
    public List<ActorPropertyType> BaseAttributeType;
    public List<int> BaseAttributeValue;
    public List<ActorPropertyType> SpecialAttributeType;
    public List<float> SpecialAttributeValue;
    public List<ActorPropertyType> AdditionalAttributeType;
    public List<int> AdditionalAttributeValue;
    public List<int> AdditionalAttributeCondition;
    public int GemStoneSlotCount;
    public List<int> GemStoneSlotType; 
    public int SalvageID;
    public int SuitID;
    public List<int> RecommendHeroList;

    /// <summary>
    /// 读取数据表
    /// </summary>
    public static RefEquip GetRefData(int _id)
    {
        RefEquip k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefEquip doesn't exist key : {0}", _id));
            k_ret = new RefEquip();
        }

        return k_ret;
    }

    /// <summary>
    /// 根据对应装备的基础属性堆叠获取装备属性名称
    /// </summary>
    public string GetBasePropertyName(int _index)
    {
        if (BaseAttributeType.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeType.Count);
            return string.Empty;
        }

        // The enum value is cast to int to form the RefProperties key, and the row's Name is
        // localized through GameMessage.GetLang.
        RefProperties refdata = RefProperties.GetRefData((int) BaseAttributeType[_index]);
        if (refdata == null)
        {
            CatDebugger.LogError("这条buff属性名字没有配置 key : " + BaseAttributeType[_index]);
            return string.Empty;
        }

        return GameMessage.GetLang(refdata.Name);
    }
	
	public ActorPropertyType GetRandomPropertyName(int _index)
	{
		// _index here is a RefEquipRandAttr row id, not a position in this item's attribute lists.
		RefEquipRandAttr refdata = RefEquipRandAttr.GetRefData(_index);
		if(refdata == null)
		{
			CatDebugger.LogError("该随机属性属性没有配置 key : " + _index);
			return ActorPropertyType.None;
		}
		
		return refdata.attribute;
	}
	
	public bool IsRandomPropertyPencent(int _index)
	{
		RefEquipRandAttr refdata = RefEquipRandAttr.GetRefData(_index);
		if(refdata == null)
		{
			CatDebugger.LogError("该随机属性属性没有配置 key : " + _index);
			return false;
		}
		
		// isPencent is an int flag; only the value 1 counts as a percentage.
		return refdata.isPencent == 1 ? true : false;
	}
    /// <summary>
    /// 获得强化属性值
    /// </summary>
    public float GetBasePropertyValue(int _index, int _level, int _refineLv = 0 , int _starLv = 0 , int _starPhase = 0 , int _glyphs = 0)
    {
        if (BaseAttributeValue.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeValue.Count);
            return 0;
        }
        // Each enabled step below adds a bonus proportional to the raw base value. Example: base
        // 100, upgrade coefficient 500 gives 100 + 500/10000*100 = 105.
        float baseValueRatio = BaseAttributeValue[_index];
        float starBase = 0f;
        if (_level > 0)
        {
            RefEquUp equUpInfo = RefEquUp.GetEquUpInfo(_level);
            baseValueRatio += ((float) equUpInfo.UpgradeCoefficient/10000) * BaseAttributeValue[_index];
            // starBase keeps the value after the upgrade bonus, so the star bonus scales with
            // upgrades but not with refine or glyph bonuses.
            starBase = baseValueRatio;
        }

        if (_refineLv > 0)
        {
            RefUniformItem refdata = RefUniformItem.GetRefdata(ItemID);
            // The refine row key is built from item quality, Slot and _refineLv;
            // baseAttrCoefficient is indexed by the same _index as the attribute, and unlike the
            // upgrade coefficient it is used as a plain multiplier with no /10000 scaling.
            RefEqurefine refEqurefine = RefEqurefine.GetRefData(refdata.Quality, Slot, _refineLv);
            baseValueRatio += BaseAttributeValue[_index] * refEqurefine.baseAttrCoefficient[_index];
        }

        if (_starLv > 0)
        {
            RefEquipUpgrade data = RefEquipUpgrade.GetRefData(_starLv, _starPhase);
            // With no upgrade level the star bonus uses the raw base. Example: base 100, level 0,
            // Coefficient 0.2 adds 20.
            starBase = (_level <= 0) ? BaseAttributeValue[_index] : starBase;
            baseValueRatio += data.Coefficient * starBase;
        }
        
        if (_glyphs > 0)
        {
            RefUniformItem refdata = RefUniformItem.GetRefdata(ItemID);
            RefGlyphsUnlock data = RefGlyphsUnlock.GetRefData(refdata.Quality, _glyphs);
            // The glyph bonus is also taken on the raw base value, not on the running total.
            baseValueRatio += BaseAttributeValue[_index] * data.baseFix;
        }


        return baseValueRatio;
    }
    
    public float GetUnlockGlyBasePropertyValue(int _index, int _glyphs = 0)
    {
        if (BaseAttributeValue.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeValue.Count);
            return 0;
        }


        // Returns only the glyph term that GetBasePropertyValue adds, so the result is 0 when
        // _glyphs is 0.
        float baseValueRatio = 0f;
        if (_glyphs > 0)
        {
            RefUniformItem refdata = RefUniformItem.GetRefdata(ItemID);
            RefGlyphsUnlock data = RefGlyphsUnlock.GetRefData(refdata.Quality, _glyphs);
            baseValueRatio = BaseAttributeValue[_index] * data.baseFix;
        }


        return baseValueRatio;
    }

    #pragma warning disable 162
    /// <summary>
    /// 圣耀之泪 觉醒属性值计算
    /// </summary>
    public float GetPyxBasePropertyValue(int _index, int _level, int _breakLv)
    {
        if (BaseAttributeValue.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeValue.Count);
            return 0;
        }
        // The row comes from item quality and _level and its coefficient is scaled by /10000.
        // Example: base 200, Coefficient 2500 gives 250.
        float baseValueRatio = BaseAttributeValue[_index];
        if (_level > 0)
        {
            RefUniformItem refdata = RefUniformItem.GetRefdata(ItemID);
            RefPyxUp data = RefPyxUp.GetRefData(refdata.Quality, _level);
            baseValueRatio += ((float)data.Coefficient/10000) * BaseAttributeValue[_index];
        }
        if (_breakLv > 0)
        {
        }
        

        return baseValueRatio;
    }
    #pragma warning restore
}
