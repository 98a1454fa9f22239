/*
 * Implements hold, a full stop in place. Enter shows a notice, disables the Animator, pauses the
 * animator state machine and stops any running skill effect. Exit re-enables the Animator, plays
 * idle unless a hit presentation is pending, and then resumes the state machine. Movement,
 * attacks, skills and all input are refused, hit effects are still shown, and IsStopAnimator is
 * true. AddUnderControl applies no resistance coefficient to this type, so the requested duration
 * is always used in full.
 */
using UnityEngine;

/// <summary>
/// 定身
/// </summary>
public partial class UnderControlManager
{
    class Hold : IRestrict, IUnderControl
    {
        UnderControlManager mgr;
        Actor __caster;
        float beginTime;
        float duration;
        public Hold(UnderControlManager _mgr, Actor _caster = null)
        {
            mgr = _mgr;
            __caster = _caster;
        }

        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Hold"));

            mgr.actorCache.Animator.enabled = false;
            mgr.actorCache.PauseAnimatorFSM();
            //打断技能特效
            int skillId = mgr.actorCache.GetCurrentSkillId();
            // A skill id of 0 means nothing is being cast.
            if (skillId != 0)
            {
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(skillId);
                // A missing skill info is skipped instead of dereferenced.
                if (actorSkillInfo != null && !string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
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
            return duration - (Time.time - beginTime);
        }
        public void Exit()
        {
            beginTime = 0;
            mgr.actorCache.Animator.enabled = true;
            // Idle is skipped while AttackedDeal waits for a hit presentation, so the pending hit
            // animation can play.
            if (!mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            }
            // Idle is requested first and the state machine resumes after it.
            mgr.actorCache.ResumeAnimatorFSM();
        }
        public UnderControl EffectType { get { return UnderControl.Hold; } }

        public bool Over { get { return (Time.time - beginTime) >= duration; } }
        public bool CanMove { get { return false; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        /// <summary>
        /// Hold still shows hit effects; Imprison does not.
        /// </summary>
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return true; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return false; }}
        public bool CanAcceptRotInput { get { return false; } }
        public Actor Caster { get { return __caster; } }
    }
}
