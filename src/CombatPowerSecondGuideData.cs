using UnityEngine;


/// <summary>
/// 战力提示二级数据
/// </summary>
public class CombatPowerSecondGuideData
{
    /// <summary>
    /// 一级分类
    /// </summary>
    public CombatPowerFristGuideType fristGuideType;
    /// <summary>
    /// 二级分类
    /// </summary>
    public CombatPowerSecondGuideType secondGuideType;
    /// <summary>
    /// ID
    /// </summary>
    public int id;

    /// <summary>
    /// The id meaning depends on the first-level type: a RefPowerSubDic id or a RefEquip id.
    /// </summary>
    public CombatPowerSecondGuideData(CombatPowerFristGuideType _fristGuideType, CombatPowerSecondGuideType _secondGuideType, int _id)
    {
        this.fristGuideType = _fristGuideType;
        this.secondGuideType = _secondGuideType;
        this.id = _id;
    }
}
