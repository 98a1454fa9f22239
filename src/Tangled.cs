/*
 * Implements entanglement. Enter shows a notice, stops the current action, plays idle and ends any
 * running skill effect, logging a warning when the skill info is missing. It then plays two vine
 * effects: the first is not kept, and the second stays until Exit. Exit plays idle unless a hit
 * presentation is pending, plays a third vine effect and stops the kept one. Movement and move
 * input are refused, while rotation input, normal attacks and skills stay allowed.
 */
using System;
using UnityEngine;

public partial class UnderControlManager
{
    class Tangled : IRestrict, IUnderControl
    {
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        /// <summary>
        /// The lasting vine effect; Exit stops it.
        /// </summary>
        GameObject __Effect;

        public Tangled(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
        }
        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Tangled"));
            mgr.actorCache.PushAct(ActionCmd.Stop());
            mgr.actorCache.RefreshAct();
            // Idle is played right after Stop so the actor visibly halts.
            mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            if (mgr.actorCache.GetCurrentSkillId() != 0)
            {
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                // A missing skill info is logged instead of dereferenced.
                if (actorSkillInfo == null)
                {
                    CatDebugger.LogWarning("缠绕状态下去除特效失败,当前技能Id为" + mgr.actorCache.GetCurrentSkillId() + ", 找不到ActorSkillInfo");
                }
                else if (!string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(mgr.actorCache.gameObject, actorSkillInfo.skillEffectName);
                }
            }
            // The one-shot effect is not stored; only the second effect is kept.
            Singleton<SFXPlay>.Instance.Play(mgr.actorCache.gameObject, "E_Vines_1", mgr.actorCache.ActorData.Refdata.BuffScale);
            // Both vine effects are scaled by the actor's BuffScale.
            __Effect = Singleton<SFXPlay>.Instance.Play(mgr.actorCache.gameObject, "E_Vines_2", mgr.actorCache.ActorData.Refdata.BuffScale);
        }
        public void RefreshDuration(float _dration)
        {
            beginTime = Time.time;
            duration = _dration;
        }

        public void Process()
        {
        }
        public float RemainingTime()
        {
            return duration - (Time.time - beginTime);
        }
        public Transform GetHitTransform()
        {
            throw new NotImplementedException();
        }
        public void Exit()
        {
            // Clearing beginTime makes Over true from here on.
            beginTime = 0.0f;
            if (!mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            }
            // The closing vine effect is played but not stored.
            Singleton<SFXPlay>.Instance.Play(mgr.actorCache.gameObject, "E_Vines_3", mgr.actorCache.ActorData.Refdata.BuffScale);
            if (__Effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__Effect);
            }
        }

        public UnderControl EffectType { get { return UnderControl.Tangled; } }

        public bool Over { get { return (Time.time - beginTime) >= duration; } }

        public bool CanMove { get { return false; } }
        public bool CanNormalAtk { get { return true; } }
        public bool CanCastSkill { get { return true; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false;}}
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return false; } }
        /// <summary>
        /// The actor can still turn and attack in place.
        /// </summary>
        public bool CanAcceptRotInput { get { return true; } }

        public Actor Caster { get { return __caster; } }
    }

}
