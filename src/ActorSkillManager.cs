/*
 * Builds an actor's skill tables from its reference data and answers lookups by skill id. The
 * constructor fills one dictionary per skill group, and each entry is made through the static
 * Create factories. Ids for which a factory returns null are skipped. GetSkillInfo searches the
 * groups in a fixed order. Reset forwards to each stored entry's own Reset.
 */
using System.Collections.Generic;

public class ActorSkillManager
{
    /// <summary>
    /// Owning actor. It supplies the reference data and is passed into every created skill entry.
    /// </summary>
    protected ActorInfo parent;

    /// <summary>
    /// Keyed by MobaSkillID. The group entries themselves live here, and the skills listed under
    /// each group go into mobaSkillInfoDict.
    /// </summary>
    public Dictionary<int, ActorMobaSkillInfo> mobaSkillDict;

    public Dictionary<int, ActorSkillInfo> mobaSkillInfoDict;

    public Dictionary<int, ActorSkillInfo> normalAttackInfoDict;
    public Dictionary<int, ActorSkillInfo> offSettingSkillInfoDict;

    public Dictionary<int, ActorSkillInfo> teamSkillInfoDict;

    public Dictionary<int, ActorSkillInfo> finalSkillInfoDict;

    public Dictionary<int, ActorSkillInfo> rage1SkillInfoDict;

    public Dictionary<int, ActorSkillInfo> rage2SkillInfoDict;

