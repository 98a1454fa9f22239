/*
 * Prepares the data for a total-score upgrade panel of one type, either trap or monster card, at a
 * given level. The constructor reads the player's current score from the local BoUGCItem and reads
 * the current level's requirements from RefUGCRate. QueryPropertyUpInfo builds, for each
 * attribute, the values at this level and at the next. JudgeUpgradable decides whether an upgrade
 * can be afforded. RequestUpgrade hands the upgrade to BoUGCItem, and the result flows back
 * through UpgradeCallBack, which advances the level, reloads the requirements, and then notifies
 * the UI callback.
 */
using System;
using NetClient;
using UniRx;
using UnityEngine;


public class UGCTotalScoreUpgradeBiz : CatBizBase
{
    //数据接口
    private BoUGCItem boUGCItem;

    private PromoteProperty[] promotePropertyArray;
    private Action<bool> uiCallBack;

    private UGCTotalScoreType upType;           // 升级总分类型
    private int level;                          // 等级
    /// <summary>
    /// The constructor overwrites this initial value with the UGCTotalScoreMaxLevel config value.
    /// </summary>
    private int maxLevel = 30;                  // 最高等级限制

    private string title;                       // 标题
    private string description;                 // 升级描述    
    private string scoreDescription;            // 积分数量描述
    private int scoreNeed;                      // 需求积分
    private int currentScore;                   // 当前积分
    private int costItemId;                     // 消耗物品ID
    private int costItemCount;                  // 消耗物品数量

    public UGCTotalScoreUpgradeBiz(UGCTotalScoreType _upType, int _curLevel)
    {
        upType = _upType;
        level = _curLevel;
        maxLevel = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel");

        boUGCItem = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);

        // Only the Trap and Card types set the texts and the current score. For any other type
        // these keep their defaults.
        switch (upType)
        {
            case UGCTotalScoreType.Trap:
                title                                   = GameMessage.GetLang("UGCTrapTotalScoreUpgradeTitle");
                description                             = GameMessage.GetLang("UGCTrapTotalScoreUpgradeDescription");
                scoreDescription                        = GameMessage.GetLang("UGCTrapTotalScoreUpgradeRequire");
                currentScore                            = boUGCItem.mCurTrapScore.Value;
                break;
            case UGCTotalScoreType.Card:
                title                                   = GameMessage.GetLang("UGCMonsterCardTotalScoreUpgradeTitle");
                description                             = GameMessage.GetLang("UGCMonsterCardTotalScoreUpgradeDescription");
                scoreDescription                        = GameMessage.GetLang("UGCCardTotalScoreUpgradeRequire");
                currentScore                            = boUGCItem.mCurCardScore.Value;
                break;
        }

