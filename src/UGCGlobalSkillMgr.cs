/*
 * Runs the attacker's two global skills in a battle. Init loads the carried skill ids and resets
 * their cooldowns to zero. CheckCondition says whether a skill may be cast, and CastUGCGlobalSkill
 * starts the cooldown and either creates an area controller or plays an effect. Update must be
 * called every frame with the frame time. It advances the area controllers and drops finished
 * ones, lowers the cooldowns, and refreshes the two can-cast flags that the UI watches. Skill 1
 * and skill 2 are positions 0 and 1 of usingSkillIds, and skillCds uses the same positions.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// UGC战斗中进攻方的两个全局技能：冷却、能否释放和释放过程。
/// 同一时间只能有一个技能在释放(isCasting)，释放后进入该技能的冷却(skillCd秒)。
/// </summary>
public class UGCGlobalSkillMgr : Singleton<UGCGlobalSkillMgr>
{
    /// <summary>
    /// The order of this list decides which skill is slot 1 and which is slot 2.
    /// </summary>
    public List<int> usingSkillIds = new List<int>();
    /// <summary>
    /// A ReactiveProperty, so subscribers are only notified when the value changes, even though it
    /// is set every frame.
    /// </summary>
    public ReactiveProperty<bool> isGlobalSkill_1_CanCast = new ReactiveProperty<bool>(false);
    public ReactiveProperty<bool> isGlobalSkill_2_CanCast = new ReactiveProperty<bool>(false);
    // 与usingSkillIds同序的剩余冷却时间
    public ReactiveCollection<float> skillCds = new ReactiveCollection<float>();
    /// <summary>
    /// Set when an area skill is cast; while it is true, CheckCondition and both can-cast flags are
    /// false.
    /// </summary>
    public bool isCasting = false;

    private List<ElectromagneticAreasController> mElectromagneticList = new List<ElectromagneticAreasController>();
    private List<EnergyAreasController> mEnergyList = new List<EnergyAreasController>();

    /// <summary>
    /// 战斗开始时带入的技能，冷却清零
    /// </summary>
    public void Init(List<int> _skillIds)
    {
        // The ids are copied, not kept as a reference, so later changes to the caller's list have
        // no effect here.
        usingSkillIds.Clear();
        usingSkillIds.AddRange(_skillIds);
        skillCds.Clear();
        for (int i = 0; i < usingSkillIds.Count; i++)
        {
            skillCds.Add(0f);
        }
        isCasting = false;
        mElectromagneticList.Clear();
        mEnergyList.Clear();
        RefreshCanCast();
    }

    /// <summary>
    /// Returns false for a skill that is not carried or while another skill is casting. Otherwise
    /// it returns true once the cooldown has reached 0.
    /// </summary>
    public bool CheckCondition(int _skillId)
    {
        int index = usingSkillIds.IndexOf(_skillId);
        if (index < 0 || isCasting)
        {
            return false;
        }
        return skillCds[index] <= 0f;
    }

    /// <summary>
    /// Does not check CheckCondition itself, so the caller must check first. Ids that are not
    /// carried are ignored.
    /// </summary>
    public void CastUGCGlobalSkill(Vector3 _pos, int _skillId)
    {
        int index = usingSkillIds.IndexOf(_skillId);
        if (index < 0)
        {
            return;
        }
        RefUGCGlobalSkill refData = RefUGCGlobalSkill.GetRefData(_skillId);
        // The cooldown starts from skillCd at the moment of casting, before the skill's effect has
        // run.
        skillCds[index] = refData.skillCd;
        switch (refData.SkillType)
        {
            case UGCGlobalSkillType.ElectromagneticAreas:
                ElectromagneticAreasController electromagnetic = new ElectromagneticAreasController();
                electromagnetic.Initialize(_pos, refData);
                mElectromagneticList.Add(electromagnetic);
                // Only the area skill types set isCasting; the default branch below does not.
                isCasting = true;
                break;
            case UGCGlobalSkillType.EnergyAreas:
                EnergyAreasController energy = new EnergyAreasController();
                energy.Initialize(_pos, refData);
                mEnergyList.Add(energy);
                isCasting = true;
                break;
            default:
                // 其余技能在释放点直接播放攻击特效
                Singleton<SFXPlay>.Instance.PlayInPos(_pos, refData.AttackEffect, 1);
                break;
        }
        RefreshCanCast();
    }

    /// <summary>
    /// 每帧由战斗管理器调用
    /// </summary>
    public void Update(float _deltaTime)
    {
        // Loops backward so that RemoveAt does not skip the element after a removed one.
        for (int i = mElectromagneticList.Count - 1; i >= 0; i--)
        {
            mElectromagneticList[i].Update();
            if (mElectromagneticList[i].isCastOver)
            {
                mElectromagneticList.RemoveAt(i);
            }
        }
        for (int i = mEnergyList.Count - 1; i >= 0; i--)
        {
            mEnergyList[i].Update();
            if (mEnergyList[i].isCastOver)
            {
                mEnergyList.RemoveAt(i);
            }
        }
        for (int i = 0; i < skillCds.Count; i++)
        {
            if (skillCds[i] > 0f)
            {
                // Clamped at 0. For example, 0.5 left with a 0.8 frame becomes 0, not -0.3. Each
                // write raises a replace event on the ReactiveCollection.
                skillCds[i] = Mathf.Max(0f, skillCds[i] - _deltaTime);
            }
        }
        RefreshCanCast();
    }

    private void RefreshCanCast()
    {
        // The count checks come before indexing skillCds, so carrying fewer than two skills never
        // indexes out of range.
        isGlobalSkill_1_CanCast.Value = usingSkillIds.Count > 0 && !isCasting && skillCds[0] <= 0f;
        isGlobalSkill_2_CanCast.Value = usingSkillIds.Count > 1 && !isCasting && skillCds[1] <= 0f;
    }
}
