/*
 * Implements stun. If the actor is already dead, Enter only plays the "Dead_3" animation.
 * Otherwise Enter stops the current skill, shows a notice, stops the current action, starts the
 * vertigo state and clears the next body state. It may also attach a head effect from the
 * buff-effect table. Each frame, Process replays the death animation and stops the effect if the
 * actor has died, and otherwise keeps the effect above the mount point. Exit calls Dead for a dead
 * actor and plays idle otherwise, unless a hit presentation is pending. All actions and inputs are
 * refused.
 */
using UnityEngine;

/// <summary>
/// 眩晕状态
/// </summary>
public partial class UnderControlManager
{
    class Stun : IRestrict, IUnderControl
    {
        /// <summary>
        /// Buff-effect table id; 0 means no head effect.
        /// </summary>
        private int __ctrl_effect_id;
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        /// <summary>
        /// Head effect instance; null when none was played.
        /// </summary>
        GameObject __Effect;
        public Stun(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
            __ctrl_effect_id = _ctrl_effect_id;
        }
        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            // A dead actor gets the death animation and none of the stun setup.
            if (mgr.actorCache.ActorData != null && mgr.actorCache.ActorData.IsDead())
            {
                mgr.actorCache.Animator.Play("Dead_3");
                return;
            }

            mgr.actorCache.StopCurrentSkill();
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Stun"));
            mgr.actorCache.PushAct(ActionCmd.Stop());
            // Vertigo starts the stunned state after Stop has been pushed.
            mgr.actorCache.Vertigo();


            // Clearing the next body state stops a queued hit reaction from overriding the stun.
            mgr.actorCache.AttackedDeal.NextAtkDealState = EActorBodyState.None;
            if (__ctrl_effect_id == 0)
            {
                return;
            }
            RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(__ctrl_effect_id);
            if (refBuffEffect == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(refBuffEffect.HeadEffect))
            {
                return;
            }
            __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(mgr.actorCache.gameObject, refBuffEffect.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale);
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
            // The death check runs every frame, so an actor that dies while stunned switches to
            // the death animation at once.
            if (mgr.actorCache.ActorData != null && mgr.actorCache.ActorData.IsDead())
            {
                Singleton<SFXPlay>.Instance.StopSfx(__Effect);
                mgr.actorCache.Animator.Play("Dead_3");
                return;
            }
            // Effect positioning is skipped when the actor or its mount point is missing.
            if (__Effect != null&&mgr.actorCache!=null&&mgr.actorCache.MountPoint!=null)
            {
                __Effect.transform.position = mgr.actorCache.MountPoint.position+ mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }
        public float RemainingTime()
        {
            return duration - (Time.time - beginTime);
        }
        public void Exit()
        {
            beginTime = 0.0f;
            Singleton<SFXPlay>.Instance.StopSfx(__Effect);
            // An actor that is dead when the stun ends is handed to Dead instead of returning to
            // idle.
            if (mgr.actorCache.ActorData != null && mgr.actorCache.ActorData.IsDead())
            {
                mgr.actorCache.Dead();
                return;
            }
            // Idle is skipped while a hit presentation is pending.
            if (!mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            }
        }
        public UnderControl EffectType { get { return UnderControl.Stun; } }

        public bool Over { get { return (Time.time - beginTime) >= duration; } }

        public bool CanMove { get { return false; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return false; } }
        public bool CanAcceptRotInput { get { return false; } }
        public Actor Caster { get { return __caster; } }
    }
}