        // The requirement row is looked up for the current level, so its score and cost describe
        // the step up from the current level to the next.
        RefUGCRate refRate                                = RefUGCRate.GetRefData(upType, level);       // 需求ref数据
        scoreNeed                               = refRate.PointNeed;
        costItemId                              = refRate.CostId;
        costItemCount                           = refRate.CostNum;
    }


    #region 接口
    /// <summary>
    /// 升级总分类型：1陷阱 -2怪物
    /// </summary>
    public UGCTotalScoreType UpType
    {
        get { return upType; }
    }

    /// <summary>
    /// 升级等级
    /// </summary>
    public int Level
    {
        get { return level; }
    }

    /// <summary>
    /// 积分面板标题
    /// </summary>
    public string Title
    {
        get { return title; }
    }

    /// <summary>
    /// 积分说明
    /// </summary>
    public string Description
    {
        get { return description; }
    }

    /// <summary>
    /// 当前积分和需求积分描述
    /// </summary>
    public string ScoreDescription
    {
        get { return scoreDescription; }
    }

    public int ScoreNeed
    {
        get { return scoreNeed; }
    }

    /// <summary>
    /// 当前积分
    /// </summary>
    public int CurrentScore
    {
        get { return currentScore; }
    }

    /// <summary>
    /// 消耗物品ID
    /// </summary>
    public int CostItemId
    {
        get { return costItemId; }
    }

    /// <summary>
    /// 突破消耗数量
    /// </summary>
    public int CostItemCount
    {
        get { return costItemCount; }
    }

    /// <summary>
    /// 查询属性增幅信息
    /// </summary>
    /// <returns></returns>
    public PromoteProperty[] QueryPropertyUpInfo()
    {
        // Returns one entry per attribute, five for traps and six for cards. It returns null for
        // any other type. Each entry pairs the value at the current level with the value at the
        // next level.
        PromoteProperty[] propertyArray = null;
        RefUGCRate refNow                         = null;
        RefUGCRate refNext                        = null;
        RefUGCRate[] refLessThanLevel             = null;

        // Below level 1 there is no current row, so ValueNow is zero. At or above maxLevel there
        // is no next row, so ValueNext is a fixed constant instead of a table value.
        bool beginning                          = (level < 1);
        bool ending                             = (level >= maxLevel);

        switch (upType)
        {
            case UGCTotalScoreType.Trap:    // 陷阱
                // Trap bonuses are flat values. Each level's TrapIncreaseValueList entry is used
                // directly as the value at that level, without summing it with earlier levels.
                propertyArray                       = new PromoteProperty[5];

                if (beginning)        // 起始
                {
                    refNext                         = RefUGCRate.GetRefData(upType, level + 1);

                    for (int i = 0; i < propertyArray.Length; i++)
                    {
                        // PromoteProperty is a struct, so these assignments write straight into
                        // the array elements. Each element starts zeroed, with default fields,
                        // before these writes.
                        propertyArray[i].Type       = refNext.AttrList[i];
                        propertyArray[i].isPercentage = false;
                        propertyArray[i].ValueNow   = (float)0;
                        propertyArray[i].ValueNext  = refNext.TrapIncreaseValueList[i];
                    }
                }
                else if (ending)      // 最高阶
                {
                    refNow                          = RefUGCRate.GetRefData(upType, level);

                    for (int i = 0; i < propertyArray.Length; i++)
                    {
                        propertyArray[i].Type       = refNow.AttrList[i];
                        propertyArray[i].isPercentage = false;
                        propertyArray[i].ValueNow   = refNow.TrapIncreaseValueList[i];
                        propertyArray[i].ValueNext  = (float)2147483648;
                    }
                }
                else
                {
                    refNow                          = RefUGCRate.GetRefData(upType, level);
                    refNext                         = RefUGCRate.GetRefData(upType, level + 1);
                    for (int i = 0; i < propertyArray.Length; i++)
                    {
                        propertyArray[i].Type       = refNext.AttrList[i];
                        propertyArray[i].isPercentage = false;
                        propertyArray[i].ValueNow   = (float)refNow.TrapIncreaseValueList[i];
                        propertyArray[i].ValueNext  = (float)refNext.TrapIncreaseValueList[i];
                    }
                }
                break;
            case UGCTotalScoreType.Card:    // 怪物
                // Card bonuses are percentages. The value at a level is the sum of the
                // CardAddValueList entries over the rows that GetRefDataLessThanLevel returns,
                // scaled by 0.0001.
                propertyArray                       = new PromoteProperty[6];

                if (beginning)        // 起始
                {
                    refNext                         = RefUGCRate.GetRefData(upType, level + 1);

                    for (int i = 0; i < propertyArray.Length; i++)
                    {
                        propertyArray[i].Type       = refNext.AttrList[i];
                        propertyArray[i].isPercentage = true;
                        propertyArray[i].ValueNow   = 0;
                        propertyArray[i].ValueNext  = refNext.CardAddValueList[i] * 0.0001f;
                    }
                }
                else if (ending)      // 最高阶
                {
                    refLessThanLevel                 = RefUGCRate.GetRefDataLessThanLevel(upType, level);

                    for (int i = 0; i < propertyArray.Length; i++)
                    {
                        // In the max-level branch the attribute types come from the first returned
                        // row, so this branch needs at least one row.
                        propertyArray[i].Type       = refLessThanLevel[0].AttrList[i];
                        propertyArray[i].isPercentage = true;

                        int valueNow = 0;
                        for (int j = 0; j < refLessThanLevel.Length; j++)
                        {
                            valueNow                += refLessThanLevel[j].CardAddValueList[i];
                        }
                        propertyArray[i].ValueNow   = valueNow * 0.0001f;
                        propertyArray[i].ValueNext  = (float)2147483648;
                    }
                }
                else
                {
                    refLessThanLevel                = RefUGCRate.GetRefDataLessThanLevel(upType, level);
                    refNext                         = RefUGCRate.GetRefData(upType, level + 1);

                    for (int i = 0; i < propertyArray.Length; i++)
                    {
                        propertyArray[i].Type       = refNext.AttrList[i];
                        propertyArray[i].isPercentage = true;
                        int valueNow = 0;
                        for (int j = 0; j < refLessThanLevel.Length; j++)
                        {
                            valueNow                += refLessThanLevel[j].CardAddValueList[i];
                        }
                        propertyArray[i].ValueNow   = valueNow * 0.0001f;
                        // Next adds one more level's increment to the same running sum. For
                        // example, if the rows hold 150 and 250, ValueNow is 0.04. If the next row
                        // adds 100, ValueNext is 0.05.
                        propertyArray[i].ValueNext  = (valueNow + refNext.CardAddValueList[i]) * 0.0001f;
                    }
                }
                break;
            default:
                break;
        }

        return propertyArray;
    }

    /// <summary>
    /// 判断是否可升级
    /// </summary>
    /// <returns></returns>
    public bool JudgeUpgradable()
    {
        // 如果当前积分大于需求积分，可升级
        // 如果当前积分小于需求积分，物品有足量，可升级
        // 上述条件均不满足，不升级
        bool isUpgradable                         = false;
        // Re-reads the live score each time, so the check reflects any score gained after this
        // object was built. Other types keep the cached value.
        currentScore = upType == UGCTotalScoreType.Trap ? boUGCItem.mCurTrapScore.Value : (upType == UGCTotalScoreType.Card ? boUGCItem.mCurCardScore.Value : currentScore);
        if (currentScore >= scoreNeed)
        {
            isUpgradable                        = true;
            return isUpgradable;
        }

        // If the score is short, the upgrade can still be paid for with the cost item. For
        // example, with 500 points needed and only 420 held, owning 5 of an item that costs 3
        // still returns true.
        RefUniformItem refItem                    = RefUniformItem.GetRefdata(costItemId);
        int currentItemCount                    = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(refItem.ItemType);
        if (currentItemCount >= costItemCount)
        {
            isUpgradable                        = true;
            return isUpgradable;
        }

        isUpgradable                            = false;
        return isUpgradable;
    }

    /// <summary>
    /// 是否是最大等级
    /// </summary>
    /// <param name="_level"></param>
    /// <returns></returns>
    public bool JudgeIsMaxLevel(int _level = -1)
    {
        // A value of -1 means no level was given, so the check uses the stored level.
        if (_level != -1)
        {
            return _level >= maxLevel;
        }
        return level >= maxLevel;
    }

    /// <summary>
    /// 请求升级
    /// </summary>
    /// <param name="_uiCallBack"></param>
    public void RequestUpgrade(Action<bool> _uiCallBack)
    {
        // The callback is kept so UpgradeCallBack can report the result. A later request replaces
        // it.
        this.uiCallBack = _uiCallBack;
        switch (upType)
        {
            case UGCTotalScoreType.Card:
                boUGCItem.UpgradeCardScore(UpgradeCallBack);
                break;
            case UGCTotalScoreType.Trap:
                boUGCItem.UpgradeTrapScore(UpgradeCallBack);
                break;
        }
    }

    private void UpgradeCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            // The level only moves up on success and is held within the range 0 to maxLevel.
            level++;
            level = Mathf.Clamp(level, 0, maxLevel);
            // At max level the requirements are not reloaded, so scoreNeed and the cost keep the
            // previous level's values.
            if (!JudgeIsMaxLevel())
            {
                RefreshRequirement(upType, level);
            }
        }

        // The UI is notified on both success and failure, after the level and requirements have
        // been updated.
        if (uiCallBack != null)
        {
            uiCallBack(isSuccess);
        }
    }

    /// <summary>
    /// 刷新属性级段提升面板的数据
    /// </summary>
    /// <param name="_upType"></param>
    /// <param name="_level"></param>
    private void RefreshRequirement(UGCTotalScoreType _upType, int _level)
    {
        // Only the requirement fields are reloaded here. currentScore is refreshed when
        // JudgeUpgradable runs.
        RefUGCRate refdata                        = RefUGCRate.GetRefData(_upType, _level);
        scoreNeed                               = refdata.PointNeed;
        costItemId                              = refdata.CostId;
        costItemCount                           = refdata.CostNum;
    }
    #endregion

    /// <summary>
    /// Holds one attribute row of the upgrade panel. isPercentage tells the panel whether the
    /// values are fractions, as for cards, or flat amounts, as for traps.
    /// </summary>
    public struct PromoteProperty
    {
        public ActorPropertyType Type;
        public float ValueNow;
        public float ValueNext;
        public bool isPercentage;
    }
}
