/*
 * Builds four lists of power-up guide entries from semicolon-separated id strings in RefGeneral.
 * Upgrade and strengthen ids are looked up in RefPowerSubDic and kept only when the team level
 * reaches the row's unlockLevel; each entry takes its type and id from that row. Equipment and
 * recommendation ids become Equip entries directly, with no level filter. The lists are filled
 * once in the constructor, so they reflect the team level at that moment.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpBiz : CatBizBase
{
    public List<CombatPowerSecondGuideData> IWantUpgrade = new List<CombatPowerSecondGuideData>();
    public List<CombatPowerSecondGuideData> IWantEquip = new List<CombatPowerSecondGuideData>();
    public List<CombatPowerSecondGuideData> IWantStrengthen = new List<CombatPowerSecondGuideData>();
    public List<CombatPowerSecondGuideData> EquipmentRecommend = new List<CombatPowerSecondGuideData>();

    public PowerUpBiz()
    {
        // Each id is passed to int.Parse, so every value must hold only numbers between
        // semicolons. For example, "3;7" yields two ids, but an empty value or a trailing
        // semicolon leaves an empty element, which int.Parse rejects.
        string[] levelUp = RefGeneral.GetStringValue("IWantUpgrade", string.Empty).Split(';');
        string[] equip = RefGeneral.GetStringValue("IWantEquipment", string.Empty).Split(';');
        string[] strengthen = RefGeneral.GetStringValue("IWantStrengthen", string.Empty).Split(';');
        string[] equipRecommend = RefGeneral.GetStringValue("EquipmentRecommend", string.Empty).Split(';');

        CombatPowerSecondGuideData data;

        for (int i = 0; i < levelUp.Length; i++)
        {
            RefPowerSubDic tempRef = RefPowerSubDic.GetRefData(int.Parse(levelUp[i]));
            // For example, a row with unlockLevel 30 is skipped at team level 29 and added at
            // level 30.
            if(Singleton<CharacterMgr>.Instance.TeamLevel.Value>= tempRef.unlockLevel)
            {
                data = new CombatPowerSecondGuideData(CombatPowerFristGuideType.LevelUp, tempRef.type, tempRef.id);
                IWantUpgrade.Add(data);
            }
        }
        for (int i = 0; i < equip.Length; i++)
        {
            data = new CombatPowerSecondGuideData(CombatPowerFristGuideType.Equip, CombatPowerSecondGuideType.Equip, int.Parse(equip[i]));
                IWantEquip.Add(data);
        }
        for (int i = 0; i < strengthen.Length; i++)
        {
            RefPowerSubDic tempRef = RefPowerSubDic.GetRefData(int.Parse(strengthen[i]));
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= tempRef.unlockLevel)
            {
                data = new CombatPowerSecondGuideData(CombatPowerFristGuideType.Other, tempRef.type, tempRef.id);
                IWantStrengthen.Add(data);
            }       
        }
        for (int i = 0; i < equipRecommend.Length; i++)
        {
            data = new CombatPowerSecondGuideData(CombatPowerFristGuideType.Equip, CombatPowerSecondGuideType.Equip, int.Parse(equipRecommend[i]));
                EquipmentRecommend.Add(data);
        }
    }

}
