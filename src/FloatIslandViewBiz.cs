/*
 * Backs the float island window. It holds the building, its data, the requested tab and the trap
 * and card score levels given by the caller. Each Open method returns a new biz object for one
 * tab. The two Query methods add up the configured per-level bonuses for the stored score level
 * and return a fixed-size array with five trap entries or six card entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloatIslandViewBiz : CatBizBase
{
    /// <summary>
    /// Sizes of the two bonus arrays. Each RefUGCRate row read below is indexed from 0 up to these
    /// counts in AttrList and in its increment lists.
    /// </summary>
    const int TRAP_ADDITIONALPROPERTY_COUNT = 5;
    const int CARD_ADDITIONALPROPERTY_COUNT = 6;

    public enum ViewType
    {
        None,
        Info,
        Upgrade,
        Card,
        Trap,
        // 自动选择第一个可升级的页签
        Auto
    }

    /// <summary>
    /// One bonus entry: the stat type, the amount, and whether the amount is a fraction to be shown
    /// as a percentage.
    /// </summary>
    public struct PropertyValue
    {
        public ActorPropertyType Type;
        public float Value;
        public bool IsPercentage;
    }
    public FloatIslandViewBiz(BuildingBase _building , ViewType _viewType , int _trapTotalScoreLevel , int _cardTotalScoreLevel)
    {
        // The cast needs a FloatIsland; passing any other BuildingBase throws InvalidCastException
        // here.
        building = (FloatIsland)_building;
        buildingData = building.buildingData;
        viewType = _viewType;
        buildingInfo = RefBuildingInfo.GetRefData(buildingData.buildingId);
        trapTotalScoreLevel = _trapTotalScoreLevel;
        cardTotalScoreLevel = _cardTotalScoreLevel;
        subscribe = new List<IDisposable>();
    }
    //属性

    private List<IDisposable> subscribe;

    private MainCityModel m_MainCityModel;

    private MainCityModel mainCityModel
    {
        // The model is fetched from PersistentMgr on the first read and cached after that.
        get { return m_MainCityModel ?? (m_MainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>()); }
    }

    public ViewType viewType { get; private set; }

    public FloatIsland building { get; private set; }

    public BuildingData buildingData { get; private set; }

    public RefBuildingInfo buildingInfo { get; private set; }

    public int trapTotalScoreLevel { get; private set; }//战棋词条总计分数等级

    public int cardTotalScoreLevel { get; private set; }//怪物卡牌词条总计分数等级

    //方法

    /// <summary>
    /// OpenInfo功能
    /// </summary>
    /// <returns></returns>
    public FloatIslandInfoBiz OpenInfo()
    {
        // Each call creates a new info biz, and that biz subscribes to buildingData.level in its
        // constructor.
        return new FloatIslandInfoBiz(buildingData);
    }

    /// <summary>
    /// OpenUpgrade
    /// </summary>
    /// <returns></returns>
    public FloatIslandUpgradeBiz OpenUpgrade()
    {
        return new FloatIslandUpgradeBiz(buildingData);
    }

    /// <summary>
    /// OpenTrap
    /// </summary>
    /// <returns></returns>
    public UGCBuildingTrapBiz OpenTrap()
    {
        return new UGCBuildingTrapBiz();
    }

    /// <summary>
    /// OpenMonsterCard
    /// </summary>
    /// <returns></returns>
    public UGCBuildingCardBiz OpenMonsterCard()
    {
        return new UGCBuildingCardBiz();
    }
    /// <summary>
    /// 查询战棋词条总计加成
    /// </summary>
    /// <returns></returns>
    public PropertyValue[] QueryTrapTotalScoreAddition()
    {
        PropertyValue[] valueList = new PropertyValue[TRAP_ADDITIONALPROPERTY_COUNT];
        // A score level below 1, including 0 or a negative value, still lists every stat: the
        // types come from the level-1 row and every value is 0.
        if (trapTotalScoreLevel < 1)
        {
            RefUGCRate rateData = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, 1);
            for (int i = 0; i < valueList.Length; i++)
            {
                valueList[i].Value = 0;
                valueList[i].Type = rateData.AttrList[i];
                valueList[i].IsPercentage = false;
            }
        }
        else
        {
            // Entry i is the sum of column i over all returned rows. For example, rows with 10, 20
            // and 5 at index 0 give 35. The types are read from the first row, so all rows must
            // list the attributes in the same order.
            RefUGCRate[] rateData = RefUGCRate.GetRefDataLessThanLevel(UGCTotalScoreType.Trap, trapTotalScoreLevel);
            for (int i = 0; i < valueList.Length; i++)
            {
                int cfgTemp = 0;
                for (int j = 0; j < rateData.Length; j++)
                {
                    cfgTemp += rateData[j].TrapIncreaseValueList[i];
                }

                valueList[i].Value = cfgTemp;
                valueList[i].Type = rateData[0].AttrList[i];
                // Trap bonuses are flat amounts and are used without scaling.
                valueList[i].IsPercentage = false;
            }
        }

        return valueList;
    }
    /// <summary>
    /// 查询怪物卡牌词条总计加成
    /// </summary>
    /// <returns></returns>
    public PropertyValue[] QueryMonsterCardTotalScoreAddition()
    {
        PropertyValue[] valueList = new PropertyValue[CARD_ADDITIONALPROPERTY_COUNT];
        if (cardTotalScoreLevel < 1)
        {
            RefUGCRate rateData = RefUGCRate.GetRefData(UGCTotalScoreType.Card, 1);
            for (int i = 0; i < valueList.Length; i++)
            {
                valueList[i].Value = 0;
                valueList[i].Type = rateData.AttrList[i];
                valueList[i].IsPercentage = true;
            }
        }
        else
        {
            // This is the same summing as the trap query, but over CardAddValueList and the card
            // score level.
            RefUGCRate[] rateData = RefUGCRate.GetRefDataLessThanLevel(UGCTotalScoreType.Card, cardTotalScoreLevel);
            for (int i = 0; i < valueList.Length; i++)
            {
                int cfgTemp = 0;
                for (int j = 0; j < rateData.Length; j++)
                {
                    cfgTemp += rateData[j].CardAddValueList[i];
                }

                // Card amounts are stored as integers scaled by 10000. A sum of 250 becomes 0.025
                // and is flagged as a percentage.
                valueList[i].Value = cfgTemp * 0.0001f;
                valueList[i].Type = rateData[0].AttrList[i];
                valueList[i].IsPercentage = true;
            }
        }

        return valueList;
    }




}
