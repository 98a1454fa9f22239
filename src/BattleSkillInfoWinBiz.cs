/*
 * Carries the data BattleSkillInfoWin shows: the actor, skill reference and level passed to the
 * constructor, plus a positionOffset the caller sets afterward. Each property falls back to 0 or
 * "error" when the skill reference is null.
 */
using UnityEngine;
/// <summary>
/// 战场中技能信息浮动窗口业务类
/// </summary>
public class BattleSkillInfoWinBiz : CatBizBase
{
    public int actorId;
    RefSkill skillRefData;
    public int skillLevel;
    /// <summary>
    /// Not set by the constructor; the window applies it as the panel's anchoredPosition3D after
    /// opening.
    /// </summary>
    public Vector3 positionOffset;

    public BattleSkillInfoWinBiz(int _actor_id, RefSkill _ref_data, int _skill_level)
    {
        skillRefData = _ref_data;
        actorId = _actor_id;
        skillLevel = _skill_level;
    }

    public int SkillId
    {
        get
        {
            return skillRefData == null ? 0 : skillRefData.Id;
        }
    }

    public string SkillName
    {
        get
        {
            return skillRefData == null ? "error" : GameMessage.GetLang(skillRefData.SkillNameKey);
        }
    }

    public string SkillDescript
    {
        get
        {
            return skillRefData == null ? "error" : GameMessage.GetLang(skillRefData.SkillDes);
        }
    }

    public string SkillIcon
    {
        get
        {
            return skillRefData == null ? "error" : skillRefData.Icon;
        }
    }
}
