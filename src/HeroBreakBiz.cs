/*
 * Checks whether a hero can break through to the next break level and sends that request through
 * HeroModule.BizHero. RequestHeroBreak runs the checks for a given hero and returns an error code
 * for the first one that fails. If all pass, it stores the caller's callback and starts the server
 * call; isServerRequsting then blocks further requests until HeroBreakCallBack or a reconnect
 * clears it. CanHeroBreak repeats the checks statically, adding a function-open gate, to report
 * availability without sending anything. The attribute queries read properties of the hero
 * captured at construction.
 */
using System;
using NetClient;


public class HeroBreakBiz : CatBizBase
{
    private Action<bool> heroBreakCallBack;
    private bool isServerRequsting;

    public HeroBreakBiz()
    {
        // The hero is fixed at construction; RequestHeroBreak checks and sends the request
        // for _heroId.
        HeroId = HeroModule.BizHero.GetCurrentHero();
        // Read once per instance; CanHeroBreak reads the same key again on every call.
        MaxHeroBreakLevel = RefGeneral.GetIntValue("HeroBreakMaxLevel", 0);
    }

    public int MaxHeroBreakLevel
    {
        get;
        private set;
    }

    public int HeroId
    {
        get;
        private set;
    }

    public int GetHeroBreakLevel(int _heroId)
    {
        return HeroModule.BizHero.GetHeroBreakLevel(_heroId);
    }

    /// <summary>
    /// 请求英雄突破
    /// </summary>
    public bool RequestHeroBreak(int _heroId, Action<bool> _callBack, out int _error)
    {
        // Error codes: 0 means a request is already pending, 6 max break level reached, 1 hero
        // level too low, 2 or 3 first cost item short, 4 second cost item short, 5 not enough hero
        // shards. The checks run in that order, and the first failure sets the code.
        if (isServerRequsting)
        {
            _error = 0;
            return false;
        }

        _error = 1;

        int breakLevel = GetHeroBreakLevel(_heroId);
        // Costs and requirements come from the row for the next level, breakLevel + 1. itemId[0]
        // with itemNum[0] is the first cost, and itemId[1] with itemNum[1] is the second.
        RefHeroBreachSet setData = RefHeroBreachSet.GetRefData(breakLevel + 1);
        int heroLvl = HeroModule.BizHero.GetBoHero(_heroId, false).level.Value;
        int needHeroLvl = setData.needLv;

        int costGold = Singleton<ItemManager>.Instance.GetItemNum(setData.itemId[0]);
        int needGold = setData.itemNum[0];
        RefUniformItem goldData = RefUniformItem.GetRefdata(setData.itemId[0]);

        int heroShardId = RefCardShard.GetItemIdFromHeroId(_heroId);//需要用到特定id的少女之心
        int heroShard = Singleton<ItemManager>.Instance.GetItemNum(heroShardId);
        int needHeroShard = setData.heroShard;

        int costDiamond = Singleton<ItemManager>.Instance.GetItemNum(setData.itemId[1]);
        int needDiamond = setData.itemNum[1];

        if (breakLevel >= MaxHeroBreakLevel)
        {
            _error = 6;
            return false;
        }
        if (heroLvl < needHeroLvl)
        {
            _error = 1;
            return false;
        }
        // Codes 2 and 3 test the same shortfall and differ only by the first cost item's type; if
        // that item is neither gold nor diamond, the shortfall passes here.
        if (costGold < needGold && goldData.ItemType == ItemType.Gold)
        {
            _error = 2;
            return false;
        }
        if (costGold < needGold && goldData.ItemType == ItemType.Diamond)
        {
            _error = 3;
            return false;
        }
        if (costDiamond < needDiamond)
        {
            _error = 4;
            return false;
        }
        if (heroShard < needHeroShard)
        {
            _error = 5;
            return false;
        }

        // Set before sending, so any further call returns false with code 0 until the reply
        // arrives.
        isServerRequsting = true;
        heroBreakCallBack = _callBack;
        HeroModule.BizHero.HeroBreak(_heroId, HeroBreakCallBack);
        return true;
    }

    #region 查询属性
    /// <summary>
    /// 参数：_type 要查询属性的类型
    /// </summary>
    public int QueryHeroAttributeValue(ActorPropertyType _type)
    {
        return HeroModule.BizHero.GetProperty(HeroId, _type);
    }

    /// <summary>
    /// 参数 _type要查询属性的类型
    /// </summary>
    public int QueryHeroBasicAttribute(ActorPropertyType _type)
    {
        return HeroModule.BizHero.GetBasicProperty(HeroId, _type);
    }
    #endregion

    /// <summary>
    /// Uses the same requirements as RequestHeroBreak, but first checks a team-level gate for
    /// function 19, skips the pending-request check and reads the hero level from
    /// GetBoHeroStructInList; it only reports true or false.
    /// </summary>
    public static bool CanHeroBreak(int _heroId)
    {
        bool canBreak = true;

        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(19).TeamLevelNeed)
        {
            canBreak = false;
            return canBreak;
        }

        int breakLevel = HeroModule.BizHero.GetHeroBreakLevel(_heroId);
        RefHeroBreachSet setData = RefHeroBreachSet.GetRefData(breakLevel + 1);
        int heroLvl = HeroModule.BizHero.GetBoHeroStructInList(_heroId).level;
        int needHeroLvl = setData.needLv;

        int costGold = Singleton<ItemManager>.Instance.GetItemNum(setData.itemId[0]);
        int needGold = setData.itemNum[0];
        RefUniformItem goldData = RefUniformItem.GetRefdata(setData.itemId[0]);

        int heroShardId = RefCardShard.GetItemIdFromHeroId(_heroId);//需要用到特定id的少女之心
        int heroShard = Singleton<ItemManager>.Instance.GetItemNum(heroShardId);
        int needHeroShard = setData.heroShard;

        int costDiamond = Singleton<ItemManager>.Instance.GetItemNum(setData.itemId[1]);
        int needDiamond = setData.itemNum[1];

        if (breakLevel >= RefGeneral.GetIntValue("HeroBreakMaxLevel", 0) ||
            heroLvl < needHeroLvl ||
            (costGold < needGold && goldData.ItemType == ItemType.Gold) ||
            (costGold < needGold && goldData.ItemType == ItemType.Diamond) ||
            costDiamond < needDiamond ||
            heroShard < needHeroShard)
        {
            canBreak = false;
        }

        return canBreak;
    }

    /// <summary>
    /// The pending flag is cleared before forwarding, so the caller's callback may start another
    /// request.
    /// </summary>
    private void HeroBreakCallBack(bool _ok)
    {
        isServerRequsting = false;
        if (heroBreakCallBack != null)
        {
            heroBreakCallBack(_ok);
        }
    }

    /// <summary>
    /// Clearing the flag lets a new request go out after reconnecting, even if no reply came back
    /// for the pending one.
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        isServerRequsting = false;
    }
}
