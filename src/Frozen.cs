/*
 * Implements freezing. Enter disables the actor's Animator, pauses its animator state machine,
 * stops any running skill effect and swaps its material to Ice. For a CombinedActor, the assembled
 * part gets the Ice material too. Exit undoes each step and restores the material that was in use
 * at Enter. Every action and input is refused, hit effects are refused, and IsStopAnimator reports
 * true.
 */
using System;
using UnityEngine;

/// <summary>
/// 冰冻
/// </summary>
public partial class UnderControlManager
{
    class Frozen : IRestrict, IUnderControl
    {
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        /// <summary>
        /// Material type read at Enter; Exit switches back to it.
        /// </summary>
        ActorMatType __original_type;
        public Frozen(UnderControlManager _mgr, Actor _caster = null)
        {
            mgr = _mgr;
            __caster = _caster;
        }

        /// <summary>
        /// Shared by every Frozen instance. The localized text is fetched on the first Enter and is
        /// fetched again only while it is still empty.
        /// </summary>
        static string __FrozenMsg = string.Empty;
        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            if (string.IsNullOrEmpty(__FrozenMsg))
            {
                __FrozenMsg = GameMessage.GetLang("Frozen");
            }
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, __FrozenMsg);

            // Both the Animator component and the state machine are paused, so the actor holds its
            // current pose.
            mgr.actorCache.Animator.enabled = false;
            mgr.actorCache.PauseAnimatorFSM();
            //如果此时角色正施放技能，则停止该技能的特效
            if (mgr.actorCache.GetCurrentSkillId() != 0)
            {
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(mgr.actorCache.gameObject, actorSkillInfo.skillEffectName);
                }
            }
            // The material is captured before the switch to Ice. RefreshDuration does not touch
            // it, so a reapplied freeze keeps the first captured type.
            __original_type = mgr.actorCache.CurrentMatType;
            mgr.actorCache.SwitchMatByType(ActorMatType.Ice, mgr.actorCache.ActorData.Refdata);
            if (mgr.actorCache is CombinedActor)
            {
                (mgr.actorCache as CombinedActor).AssembleActor.SwitchMatByType(ActorMatType.Ice, mgr.actorCache.ActorData.Refdata);
            }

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
        public void Exit()
        {
            beginTime = 0.0f;
            // The Animator is re-enabled before the state machine resumes, in the reverse order of
            // Enter.
            mgr.actorCache.Animator.enabled = true;
            mgr.actorCache.ResumeAnimatorFSM();
            mgr.actorCache.SwitchMatByType(__original_type, mgr.actorCache.ActorData.Refdata);
            if (mgr.actorCache is CombinedActor)
            {
                (mgr.actorCache as CombinedActor).AssembleActor.SwitchMatByType(__original_type, mgr.actorCache.ActorData.Refdata);
            }
        }
        public UnderControl EffectType { get { return UnderControl.Frozen; } }

        public bool Over { get { return (Time.time - beginTime) >= duration; } }
        public Actor Caster { get { return __caster; } }
        public bool CanMove { get { return false; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        /// <summary>
        /// A frozen actor shows no hit effects.
        /// </summary>
        public bool IsAcceptHitEffect { get { return false; } }
        public bool IsStopAnimator { get { return true; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return false; } }
        public bool CanAcceptRotInput { get { return false; } }
        public Transform GetHitTransform()
        {
            throw new NotImplementedException();
        }
    }
}