    /// <summary>
    /// Dictionaries are created before the loops below, because every AddSkillInfo call writes into
    /// one of them.
    /// </summary>
    public ActorSkillManager(ActorInfo _owner)
    {
        parent = _owner;

        mobaSkillDict = new Dictionary<int, ActorMobaSkillInfo>();
        mobaSkillInfoDict = new Dictionary<int, ActorSkillInfo>();

        normalAttackInfoDict = new Dictionary<int, ActorSkillInfo>();
        offSettingSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        teamSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        finalSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        rage1SkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        rage2SkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        //MobaSkill                                          
        for (int i = 0; i < parent.Refdata.mobaSkillIds.Count; i++)
        {
            // Looks up the group definition only to list its member skills; the group entry itself
            // is built separately on the next line.
            RefMobaSkill tmpMobaSkill = RefMobaSkill.GetMobaSkill(parent.Refdata.mobaSkillIds[i]);

            // Runs even when tmpMobaSkill is null, so whether a group entry exists depends only on
            // ActorMobaSkillInfo.Create.
            AddMobaSkillInfo(parent.Refdata.mobaSkillIds[i]);
            if (tmpMobaSkill != null)
            {
                for (int j = 0; j < tmpMobaSkill.mobaSkill.Count; j++)
                {
                    // A skill id repeated across groups keeps its first entry, since AddSkillInfo
                    // rejects existing keys.
                    AddSkillInfo(tmpMobaSkill.mobaSkill[j], mobaSkillInfoDict);
                }
            }
        }

        //NormalAttack                                                                                                  
        if (parent.Refdata.normalAttack != null && parent.Refdata.normalAttack.Count > 0)
        {
            // The outer guard treats a null list as empty.
            for (int i = 0; i < parent.Refdata.normalAttack.Count; i++)
            {
                AddSkillInfo(parent.Refdata.normalAttack[i], normalAttackInfoDict);
            }
        }
        //special skill   
        if (parent.Refdata.OffsettingSkillId > 0)
        {
            // Ids of zero or below mean no such skill and are not created.
            AddSkillInfo(parent.Refdata.OffsettingSkillId, offSettingSkillInfoDict);
        }
        //TeamSkill                              
        if (parent.Refdata.TeamSkillId > 0)
        {
            AddSkillInfo(parent.Refdata.TeamSkillId, teamSkillInfoDict);
        }
        //狂暴技能
        for (int i = 0; i < parent.Refdata.RageSkill_1_Ids.Count; i++)
        {
            AddSkillInfo(parent.Refdata.RageSkill_1_Ids[i], rage1SkillInfoDict);
        }
        //觉醒技能   
        for (int i = 0; i < parent.Refdata.RageSkill_2_Ids.Count; i++)
        {
            AddSkillInfo(parent.Refdata.RageSkill_2_Ids[i], rage2SkillInfoDict);
        }
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    /// <summary>
    /// Converts a slot index to a skill id through the owner, then uses the same search as
    /// GetSkillInfo.
    /// </summary>
    public ActorSkillInfo GetSkillInfoByIndex(int _skillIndex)
    {
        return GetSkillInfo(Parent.GetSkillIdFromSkillIndex(_skillIndex));
    }

    /// <summary>
    /// Checks groups in this order and returns the first match. If the same id sits in two groups,
    /// offsetting wins over normal attack, normal attack wins over moba, and so on; null means no
    /// group has it.
    /// </summary>
    public ActorSkillInfo GetSkillInfo(int _skillId)
    {
        if (offSettingSkillInfoDict.ContainsKey(_skillId))
        {
            return offSettingSkillInfoDict[_skillId];
        }
        if (normalAttackInfoDict.ContainsKey(_skillId))
        {
            return normalAttackInfoDict[_skillId];
        }
        if (mobaSkillInfoDict.ContainsKey(_skillId))
        {
            return mobaSkillInfoDict[_skillId];
        }
        if (teamSkillInfoDict.ContainsKey(_skillId))
        {
            return teamSkillInfoDict[_skillId];
        }
        if (finalSkillInfoDict.ContainsKey(_skillId))
        {
            return finalSkillInfoDict[_skillId];
        }
        if (rage1SkillInfoDict.ContainsKey(_skillId))
        {
            return rage1SkillInfoDict[_skillId];
        }
        if (rage2SkillInfoDict.ContainsKey(_skillId))
        {
            return rage2SkillInfoDict[_skillId];
        }
        return null;
    }

    public ActorSkillInfo GetSpecialSkillInfo()
    {
        // Returns null when OffsettingSkillId is zero, because no entry is stored under that id.
        return GetSkillInfo(parent.Refdata.OffsettingSkillId);
    }

    /// <summary>
    /// Uses the indexer directly, so an unknown id throws KeyNotFoundException instead of returning
    /// null. The three getters below behave the same way.
    /// </summary>
    public ActorMobaSkillInfo GetMobaSkillInfo(int _id)
    {
        return mobaSkillDict[_id];
    }

    public ActorSkillInfo GetRageSkill_1_Info(int _skillId)
    {
        return rage1SkillInfoDict[_skillId];
    }

    public ActorSkillInfo GetRageSkill_2_Info(int _skillId)
    {
        return rage2SkillInfoDict[_skillId];
    }

    public ActorSkillInfo GetTeamSkillInfo(int _skillId)
    {
        return teamSkillInfoDict[_skillId];
    }

    /// <summary>
    /// Returns false and leaves the existing entry in place when the id is already present.
    /// </summary>
    private bool AddMobaSkillInfo(ActorMobaSkillInfo _info)
    {
        if (mobaSkillDict.ContainsKey(_info.MobaSkillID))
        {
            return false;
        }
        mobaSkillDict.Add(_info.MobaSkillID, _info);
        return true;
    }

    private ActorMobaSkillInfo AddMobaSkillInfo(int _id)
    {
        ActorMobaSkillInfo mobaSkillInfo = ActorMobaSkillInfo.Create(_id, parent);
        if (mobaSkillInfo != null)
        {
            AddMobaSkillInfo(mobaSkillInfo);
        }
        return mobaSkillInfo;
    }

    /// <summary>
    /// First write wins: a duplicate SkillId returns false, and the stored entry is not replaced.
    /// </summary>
    private bool AddSkillInfo(ActorSkillInfo _skillInfo, Dictionary<int, ActorSkillInfo> _dict)
    {
        if (_dict.ContainsKey(_skillInfo.SkillId))
        {
            return false;
        }
        _dict.Add(_skillInfo.SkillId, _skillInfo);
        return true;
    }

    /// <summary>
    /// Returns the created entry even when it was a duplicate and was not stored, and returns null
    /// when Create fails.
    /// </summary>
    private ActorSkillInfo AddSkillInfo(int _skillId, Dictionary<int, ActorSkillInfo> _dict)
    {
        ActorSkillInfo skillInfo = ActorSkillInfo.Create(_skillId, parent);
        if (skillInfo != null)
        {
            AddSkillInfo(skillInfo, _dict);
        }
        return skillInfo;
    }

    //测试赛切场景调用
    public void Reset()
    {
        // Walks each dictionary listed below and calls Reset on its entries. Moba group entries
        // use their own ReSet method.
        foreach (KeyValuePair<int, ActorSkillInfo> kvPair in normalAttackInfoDict)
        {
            kvPair.Value.Reset();
        }
        foreach (KeyValuePair<int, ActorSkillInfo> kvPair in mobaSkillInfoDict)
        {
            kvPair.Value.Reset();
        }
        foreach (KeyValuePair<int, ActorSkillInfo> kvPair in offSettingSkillInfoDict)
        {
            kvPair.Value.Reset();
        }
        foreach (KeyValuePair<int, ActorSkillInfo> kvPair in teamSkillInfoDict)
        {
            kvPair.Value.Reset();
        }
        foreach (KeyValuePair<int, ActorSkillInfo> kvPair in finalSkillInfoDict)
        {
            kvPair.Value.Reset();
        }
        foreach (KeyValuePair<int, ActorSkillInfo> kvPair in rage1SkillInfoDict)
        {
            kvPair.Value.Reset();
        }
        foreach(KeyValuePair<int,ActorMobaSkillInfo> kvPair in mobaSkillDict)
        {
            kvPair.Value.ReSet();
        }
    }
}
