/*
 * Gives the float island upgrade view the rank records for the current and the next level, and
 * lists the icon names of the traps, monster cards and global skills that the next level unlocks.
 * Each query walks an ID list in the next-level rank record and resolves each ID through the
 * player's UGC item. That item comes from PersistentMgr on first use and is then cached.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatIslandUpgradeBiz : BuildingUpgradeBiz
{
    public FloatIslandUpgradeBiz(BuildingData _bData)
        : base(_bData)
    {

    }
    //属性

    public RefFloatIslandRank floatIsLandRankInfoNow
    {
        // The record is looked up again on every read, so it always matches the building's current
        // level.
        get { return RefFloatIslandRank.GetRefData(buildingData.level.Value); }
    }

    public RefFloatIslandRank floatIsLandRankInfoNext
    {
        // NextLevel comes from the BuildingUpgradeBiz base class. This getter looks the record up
        // again on each access, including each loop test in the queries below.
        get { return RefFloatIslandRank.GetRefData(NextLevel); }
    }


    private IUGCMapInterface m_UGCMap;

    private IUGCMapInterface UGCMap
    {
        get
        {
            // The interface is fetched on the first read; later reads reuse the stored reference.
            return m_UGCMap ?? (m_UGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>());
        }
    }

    private BoUGCItem m_BoUGCItem;

    private BoUGCItem boUGCItem
    {
        get
        {
            // Cached after the first lookup, so all three queries share the item fetched for
            // BoUGCItemType.ME.
            return m_BoUGCItem ?? (m_BoUGCItem = UGCMap.GetBoUGCItem(BoUGCItemType.ME));
        }
    }

    //方法

    /// <summary>
    /// 查询升级后解锁几星级战棋陷阱图标
    /// </summary>
    /// <returns></returns>
    public List<string> QueryUnLockTrapIon()
    {
        List<string> valueList = new List<string>();
        int cfgID = 0;
        // There is one icon per entry of TrapUnLockList, in the list's order. An empty list gives
        // an empty result.
        for (int i = 0; i < floatIsLandRankInfoNext.TrapUnLockList.Count; i++)
        {
            cfgID = floatIsLandRankInfoNext.TrapUnLockList[i];
            valueList.Add(boUGCItem.GetTrapById(cfgID).GetRefData().trapIcon);
        }

        return valueList;
    }

    /// <summary>
    /// 查询升级后解锁几星级怪物卡牌
    /// </summary>
    /// <returns></returns>
    public List<string> QueryUnLockMonsterCardIcon()
    {
        List<string> valueList = new List<string>();
        int cfgID = 0;
        for (int i = 0; i < floatIsLandRankInfoNext.CardUnLockList.Count; i++)
        {
            cfgID = floatIsLandRankInfoNext.CardUnLockList[i];
            // The same pattern over CardUnLockList: one cardIcon per configured card ID, in list
            // order.
            valueList.Add(boUGCItem.GetCardById(cfgID).GetRefData().cardIcon);
        }

        return valueList;
    }

    /// <summary>
    /// 查询升级后解锁几星级技能卡牌
    /// </summary>
    /// <returns></returns>
    public List<string> QueryUnLockGlobalSkillIcon()
    {
        List<string> valueList = new List<string>();
        int cfgID = 0;
        for (int i = 0; i < floatIsLandRankInfoNext.GlobalSkillUnLockList.Count; i++)
        {
            cfgID = floatIsLandRankInfoNext.GlobalSkillUnLockList[i];
            // Global skills take their icon from the Icon field of their ref data, not from a
            // field named after the item type.
            valueList.Add(boUGCItem.GetGlobalSkillById(cfgID).GetRefData().Icon);
        }

        return valueList;
    }

}
