/*
 * Implements imprison. It follows the same steps as hold: Enter shows a notice, disables the
 * Animator, pauses the animator state machine and stops any running skill effect. Exit re-enables
 * the Animator, plays idle unless a hit presentation is pending, and resumes the state machine.
 * Every action and input is refused. Unlike hold, hit effects are also refused, and the duration
 * is scaled by the actor's imprison coefficient.
 */
using UnityEngine;

/// <summary>
/// 禁锢
/// </summary>
public partial class UnderControlManager
{
    class Imprison : IRestrict, IUnderControl
    {
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;

        public Imprison(UnderControlManager _mgr, Actor _caster = null)
        {
            mgr = _mgr;
            __caster = _caster;
        }

        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Imprison"));

            // Turning off both the Animator and the state machine freezes the current pose for the
            // whole duration.
            mgr.actorCache.Animator.enabled = false;
            mgr.actorCache.PauseAnimatorFSM();
            // A skill id of 0 means nothing is being cast.
            if (mgr.actorCache.GetCurrentSkillId() != 0)
            {
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
                    //被禁锢打断技能的时候的特效
                    Singleton<SFXPlay>.Instance.Stop(mgr.actorCache.gameObject, actorSkillInfo.skillEffectName);
                }
            }
        }
        public Transform GetHitTransform()
        {
            throw new System.NotImplementedException();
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
            // Seconds left since the last Enter or RefreshDuration; negative after expiry.
            return duration - (Time.time - beginTime);
        }
        public void Exit()
        {
            // Clearing beginTime makes Over true from here on.
            beginTime = 0;
            mgr.actorCache.Animator.enabled = true;
            if (!mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            }
            // The state machine resumes only after idle has been requested.
            mgr.actorCache.ResumeAnimatorFSM();
        }
        public UnderControl EffectType { get { return UnderControl.Imprison; } }

        public bool Over { get { return (Time.time - beginTime) >= duration; } }
        public Actor Caster { get { return __caster; } }
        public bool CanMove { get { return false; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        /// <summary>
        /// An imprisoned actor shows no hit effects, which is the one flag that differs from Hold.
        /// </summary>
        public bool IsAcceptHitEffect { get { return false; } }
        public bool IsStopAnimator { get { return true; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return false; }}
        public bool CanAcceptRotInput { get { return false; } }
    }
}
