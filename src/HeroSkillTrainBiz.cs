/*
 * Answers skill-training questions for one hero from the RefSkillLevel and RefSkillUnlock tables:
 * skill state, hero level needed, item costs and description text. An instance follows the current
 * hero through a subscription made in its constructor. It keeps that hero's id in actorId and
 * raises HeroChangeEvent, and DisposeSubscribe must be called when the instance is dropped. Most
 * queries are static and take a hero id, so red-dot checks can run for any hero.
 * IsHeroHasSomeSkillUpable combines QuerySkillState, QueryCostId and CalculateItemNeed to decide
 * whether any skill can be raised now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能培养界面的业务：跟随当前英雄，查询技能等级、解锁与升级需求、消耗，并向服务器请求升级。
/// </summary>
public class HeroSkillTrainBiz : CatBizBase
{
    /// <summary>
    /// 技能状态：未解锁 / 已满级 / 英雄等级不足以升到下一级 / 可升级
    /// </summary>
    public enum SkillState
    {
        Lock,
        MaxLevel,
        LevelLimit,
        Upable
    }

    private IDisposable subscribe;

    private int actorId;

    /// <summary>
    /// Raised after actorId is updated, so handlers can read ActorId for the new hero.
    /// </summary>
    public event Action HeroChangeEvent;

    public HeroSkillTrainBiz()
    {
        // 订阅会立刻回调一次当前英雄，直到 DisposeSubscribe 为止
        subscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);
    }

    public int ActorId
    {
        get { return actorId; }
    }

    public void DisposeSubscribe()
    {
        if (subscribe != null)
            subscribe.Dispose();
    }

    private void OnCurrentHeroChange(int _actorId)
    {
        actorId = _actorId;
        if (HeroChangeEvent != null)
            HeroChangeEvent();
    }

    public int QuerySkillLevel(int _skillId)
    {
        return QuerySkillLevel(_skillId, actorId);
    }

    public int QueryCurrentHeroLevel()
    {
        return HeroModule.BizHero.GetHeroLevel(actorId);
    }

    /// <summary>
    /// 升级单个技能，回调带上英雄id与升级的技能列表
    /// </summary>
    public void RequestSkillUpgrade(int _skillId, Action<bool, int, List<int>> _callBack)
    {
        RequestSkillUpgrade(new List<int> { _skillId }, _callBack);
    }

    /// <summary>
    /// 怒气技能三个一组升级：按列表第一个技能的类别发送请求，服务器回复全部六个技能等级
    /// </summary>
    public void RequestSkillUpgrade(List<int> _skillIdList, Action<bool, int, List<int>> _callBack)
    {
        // Captured now, so the callback reports the hero the request was made for even if the
        // current hero changes before the reply.
        int heroId = actorId;
        // Only the first id picks the category that is sent. The list itself is passed back
        // unchanged to the callback, and an empty list throws here.
        SkillCategory category = RefSkillLevel.GetRefData(_skillIdList[0]).Category;
        HeroModule.BizHero.HeroSkillLevelUp(heroId, category, (_isSuccess, _trainData) =>
        {
            if (_callBack != null)
            {
                _callBack(_isSuccess, heroId, _skillIdList);
            }
        });
    }

    public static int QuerySkillLevel(int _skillId, int _actorId)
    {
        return HeroModule.BizHero.GetSkillLevel(_actorId, _skillId);
    }

    /// <summary>
    /// 技能解锁（1级）所需的英雄等级
    /// </summary>
    public static int QuerySkillUnLockLevel(int _skillId)
    {
        return QuerySkillUpgradeLevelRequire(_skillId, 1);
    }

    /// <summary>
    /// 技能达到 _level 级所需的英雄等级
    /// </summary>
    public static int QuerySkillUpgradeLevelRequire(int _skillId, int _level)
    {
        // The RefSkillUnlock row is chosen by target skill level, and the column by the skill's
        // category.
        RefSkillUnlock refSkillUnlock = RefSkillUnlock.GetRefData(_level);
        switch (RefSkillLevel.GetRefData(_skillId).Category)
        {
            case SkillCategory.MobaSkill01:
                return refSkillUnlock.MobaNeed1;
            case SkillCategory.MobaSkill02:
                return refSkillUnlock.MobaNeed2;
            case SkillCategory.RageSkill01:
                return refSkillUnlock.RageNeed1;
            case SkillCategory.RageSkill02:
                return refSkillUnlock.RageNeed2;
            case SkillCategory.RageSkill03:
                return refSkillUnlock.RageNeed3;
            case SkillCategory.SpecialSkill:
                return refSkillUnlock.SpecialSkillNeed;
            case SkillCategory.TeamSkill:
                return refSkillUnlock.TeamSkillNeed;
        }
        // Categories not listed above need hero level 0.
        return 0;
    }

    public static bool IsMaxLevel(int _level, int _skillId)
    {
        int maxLevel = 0;
        switch (RefSkillLevel.GetRefData(_skillId).Category)
        {
            case SkillCategory.MobaSkill01:
            case SkillCategory.MobaSkill02:
                maxLevel = Singleton<GeneralDefine>.Instance.MaxMobaSkillLevel;
                break;
            case SkillCategory.RageSkill01:
            case SkillCategory.RageSkill02:
            case SkillCategory.RageSkill03:
                maxLevel = Singleton<GeneralDefine>.Instance.MaxRageSkillLevel;
                break;
            case SkillCategory.SpecialSkill:
                maxLevel = Singleton<GeneralDefine>.Instance.MaxSpecialSkillLevel;
                break;
        }
        // TeamSkill and any other unlisted category leave maxLevel at 0, so every level of 0 or
        // more counts as max.
        return _level >= maxLevel;
    }

    public static SkillState QuerySkillState(int _actorId, int _skillId, int _level)
    {
        // The checks run in order, so a locked skill reports Lock even when it is at max level.
        // Example: hero level 20, unlock level 10, skill level 5 below max, and level 6 needing 25
        // gives LevelLimit.
        int heroLevel = HeroModule.BizHero.GetHeroLevel(_actorId);
        if (heroLevel < QuerySkillUnLockLevel(_skillId))
        {
            return SkillState.Lock;
        }
        if (IsMaxLevel(_level, _skillId))
        {
            return SkillState.MaxLevel;
        }
        if (heroLevel < QuerySkillUpgradeLevelRequire(_skillId, _level + 1))
        {
            return SkillState.LevelLimit;
        }
        return SkillState.Upable;
    }

    /// <summary>
    /// 第 _index 格消耗（0..3 对应 CostIdList01..04）在 _level 级的道具id，列表比等级短时取最后一项，没有则为0
    /// </summary>
    public static int QueryCostId(int _skillId, int _level, int _index)
    {
        RefSkillLevel refSkillLevel = RefSkillLevel.GetRefData(_skillId);
        List<int>[] idLists = { refSkillLevel.CostIdList01, refSkillLevel.CostIdList02, refSkillLevel.CostIdList03, refSkillLevel.CostIdList04 };
        // _index must be 0 to 3, or the array access throws.
        return PickByLevel(idLists[_index], _level);
    }

    /// <summary>
    /// 第 _index 格消耗在 _level 级的基础数量
    /// </summary>
    public static int QueryItemQuantity(int _skillId, int _level, int _index)
    {
        RefSkillLevel refSkillLevel = RefSkillLevel.GetRefData(_skillId);
        List<int>[] numLists = { refSkillLevel.CostBaseNumList01, refSkillLevel.CostBaseNumList02, refSkillLevel.CostBaseNumList03, refSkillLevel.CostBaseNumList04 };
        return PickByLevel(numLists[_index], _level);
    }

    /// <summary>
    /// 升到 _level 级实际需要的数量：基础数量 × (1 + (等级-1) × 增长系数/10000)，向下取整
    /// 例：基础10，系数5000，升到3级需要 10 × 2 = 20
    /// </summary>
    public static int CalculateItemNeed(int _skillId, int _level, int _index)
    {
        int baseNum = QueryItemQuantity(_skillId, _level, _index);
        int growthRate = RefSkillLevel.GetRefData(_skillId).CostGrowthRate;
        // The product is computed in long so a large base times growth cannot overflow int. With
        // base 7, rate 3333 and level 2 it is 7 × 13333 / 10000 = 9, with the 0.33 dropped.
        return (int)(baseNum * (10000L + (long)(_level - 1) * growthRate) / 10000L);
    }

    private static int PickByLevel(List<int> _list, int _level)
    {
        if (_list == null || _list.Count == 0)
        {
            return 0;
        }
        // Level 3 on a two-entry list [5, 8] clamps index 2 to 1 and returns 8. Level 0 or below
        // reads the first entry.
        return _list[Mathf.Clamp(_level - 1, 0, _list.Count - 1)];
    }

    /// <summary>
    /// 有技能可升级且道具足够时为真（红点用）
    /// </summary>
    public static bool IsHeroHasSomeSkillUpable(int _heroId)
    {
        RefActor refActor = RefActor.GetRefData(_heroId);
        if (refActor == null)
        {
            return false;
        }
        List<int> skillIds = new List<int>();
        // Only the offsetting skill, the moba skills and RageSkill_1_Ids are checked. Ids of 0 or
        // less are skipped in the loop.
        skillIds.Add(refActor.OffsettingSkillId);
        if (refActor.mobaSkillIds != null)
            skillIds.AddRange(refActor.mobaSkillIds);
        if (refActor.RageSkill_1_Ids != null)
            skillIds.AddRange(refActor.RageSkill_1_Ids);

        for (int i = 0; i < skillIds.Count; i++)
        {
            int skillId = skillIds[i];
            if (skillId <= 0)
            {
                continue;
            }
            int level = QuerySkillLevel(skillId, _heroId);
            if (QuerySkillState(_heroId, skillId, level) != SkillState.Upable)
            {
                continue;
            }
            // Costs are checked for level + 1, the level the upgrade would reach.
            if (IsCostEnough(skillId, level + 1))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsCostEnough(int _skillId, int _level)
    {
        // Slots whose item id is 0 or less are skipped. A skill with no costs at that level
        // therefore counts as affordable.
        for (int index = 0; index < 4; index++)
        {
            int costId = QueryCostId(_skillId, _level, index);
            if (costId <= 0)
            {
                continue;
            }
            if (Singleton<ItemManager>.Instance.GetItemNum(costId) < CalculateItemNeed(_skillId, _level, index))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 技能描述：描述文本带入该等级的 {0}物理系数% {1}物理固定值 {2}魔法系数% {3}魔法固定值，
    /// 成长与战斗中的伤害计算一致
    /// </summary>
    public static string MakeSkillDescription(int _actorId, int _skillId, int _level)
    {
        RefSkillLevel refSkillLevel = RefSkillLevel.GetRefData(_skillId);
        if (string.IsNullOrEmpty(refSkillLevel.DescriptionKey))
        {
            return string.Empty;
        }
        // The base is divided by 100 and the growth rate is in ten-thousandths. Base 150, rate
        // 1000, level 3 gives 1.5 × 1.2 = 1.8, shown as "1.8".
        float phyPer = refSkillLevel.PhyPerBase / 100f * (1f + (_level - 1) * refSkillLevel.PhyPerGrowthRate * 0.0001f);
        float magPer = refSkillLevel.MagPerBase / 100f * (1f + (_level - 1) * refSkillLevel.MagPerGrowthRate * 0.0001f);
        // The fixed part grows by a power of level - 1. Base 100, rate 10000, level 3 gives 100 ×
        // (1 + 2) = 300. At level 1 with a positive rate it is just the base.
        float phyFix = refSkillLevel.PhyFixBase * (1f + Mathf.Pow(_level - 1, refSkillLevel.PhyFixGrowthRate * 0.0001f));
        float magFix = refSkillLevel.MagFixBase * (1f + Mathf.Pow(_level - 1, refSkillLevel.MagFixGrowthRate * 0.0001f));
        return GameMessage.GetLang(refSkillLevel.DescriptionKey, phyPer.ToString("0.#"), (int)phyFix, magPer.ToString("0.#"), (int)magFix);
    }

    /// <summary>
    /// 技能用途（攻击/防御/控制/治疗/辅助），多个用空格隔开
    /// </summary>
    public static string MaskSkillUseDescription(int _skillId)
    {
        RefSkillLevel refSkillLevel = RefSkillLevel.GetRefData(_skillId);
        if (refSkillLevel.UseList == null)
        {
            return string.Empty;
        }
        List<string> uses = new List<string>();
        for (int i = 0; i < refSkillLevel.UseList.Count; i++)
        {
            // Each use value becomes a language key made of "SkillUse_" followed by that value.
            uses.Add(GameMessage.GetLang(StringUtil.StringBuild("SkillUse_", refSkillLevel.UseList[i])));
        }
        return string.Join(" ", uses.ToArray());
    }

    /// <summary>
    /// 怒气技能显示怒气需求，其他技能显示冷却时间（秒）
    /// </summary>
    public static string GetSkillRequirementDescription(SkillCategory _category, int _skillId)
    {
        RefSkill refSkill = RefSkill.GetRefData(_skillId);
        if (refSkill == null)
        {
            return string.Empty;
        }
        // The category comes from the caller, not from RefSkill.
        switch (_category)
        {
            case SkillCategory.RageSkill01:
            case SkillCategory.RageSkill02:
            case SkillCategory.RageSkill03:
                return GameMessage.GetLang("SkillRageRequirement", refSkill.AngerRequirement);
        }
        // SkillCD is in milliseconds, so 2500 shows "2.5".
        return GameMessage.GetLang("SkillCoolDown", (refSkill.SkillCD / 1000f).ToString("0.#"));
    }
}
